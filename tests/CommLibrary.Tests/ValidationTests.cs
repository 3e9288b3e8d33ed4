/*
 * Pins the accept and reject boundaries of CommMsg's string validators. It also pins the date,
 * time and number checks that ATTUtility and DateTimeFunction each provide.
 */
using Xunit;

namespace CommLibrary.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void TimesNumbersAndHex()
        {
            // The hour may have one digit but the minutes need two, seconds are optional, and hour
            // 24 is rejected.
            Assert.True(CommMsg.IsValidTime("7:05"));
            Assert.True(CommMsg.IsValidTime("23:59:59"));
            Assert.False(CommMsg.IsValidTime("24:00"));
            Assert.False(CommMsg.IsValidTime("7:5"));
            Assert.True(CommMsg.isCheckTime("12:30"));
            Assert.False(CommMsg.isCheckTime("noon"));
            Assert.True(CommMsg.isCheckNum("0123"));
            Assert.False(CommMsg.isCheckNum("12a"));
            // isCheckHex rejects a single character even when it is a hex digit, and it rejects
            // any non-hex character.
            Assert.True(CommMsg.isCheckHex("ABC"));
            Assert.False(CommMsg.isCheckHex("A"));
            Assert.False(CommMsg.isCheckHex("AG"));
            // The numbered checks count digits: "5" passes 1 but "55" fails, 3 takes three digits
            // but not four, and an empty string fails 4.
            Assert.True(CommMsg.isCheck1Num("5"));
            Assert.False(CommMsg.isCheck1Num("55"));
            Assert.True(CommMsg.isCheck2Num("55"));
            Assert.True(CommMsg.isCheck3Num("555"));
            Assert.False(CommMsg.isCheck3Num("5555"));
            Assert.True(CommMsg.isCheck4Num("5555"));
            Assert.False(CommMsg.isCheck4Num(""));
        }

        [Fact]
        public void IpAddresses()
        {
            // The address needs four dot-separated numbers of at most 255. A short address, an
            // empty part, a trailing dot or a letter each fail.
            Assert.True(CommMsg.IsIpAddress("192.168.1.254"));
            Assert.False(CommMsg.IsIpAddress("192.168.1.256"));
            Assert.False(CommMsg.IsIpAddress("256.1.1.1"));
            Assert.False(CommMsg.IsIpAddress("1.2.3"));
            Assert.False(CommMsg.IsIpAddress("1..2.3"));
            Assert.False(CommMsg.IsIpAddress("1.2.3."));
            Assert.False(CommMsg.IsIpAddress("1.2.3.a"));
            Assert.True(CommMsg.isCheckIP("192.168.1.20"));
            Assert.False(CommMsg.isCheckIP("256.1.1.1"));
            Assert.False(CommMsg.isCheckIP("1.2.3"));
            Assert.False(CommMsg.isCheckIP("a1"));
            Assert.False(CommMsg.isCheckIP(""));
        }

        [Fact]
        public void MailPhoneAndAddresses()
        {
            // icCheckEmail wants a dotted domain, and validateEmail accepts a plus in the part
            // before the at sign.
            Assert.True(CommMsg.icCheckEmail("a.b@c.com"));
            Assert.False(CommMsg.icCheckEmail("a@b"));
            Assert.True(CommMsg.validateEmail("x+y@mail.example.org"));
            Assert.False(CommMsg.validateEmail("nobody"));
            // validateNum passes an empty string but rejects a decimal point.
            Assert.True(CommMsg.validateNum(""));
            Assert.False(CommMsg.validateNum("1.5"));
            // validatePhone needs an area code joined by a hyphen.
            Assert.True(CommMsg.validatePhone("021-12345678"));
            Assert.False(CommMsg.validatePhone("12345678"));
            Assert.True(CommMsg.validateFax("86-21-1234567"));
            Assert.True(CommMsg.validatePostCode("200000"));
            Assert.False(CommMsg.validatePostCode("2000"));
            // validateNAddress accepts https with a path and query, but rejects ftp.
            Assert.True(CommMsg.validateNAddress("https://www.example.com/a?b=1"));
            Assert.False(CommMsg.validateNAddress("ftp://example.com"));
        }

        [Fact]
        public void DatesTimesAndNumbersInBothUtilities()
        {
            ATTUtility att = new ATTUtility();
            DateTimeFunction dtf = new DateTimeFunction();
            // Both classes know leap years: Feb 29 passes in 2024 and fails in 2023. dtf takes the
            // date with or without slashes, but it needs a two-digit month and day.
            Assert.True(att.isValidDate("2024/02/29"));
            Assert.False(att.isValidDate("2023/02/29"));
            Assert.True(dtf.isValidDate("20240229"));
            Assert.True(dtf.isValidDate("2024/02/29"));
            Assert.False(dtf.isValidDate("2024/2/9"));
            Assert.False(dtf.isValidDate("20230229"));
            Assert.True(att.isValidTime("23:59:59"));
            Assert.False(att.isValidTime("25:00:00"));
            Assert.True(dtf.isValidTime("08:30"));
            // isValidTimeMM takes hours and minutes only, so a seconds part fails.
            Assert.True(att.isValidTimeMM("08:30"));
            Assert.False(dtf.isValidTimeMM("08:30:00"));
            // isValidNum accepts a minus sign, and 40000 lies beyond the range it accepts.
            Assert.True(att.isValidNum("-123"));
            Assert.False(att.isValidNum("40000"));
        }
    }
}
