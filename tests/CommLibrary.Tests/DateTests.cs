/*
 * Checks the date helpers of CommMsg, DateTimeFunction and ATTUtility in three ways. Today and now
 * strings are compared with DateTime formats or digit patterns. Day and minute arithmetic and the
 * range codes are compared with fixed dates. The list builders are checked by the count and first
 * item they put in a combo box.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace CommLibrary.Tests
{
    public class DateTests
    {
        [Fact]
        public void TodayAndNowStrings()
        {
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), CommMsg.MyDate());
            Assert.Matches(@"^\d\d:\d\d:\d\d$", CommMsg.MyTime());
            DateTimeFunction dtf = new DateTimeFunction();
            Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), dtf.getToday());
            Assert.Equal(DateTime.Today.ToString("yyyy/MM"), dtf.getTodayMonth());
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), dtf.getTodayYYYYMMDD());
            // Code "1" gives the date digits, a space and the time digits. "2" puts a weekday
            // digit 1 to 7 between them with no space. An empty code gives the slashed,
            // colon-separated form.
            Assert.Matches(@"^\d{8} \d{6}$", dtf.getDateTime("1"));
            Assert.Matches(@"^\d{8}[1-7]\d{6}$", dtf.getDateTime("2"));
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$", dtf.getDateTime(""));
            ATTUtility att = new ATTUtility();
            Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), att.getToday());
            Assert.Equal(DateTime.Today.ToString("yyyy/MM"), att.getTodayMonth());
        }

        [Fact]
        public void DayArithmetic()
        {
            DateTimeFunction dtf = new DateTimeFunction();
            ATTUtility att = new ATTUtility();
            // 2024/01/30 plus 3 passes Jan 31 and Feb 1 to reach Feb 2, and 2024/01/01 minus 1
            // crosses into the prior year.
            Assert.Equal("2024/02/02", dtf.getNextDate("2024/01/30", 3));
            Assert.Equal("2023/12/31", att.getNextDate("2024/01/01", -1));
            // 2024/01/05 is a Friday and 2024/01/07 a Sunday, so weekdays run from Monday 1 to
            // Sunday 7 rather than following DayOfWeek's Sunday 0.
            Assert.Equal(5, dtf.calcWeekday("2024/01/05"));
            Assert.Equal(7, att.calcWeekday("2024/01/07"));
            // The result is the first date minus the second, so Jan 1 against Jan 4 gives -3. An
            // unparsable date gives NaN rather than an exception.
            Assert.Equal(-3.0, dtf.calc2DayDiff("2024/01/01", "2024/01/04"));
            Assert.Equal(double.NaN, dtf.calc2DayDiff("bad", "2024/01/04"));
        }

        [Fact]
        public void MinuteDifferencesDropSecondsOfLongStrings()
        {
            DateTimeFunction dtf = new DateTimeFunction();
            ATTUtility att = new ATTUtility();
            // Seconds are cut before subtracting, so 03:04 minus 04:05 is -61 minutes, where the
            // full times would give about -60.02.
            Assert.Equal(-61.0, dtf.calcTimeDiff("2020/01/02 03:04:59", "2020/01/02 04:05:00"));
            Assert.Equal(90.0, att.calcTimeDiff("2020/01/02 04:34", "2020/01/02 03:04"));
            DateTime a = new DateTime(2020, 1, 1, 10, 0, 0), b = a.AddMinutes(30);
            // The DateTime overloads give +30 both for earlier-then-later on dtf and for
            // later-then-earlier on att, unlike the signed string form above.
            Assert.Equal(30.0, dtf.calcTimeDiff(a, b));
            Assert.Equal(30.0, att.calcTimeDiff(b, a));
        }

        [Fact]
        public void RangesOfTimesAndDates()
        {
            DateTimeFunction dtf = new DateTimeFunction();
            Assert.True(dtf.IsBetweenTimeRange("08:00", "08:00", "17:00"));
            Assert.False(dtf.IsBetweenTimeRange("17:01", "08:00", "17:00"));
            ATTUtility att = new ATTUtility();
            DateTime d1 = new DateTime(2024, 1, 1), d5 = new DateTime(2024, 1, 5), d9 = new DateTime(2024, 1, 9);
            // The codes compare the first pair with the second. 5 means equal ranges and 1 means
            // the first covers the second. 2 means the first starts inside the second and runs
            // past it, and 3 that it starts before and ends inside. 4 means it lies wholly inside,
            // and 0 that the ranges do not meet.
            Assert.Equal(5, att.check2DateTimeRang(d1, d5, d1, d5));
            Assert.Equal(1, att.check2DateTimeRang(d1, d9, d5, d9.AddDays(-1)));
            Assert.Equal(2, att.check2DateTimeRang(d5, d9, d1, d9.AddDays(-1)));
            Assert.Equal(3, att.check2DateTimeRang(d1, d5, d5.AddDays(-1), d9));
            Assert.Equal(4, att.check2DateTimeRang(d5, d5.AddDays(1), d1, d9));
            Assert.Equal(0, att.check2DateTimeRang(d1, d5, d9, d9.AddDays(1)));
        }

        [Fact]
        public void ComboBoxListsOfYearsMonthsAndDays()
        {
            ATTUtility att = new ATTUtility();
            ToolStripComboBox years = new ToolStripComboBox();
            // genYear fills 14 years, starting from last year. genYearMonth gives 16 yyyy/MM
            // entries starting three months back, on both ComboBox and ToolStripComboBox.
            // getDate31 lists the days as two-digit strings from "01".
            att.genYear(years);
            Assert.Equal(14, years.Items.Count);
            Assert.Equal((DateTime.Today.Year - 1).ToString(), years.Items[0]);
            ComboBox months = new ComboBox();
            att.genYearMonth(months);
            Assert.Equal(16, months.Items.Count);
            Assert.Equal(DateTime.Today.AddMonths(-3).ToString("yyyy/MM"), months.Items[0]);
            ToolStripComboBox months2 = new ToolStripComboBox();
            att.genYearMonth(months2);
            Assert.Equal(16, months2.Items.Count);
            ComboBox days = new ComboBox();
            att.getDate31(days);
            Assert.Equal(31, days.Items.Count);
            Assert.Equal("01", days.Items[0]);
        }
    }
}
