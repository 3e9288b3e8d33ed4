/*
 * Provides standalone WinForms helpers that share no state: a ListView item comparer, date and
 * time string routines, left and right substring cutters, and a DataGridView writer that saves
 * tab-separated text. The comparer orders items by the case-insensitive text of one sub-item
 * column, in the direction set through its properties. DateTimeFunction reads the clock anew on
 * each call and parses strings with Convert.ToDateTime under the current culture, and getDateTime
 * option "2" builds on calcWeekday. The validators turn any parse exception into false, while
 * getNextDate and the string calcTimeDiff let parse errors propagate.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Windows;
using System.Text;
using System.IO;
using System.Collections.Generic;


namespace CommLibrary
{
    /// <summary>
    /// Orders ListViewItems by the text of the sub-item at SortColumn, negated for Descending;
    /// while Order is None every pair compares equal.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        // Specifies the column to be sorted
        private int ColumnToSort;
        // Specifies the order in which to sort (i.e. 'Ascending').
        private SortOrder OrderOfSort;
        // Case insensitive comparer object
        private CaseInsensitiveComparer ObjectCompare;

        // Class constructor.  Initializes various elements
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();
        }

        // This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
        public int Compare(object x, object y)
        {
            int compareResult;
            ListViewItem listviewX;
            ListViewItem listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            // Both casts throw InvalidCastException for anything other than a ListViewItem, and an
            // item with fewer sub-items than SortColumn + 1 makes the SubItems lookup below throw.
            listviewY = (ListViewItem)y;

            // Compare the two items
            compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return typical result of compare operation
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        // Gets or sets the column to be sorted.
        public int SortColumn
        {
            set
            {
                // Only stores the index; no sorting happens here, so a new column takes effect the
                // next time items are compared.
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        // Gets or sets the order of sorting to use.
        public SortOrder Order
        {
            set
            {
                // Descending negates the case-insensitive result, so a pair that compares as 1 for
                // Ascending returns -1.
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }

    public class DateTimeFunction
    {
        public string getTodayMonth() 
        {
            DateTime currentTime = DateTime.Today;
            // Month is zero-padded to two digits, so month 3 gives "03" after the year and a
            // slash.
            return currentTime.Year.ToString() + "/" + string.Format("{0:00}", currentTime.Month);
        }

        public string getToday()
        {
            // In a custom format string, "/" is replaced by the current culture's date separator
            // and ":" by its time separator, so the text can differ between machines.
            return DateTime.Now.ToString("yyyy/MM/dd");
        }

        public string getTodayYYYYMMDD()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        public string getNow()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        public string getDateTime(string sOption)
        {
            DateTime currentTime = DateTime.Now;
            string sRtn = "";
            switch (sOption)
            {
                case "1":
                    sRtn = currentTime.ToString("yyyyMMdd HHmmss");
                    break;
                case "2":
                    // Builds 15 characters: the eight-digit date, one weekday digit from
                    // calcWeekday (Monday 1 through Sunday 7), then six time digits; all parts
                    // come from the single currentTime read, so date and weekday agree.
                    sRtn = currentTime.ToString("yyyyMMdd") + calcWeekday(currentTime.ToString("yyyy/MM/dd")) + currentTime.ToString("HHmmss");
                    break;
                default:
                    sRtn = currentTime.ToString("yyyy/MM/dd HH:mm:ss");
                    break;
            }
            return sRtn;
        }


        public bool isValidDate(string sDate)
        {
            try
            {
                // Only lengths 10 and 8 are tried; a null string throws inside the try and so
                // returns false as well.
                if (sDate.Length == 10)
                {
                    DateTime dt = System.Convert.ToDateTime(sDate);
                }
                else if (sDate.Length == 8)
                {
                    // The eight-character form is split into year, month and day joined by slashes
                    // before parsing, so "20240131"-style input is checked as a real calendar
                    // date.
                    DateTime dt = System.Convert.ToDateTime(sDate.Substring(0, 4) + "/" + sDate.Substring(4, 2) + "/" + sDate.Substring(6, 2));
                }
                else
                {
                    return false;
                }
                return true;

            }
            catch
            {
                return false;
            }
 
        }

        public bool isValidTime(string sTime)
        {
            try
            {
                // Today's date is prefixed so that only the time part decides whether parsing
                // succeeds.
                string sDate = this.getToday() + " " + sTime;
                DateTime dt = System.Convert.ToDateTime(sDate);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool isValidTimeMM(string sTime)
        {
            try
            {
                // Seconds are appended as ":00", so the input is expected to give only hours and
                // minutes.
                string sDate = this.getToday() + " " + sTime + ":00";
                DateTime dt = System.Convert.ToDateTime(sDate);

                return true;
            }
            catch
            {
                return false;
            }

        }
        #region getNextDate
        public string getNextDate(string strDate, int iDays)
        {
            DateTime dt = Convert.ToDateTime(strDate);
            // A negative iDays steps backwards; the result is then padded by hand with a literal
            // "/" rather than the culture separator.
            dt=dt.AddDays(iDays);
            return dt.Year.ToString() + "/" + string.Format("{0:00}", dt.Month) + "/" + string.Format("{0:00}", dt.Day);
        }
        #endregion

        public double calcTimeDiff(string strDT1, string strDT2)
        {


            DateTime dt1;
            // A length of 19 is taken as a date plus HH:mm:ss; keeping the first 16 characters
            // drops the seconds, so 10:30:59 minus 10:00:00 yields 30 minutes, not 30.98.
            if (strDT1.Length == 19)
            {
                dt1 = Convert.ToDateTime(strDT1.Substring(0, 16));
            }
            else
            {
                dt1 = Convert.ToDateTime(strDT1);
            }

            DateTime dt2;
            if (strDT2.Length == 19)
            {
                dt2 = Convert.ToDateTime(strDT2.Substring(0, 16));
            }
            else
            {
                dt2 = Convert.ToDateTime(strDT2);
            }

            // The result is signed, positive when the first value is later.
            TimeSpan span = dt1 - dt2;
            double dMinute = span.TotalMinutes;

            return dMinute;

        }

        /// <summary>
        /// Unlike the string overload, this one keeps seconds and always returns a non-negative
        /// number of minutes, whichever argument is later.
        /// </summary>
        public double calcTimeDiff(DateTime dtDT1, DateTime dtDT2)
        {

            TimeSpan span;
            if (DateTime.Compare(dtDT1, dtDT2) > 0)
            {
                span = dtDT1 - dtDT2;
            }
            else
            {
                span = dtDT2 - dtDT1;
            }
            double dMinute = span.TotalMinutes;

            return dMinute;

        }

    public int calcWeekday(string sdate)
    {
        int weekday;
        DateTime dt = System.Convert.ToDateTime(sdate);
        // Each DayOfWeek value has its own case, so this 0 is never returned; the numbering
        // differs from DayOfWeek, where Sunday is 0.
        weekday=0;
        switch (dt.DayOfWeek)
        {
            case DayOfWeek.Monday:
                weekday = 1;
                break;
            case DayOfWeek.Tuesday:
                weekday = 2;
                break;
            case DayOfWeek.Wednesday:
                weekday = 3;
                break;
            case DayOfWeek.Thursday:
                weekday = 4;
                break;
            case DayOfWeek.Friday:
                weekday = 5;
                break;
            case DayOfWeek.Saturday:
                weekday = 6;
                break;
            case DayOfWeek.Sunday:
                weekday = 7;
                break;
        }
        return weekday;
    }

 
    /// <summary>
    /// Returns signed days, dt1 minus dt2, with a fraction when times are included, so a 12-hour
    /// gap gives 0.5.
    /// </summary>
    public  Double calc2DayDiff(string sDate1, string sDate2)
    {

        try
        {

            DateTime dt1 = System.Convert.ToDateTime(sDate1);
            DateTime dt2 = System.Convert.ToDateTime(sDate2);

            TimeSpan span = dt1 - dt2;
            return span.TotalDays;
        }
        catch (Exception)
        {
            // A value that cannot be parsed returns NaN.
            return Double.NaN;
        }
            }

        public bool IsBetweenTimeRange(string sInTime, string sBeginTime, string sEndTime)
        {
            // Compares as strings under culture rules, inclusive at both ends, so only fixed-width
            // zero-padded times order correctly, and a range whose begin sorts after its end
            // matches nothing.
            if (sInTime.CompareTo(sBeginTime) >= 0 & sEndTime.CompareTo(sInTime) >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }

    public class StringFunction
    {
        /// <summary>
        /// Keeps the last iLen characters, so ("ABCDE", 2) gives "DE"; a string no longer than iLen
        /// is returned unchanged.
        /// </summary>
        public string RightString(string str, int iLen)
        {
            if (str.Length <= iLen)
            {
                return str;
            }
            else
            {
                return str.Substring(str.Length - iLen, iLen);
            }
        }

        public string LeftString(string str, int iLen)
        {
            if (str.Length <= iLen)
            {
                return str;
            }
            else
            {
                // Keeps the first iLen characters, so ("ABCDE", 2) gives "AB".
                return str.Substring(0, iLen);
            }
        }
    }

    public class DataGridViewToExcel
    {
        /// <summary>
        /// FileMode.Create overwrites any existing file, and Encoding.Unicode writes UTF-16
        /// little-endian with a byte-order mark.
        /// </summary>
        public void export(DataGridView dgv, string filename)
        {

            // Creates the tab-separated file with the specified file name
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);

            // Writes into the specified file
            StreamWriter sw = new StreamWriter(fs, Encoding.Unicode);
            try
            {
                //Produce Header
                string data = "";
                for (int w = 0; w < dgv.Columns.Count; w++)
                {
                    if (dgv.Columns[w].Visible)
                    {
                        // Columns are written in collection index order, not display order, and
                        // each header is followed by a tab, so every line ends with a trailing
                        // tab.
                        data = data + dgv.Columns[w].HeaderText + Convert.ToChar(9);
                    }
                }

                sw.WriteLine(data);

                //Produce Body
                data = "";
                // The new-row placeholder of a grid that allows adding rows is left out.
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    if (dgv.Rows[i].IsNewRow) continue;
                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        if (dgv.Columns[j].Visible)
                        {
                            // Convert.ToString turns a null cell value into an empty field, so the
                            // columns stay aligned with the header.
                            data = data + Convert.ToString(dgv.Rows[i].Cells[j].Value) + Convert.ToChar(9);
                        }
                    }

                    sw.WriteLine(data);
                    // The buffer is cleared after each row, because otherwise every line would
                    // repeat all earlier rows.
                    data = "";
                }
            }
            finally
            {
                //Close StreamWriter
                sw.Close();

                //Close FileStream
                fs.Close();
            }
        }
    }
}
