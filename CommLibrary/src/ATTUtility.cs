/*
 * Helpers for a WinForms app built on today's date and plain strings. ATTUtility fills combo boxes
 * with year, year/month and day lists. It checks and shifts dates in a "yyyy/MM/dd" format,
 * compares time ranges, looks up values in a DataTable, and exports a DataSet to delimited text or
 * to an .xls workbook through the Jet OLE DB provider. XmlINI reads and writes element text in a
 * Config.xml file; its constructor creates that file in the application base directory so the
 * default-path GetKey and SaveKey can load it. SortListView adds nothing to ListView yet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace CommLibrary
{
    public class ATTUtility
    {
        /// <summary>
        /// Clears the combo, then adds 14 years, from last year through twelve years ahead
        /// inclusive; for example, a run in 2024 lists 2023 to 2036.
        /// </summary>
        public void genYear(ToolStripComboBox ComBoxYear)
        {
            DateTime dtYear;
            DateTime dtToday = System.DateTime.Today;
            DateTime dtFrom = dtToday.AddYears(-1);
            DateTime dtTo = dtToday.AddYears(12);
            ComBoxYear.Items.Clear();
            for (dtYear = dtFrom; dtYear <= dtTo; dtYear = dtYear.AddYears(1))
            {
                ComBoxYear.Items.Add(dtYear.Year.ToString());
            }
        }

        /// <summary>
        /// Clears the combo, then adds 16 "yyyy/MM" entries, from three months back to twelve
        /// months ahead inclusive; from March 2024 the list runs 2023/12 to 2025/03.
        /// </summary>
        public void genYearMonth(ComboBox ComBoxMonth)
        {
            DateTime dtMon;
            DateTime dtToday = System.DateTime.Today;
            DateTime dtFrom = dtToday.AddMonths(-3);
            DateTime dtTo = dtToday.AddMonths(12);
            ComBoxMonth.Items.Clear();
            for (dtMon = dtFrom; dtMon <= dtTo; dtMon = dtMon.AddMonths(1))
            {
                ComBoxMonth.Items.Add(dtMon.Year.ToString() + '/' + string.Format("{0:00}", dtMon.Month));
            }
        }
        /// <summary>
        /// Same list as the ComboBox overload but for a ToolStripComboBox, so a change to the range
        /// must be made in both.
        /// </summary>
        public void genYearMonth(ToolStripComboBox ComBoxMonth)
        {
            DateTime dtMon;
            DateTime dtToday = System.DateTime.Today;
            DateTime dtFrom = dtToday.AddMonths(-3);
            DateTime dtTo = dtToday.AddMonths(12);
            ComBoxMonth.Items.Clear();
            for (dtMon = dtFrom; dtMon <= dtTo; dtMon = dtMon.AddMonths(1))
            {
                ComBoxMonth.Items.Add(dtMon.Year.ToString() + '/' + string.Format("{0:00}", dtMon.Month));
            }
        }
        /// <summary>
        /// Current month in the same "yyyy/MM" form as genYearMonth entries, so it can be used to
        /// select one of them.
        /// </summary>
        public string getTodayMonth()
        {
            DateTime dtMon = System.DateTime.Today;
            return dtMon.Year.ToString() + '/' + string.Format("{0:00}", dtMon.Month);
        }

        /// <summary>
        /// Today as "yyyy/MM/dd" with zero-padded month and day; isValidTime and isValidTimeMM
        /// prefix their input with this string.
        /// </summary>
        public string getToday()
        {
            DateTime dtMon = System.DateTime.Today;
            return dtMon.Year.ToString() + '/' + string.Format("{0:00}", dtMon.Month) + '/'
                    + string.Format("{0:00}", dtMon.Day);
        }

        /// <summary>
        /// Always 31 entries "01" to "31", whatever the month.
        /// </summary>
        public void getDate31(ComboBox ComBoxDays)
        {
            ComBoxDays.Items.Clear();
            for (int ics = 1; ics <= 31; ics++)
            {
                ComBoxDays.Items.Add(string.Format("{0:00}", ics));
            }

        }
        /// <summary>
        /// Parsing follows Convert.ToDateTime and the current culture; any exception becomes false
        /// and the parsed value is discarded.
        /// </summary>
        public bool isValidDate(string sDate)
        {
            try
            {
                Convert.ToDateTime(sDate);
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
                // Prefixing today's date lets a bare time such as "08:30" be parsed as a full
                // date-time; only success matters.
                string s = getToday() + ' ' + sTime;
                Convert.ToDateTime(s);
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
                // ":00" seconds are appended, so the input is expected as hours and minutes:
                // "08:30" becomes "yyyy/MM/dd 08:30:00".
                string s = getToday() + ' ' + sTime + ":00";
                Convert.ToDateTime(s);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool isValidNum(string sNum)
        {
            try
            {
                // Accepts only strings that fit a 16-bit integer, -32768 to 32767, so "40000" or
                // "abc" gives false.
                Convert.ToInt16(sNum);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the Emp_Id cell of the grid's current row as text, or "" when there is no
        /// current row, no such column or a null cell.
        /// </summary>
        public string getDgvEmpID(DataGridView dgvData)
        {
            try
            {
                // With no current row, CurrentRow is null; the resulting exception lands in the
                // outer catch and gives "".
                int liRow = dgvData.CurrentRow.Index;
                string sEmpId = "";
                try
                {
                    sEmpId = dgvData.Rows[liRow].Cells["Emp_Id"].Value.ToString();
                }
                catch
                {
                    sEmpId = "";
                }
                return sEmpId;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Parses strDate, moves it by iDays (negative goes back) and formats it as "yyyy/MM/dd";
        /// "2024/02/28" with 2 gives "2024/03/01". A parse failure is not caught.
        /// </summary>
        public string getNextDate(string strDate, int iDays)
        {

            DateTime dtTemp = Convert.ToDateTime(strDate);
            dtTemp = dtTemp.AddDays(iDays);
            return dtTemp.Year.ToString() + "/" + string.Format("{0:00}",dtTemp.Month) + "/" + string.Format("{0:00}", dtTemp.Day);
        }

        public double calcTimeDiff(string strDT1, string strDT2)
        {

            DateTime dt1,dt2;
            // A 19-character value such as "2024/01/01 08:30:45" is cut to 16 characters, dropping
            // the seconds before parsing.
            if (strDT1.Length == 19)
                dt1 = Convert.ToDateTime(strDT1.Substring(0, 16));
            else
                dt1 = Convert.ToDateTime(strDT1);
            if (strDT2.Length == 19)
                dt2 = Convert.ToDateTime(strDT2.Substring(0, 16));
            else
                dt2 = Convert.ToDateTime(strDT2);
            // Signed: the first argument minus the second, in minutes, so "… 08:30:45" against "…
            // 08:00" gives 30 and swapping them gives -30.
            TimeSpan ts1 = dt1 - dt2;
            return ts1.TotalMinutes;
        }
        //不用管大小
        public double calcTimeDiff(DateTime dtDT1, DateTime dtDT2)
        {

            TimeSpan ts1;
            // Always subtracts the earlier value from the later, so 08:00 and 09:30 give 90 in
            // either order; seconds are kept here.
            if (System.DateTime.Compare(dtDT1,dtDT2)>0)
                ts1 = dtDT1 - dtDT2;
            else
                ts1 = dtDT2 - dtDT1;
            return ts1.TotalMinutes;
        }
        /********************
        *星期取得
        * return 1~7 ，7表示星期天
        *******************/
        public int calcWeekday(string sdate)
        {
            // Throws if sdate does not parse; the switch renumbers DayOfWeek, where Sunday is 0,
            // into Monday 1 to Sunday 7.
            DateTime dt = Convert.ToDateTime(sdate);
            int iWeekday = 0;
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    iWeekday = 1;
                    break;
                case DayOfWeek.Tuesday:
                    iWeekday = 2;
                    break;
                case DayOfWeek.Wednesday:
                    iWeekday = 3;
                    break;
                case DayOfWeek.Thursday:
                    iWeekday = 4;
                    break;
                case DayOfWeek.Friday:
                    iWeekday = 5;
                    break;
                case DayOfWeek.Saturday:
                    iWeekday = 6;
                    break;
                case DayOfWeek.Sunday:
                    iWeekday = 7;
                    break;
                default:
                    break;
            }
            return iWeekday;
        }

        //比較兩個時間日期的範圍
        //1.起始時間在第一個時間的起、訖之間。  2.終止時間在第一個時間的起、訖之間
        //3.第一個時間在起、訖之間。            4.第一個時間在第二個時間之間。
        //0。五個比對都找不到，在時間區段之外
        //5.完全相同
        public int check2DateTimeRang(DateTime dtStart1,DateTime dtEnd1, DateTime dtStart2,DateTime dtEnd2)
        {
            // Tests run in this order and the first match wins, so identical ranges give 5 even
            // though they would also pass the next test; each test uses non-short-circuit &, so
            // every comparison in it is evaluated.
            if (dtStart1 == dtStart2 & dtEnd1 == dtEnd2)
                return 5;
            // Range 2 lies wholly inside range 1, ends included.
            if (dtStart2 >= dtStart1 & dtStart2 <= dtEnd1 & dtEnd2 >= dtStart1 & dtEnd2 <= dtEnd1)
                return 1;
            // Range 2 starts at or before range 1's start and ends inside range 1.
            if (dtStart2 <= dtStart1 & dtStart2 <= dtEnd1 & dtEnd2 >= dtStart1 & dtEnd2 <= dtEnd1)
                return 2;
            // Range 2 starts inside range 1 and ends at or after range 1's end; with range 1
            // 08:00–12:00, range 2 10:00–13:00 gives 3, and so does 12:00–13:00, since touching
            // ends count.
            if (dtStart2 >= dtStart1 & dtStart2 <= dtEnd1 & dtEnd2 >= dtStart1 & dtEnd2 >= dtEnd1)
                return 3;
            // Range 2 covers range 1; anything else, such as 13:00–14:00 against 08:00–12:00,
            // falls through to 0.
            if (dtStart2 <= dtStart1 & dtStart2 <= dtEnd1 & dtEnd2 >= dtStart1 & dtEnd2 >= dtEnd1)
                return 4;
            return 0;
        }
        // 從 dataTable中尋找  strFind在strKeyColumn中，再呈現strGetColumn
        public string dataTableFind(DataTable dtFind, string strKeyColumn, string strGetColumn, string strFind)
        {

            try
            {
                // Scans rows in order and returns the first whose key column text equals strFind
                // exactly. "" comes back for a null table, no match or a missing column, as well
                // as for a found empty value.
                if (dtFind != null)
                {
                    for (int i = 0; i <= (dtFind.Rows.Count - 1); i++)
                    {
                        if (dtFind.Rows[i][strKeyColumn].ToString() == strFind)
                        {
                            return (dtFind.Rows[i][strGetColumn].ToString());
                        }
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }

        public bool SaveDataToTextEx(DataSet source, string txtFileName, string separator, string Limit, bool ColumnLine, ref string ErrorMsg)
        {            
            // Only the first table is written; a DataSet with no tables returns false without
            // creating a file.
            if (source.Tables.Count == 0)
                return false;
            // ".txt" is appended unless the name already ends with it, in any letter case.
            if (!txtFileName.ToLower().EndsWith(".txt"))
                txtFileName += ".txt";
            StreamWriter sw = null;
            try
            {                
                // Overwrites any existing file and writes in the system's default ANSI encoding.
                sw = new StreamWriter(txtFileName, false, System.Text.Encoding.Default);
                string strLine = "";
                DataTable dt = source.Tables[0];
                int colCount = dt.Columns.Count;
                if (ColumnLine)
                {
                    foreach (DataColumn col in dt.Columns)
                    {
                        // Each caption is wrapped in Limit and followed by separator; with Limit
                        // "\"" and separator "," the header reads "a","b".
                        strLine += Limit + col.Caption + Limit + separator;
                    }
                    // Drops the separator left after the last column.
                    strLine = strLine.Remove(strLine.Length - separator.Length);
                    sw.WriteLine(strLine);
                }
                foreach (DataRow row in dt.Rows)
                {
                    strLine = "";
                    for (int j = 0; j < colCount; j++)
                    {
                        // Row values go through their string form with the same Limit wrapping;
                        // Limit is not escaped inside a value.
                        strLine += Limit + row[j] + Limit + separator;
                    }
                    strLine = strLine.Remove(strLine.Length - separator.Length);
                    sw.WriteLine(strLine);
                }
                return true;
            }
            catch (IOException ex)
            {
                // Only IOException is turned into false with ErrorMsg set; other exceptions
                // propagate after the finally block closes the writer.
                ErrorMsg = ex.Message;
                return false;
            }
            finally
            {
                // Closes the writer on success and on failure, flushing what was written.
                if (sw != null)
                    sw.Close();
            }
        }

        /// <summary>
        /// Each DataTable becomes a sheet created with CREATE TABLE from its TableName and column
        /// Captions, every column as varchar(200). Its rows are then inserted one by one.
        /// </summary>
        public bool SaveDataToExcelEx(DataSet source, string excelFileName, ref string ErrorMsg)
        {
            // ".xls" is appended unless present, in any letter case.
            if (!excelFileName.ToLower().EndsWith(".xls"))
                excelFileName += ".xls";
            string strConn;
            System.Data.OleDb.OleDbConnection conn = null;
            try
            {
                // Jet 4.0 with "Excel 8.0" reads and writes the .xls workbook format.
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                 "Data Source=" + excelFileName + ";Extended Properties=Excel 8.0;";
                conn = new System.Data.OleDb.OleDbConnection(strConn);
                conn.Open();
                System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
                cmd.Connection = conn;
                foreach (DataTable dt in source.Tables)
                {
                    string strCreateHead = "";
                    string strInInfo = "";
                    string strHeadInfo = "";
                    int colCount = dt.Columns.Count;
                    foreach (DataColumn col in dt.Columns)
                    {
                        strCreateHead += "[" + col.Caption + "] varchar(200),";
                        strHeadInfo += "[" + col.Caption + "],";
                    }
                    strCreateHead = strCreateHead.Remove(strCreateHead.Length - 1);
                    strHeadInfo = strHeadInfo.Remove(strHeadInfo.Length - 1);
                    //新建表
                    cmd.CommandText = "create table [" + dt.TableName + "] (" + strCreateHead + ")";
                    cmd.ExecuteNonQuery();
                    //添加数据
                    foreach (DataRow row in dt.Rows)
                    {
                        strInInfo = "";
                        for (int j = 0; j < colCount; j++)
                        {
                            // OLE DB parameters are positional, so the "?" placeholders bind in
                            // the order parameters are added, which matches column order.
                            strInInfo += "?,";
                            // Every value is stored as its ToString text.
                            cmd.Parameters.AddWithValue("@p" + j, row[j].ToString());
                        }
                        strInInfo = strInInfo.Remove(strInInfo.Length - 1);
                        cmd.CommandText = "INSERT INTO [" + dt.TableName + "] (" + strHeadInfo + ") VALUES(" + strInInfo + ")";
                        cmd.ExecuteNonQuery();
                        // Clearing keeps the next row's parameter count equal to its placeholders;
                        // otherwise parameters would pile up across rows.
                        cmd.Parameters.Clear();
                    }
                }
                conn.Close();
                return true;
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                // Only OleDbException becomes false with ErrorMsg; the connection is closed in
                // finally either way.
                ErrorMsg = ex.Message;
                return false;
            }
            finally
            {
                if (conn != null) conn.Close();
            }
        }  
    }

    /// <summary>
    /// Xml文件
    /// </summary>
    public class XmlINI
    {
        #region 构造函数
        /// <summary>
        /// 初始化对象
        /// </summary>
        public XmlINI()
        {
            // Creates Config.xml with an empty Settings root when absent, so later Load calls on
            // the default path find a document.
            if (!System.IO.File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml"))
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.InnerXml = @"<Settings></Settings>";
                xmlDocument.Save(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml");
            }
        }
        #endregion

        #region 根据Key获取默认Value

        /// <summary>
        /// 根据Key值获取节点的InnerText
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <param name="selfXmlPath">自定义文件</param>
        public string GetKey(string selfXmlPath, string key, string defaultValue)
        {
            System.Xml.XmlDocument doc1 = new System.Xml.XmlDocument();
            // No resolver, so external resources referenced by the file are not fetched while
            // loading.
            doc1.XmlResolver = null;
            doc1.Load(selfXmlPath);
            // The key is used as an XPath element name; "//key" matches the first element of that
            // name at any depth.
            System.Xml.XmlNode node = doc1.SelectSingleNode("//" + key);
            if (node != null)
            {
                string value = node.InnerText;
                // An element with empty text returns defaultValue, the same as a missing one.
                if (value != null && value.Length > 0)
                    return value;
                else
                    return defaultValue;
            }
            else
                return defaultValue;
        }
        /// <summary>
        /// 根据Key值获取节点的InnerText
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKey(string key, string defaultValue)
        {
            System.Xml.XmlDocument doc1 = new System.Xml.XmlDocument();
            doc1.XmlResolver = null;
            // Same lookup as the overload above, on Config.xml in the application base directory.
            doc1.Load(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml");
            System.Xml.XmlNode node = doc1.SelectSingleNode("//" + key);
            if (node != null)
            {
                string value = node.InnerText;
                if (value != null && value.Length > 0)
                    return value;
                else
                    return defaultValue;
            }
            else
                return defaultValue;
        }
        #endregion

        #region 保存键值，如果不存在就新建

        /// <summary>
        /// 保存键值，如果不存在就新建
        /// </summary>
        /// <param name="key">存储的键</param>
        /// <param name="newvalue">保存的值</param>
        public bool SaveKey(string key, string newvalue)
        {
            System.Xml.XmlDocument doc1 = new System.Xml.XmlDocument();
            doc1.XmlResolver = null;
            doc1.Load(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml");
            // An existing element anywhere in the document is updated in place; otherwise a new
            // element is appended under the root. The file is saved in both cases, and load or
            // save errors are thrown.
            System.Xml.XmlNode node = doc1.SelectSingleNode("//" + key);
            if (node != null)
            {
                node.InnerText = newvalue;
                doc1.Save(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml");
                return true;
            }
            else
            {
                //新建节点
                System.Xml.XmlElement ele = doc1.CreateElement(key);
                ele.InnerText = newvalue;
                doc1.DocumentElement.AppendChild(ele);
                doc1.Save(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config.xml");
                return true;
            }
        }
        /// <summary>
        /// 保存键值，如果不存在就新建
        /// </summary>
        /// <param name="selfXmlPath">自定义路径</param>
        /// <param name="key">存储的键</param>
        /// <param name="newvalue">保存的值</param>
        public bool SaveKey(string selfXmlPath, string key, string newvalue)
        {
            System.Xml.XmlDocument doc1 = new System.Xml.XmlDocument();
            doc1.XmlResolver = null;
            // Here selfXmlPath is a directory with "\\Config.xml" appended, while GetKey's
            // selfXmlPath is a full file path; this file is not created if missing.
            doc1.Load(selfXmlPath + "\\Config.xml");
            System.Xml.XmlNode node = doc1.SelectSingleNode("//" + key);
            if (node != null)
            {
                node.InnerText = newvalue;
                doc1.Save(selfXmlPath + "\\Config.xml");
                return true;
            }
            else
            {
                //新建节点
                System.Xml.XmlElement ele = doc1.CreateElement(key);
                ele.InnerText = newvalue;
                doc1.DocumentElement.AppendChild(ele);
                doc1.Save(selfXmlPath + "\\Config.xml");
                return true;
            }
        }
        #endregion

    }

    /// <summary>
    /// No access modifier, so it is internal to this assembly.
    /// </summary>
    class SortListView : ListView
    {
        public SortListView()
        {
        }
    }
}
