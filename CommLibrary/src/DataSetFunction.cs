/*
 * Exports DataSet, DataTable and DataGridView contents to delimited text, to .xls workbooks
 * through the Jet OLE DB provider, and to XML. It also offers lookups over DataTables: a linear
 * key search, a filter on the first table, and the rows of one table missing from another. The
 * methods are instance members but hold no state. Exports report failure as a false return with
 * ErrorMsg set through ref; only the exception type each one catches becomes that result, and
 * others propagate. The text export asks CommMsg for the UI language to choose its file encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;

namespace CommLibrary
{
	public class DataSetFunction
	{
		#region Save DataTable To Text
		/// <summary>
        /// Save DataTable To Text
		/// </summary>
		public bool SaveToTextEx(DataSet source,string txtFileName,string separator,string Limit,bool ColumnLine, ref string ErrorMsg)
		{
			//判斷是否有數據表
			if (source.Tables.Count == 0)
				return false;
			// A .txt extension is added when missing, compared ignoring case, so data.csv becomes
			// data.csv.txt.
			if (!txtFileName.ToLower().EndsWith(".txt"))
			{
				txtFileName += ".txt";
			}
			StreamWriter sw = null;
			try
			{ 
				string strLanguage = CommMsg.Language();
				// A Traditional Chinese UI gets Big5; any other language gets UTF-16, which
				// StreamWriter starts with a byte order mark.
				if (strLanguage.ToUpper() == "ZH-CHT")
					sw = new StreamWriter(txtFileName, false, Encoding.GetEncoding("big5"));
				else
					sw = new StreamWriter(txtFileName, false, Encoding.Unicode);

				string msg = "";

				// Only the first table is written; an empty DataSet already returned false above
				// without setting ErrorMsg.
				DataTable Inputtable = source.Tables[0];
				//用此來快速獲取Output表的列數
				int tableColumnCount = Inputtable.Columns.Count;			
				if (ColumnLine)
				{
					foreach (DataColumn dc in Inputtable.Columns)
					{
						// Each header or value is wrapped in Limit and followed by separator: with
						// separator , and Limit " the row (1, a) becomes "1","a".
						msg +=  Limit + dc.Caption +Limit  + separator;
					}
					// Removes the single trailing separator; with an empty separator the fields
					// run together.
					if (separator.Length > 0)
						msg = msg.Remove(msg.Length - separator.Length);
					sw.WriteLine(msg);
				}
				foreach(DataRow dr in Inputtable.Rows)
				{
					msg = "";
					for (int i=0;i<tableColumnCount;i++)
					{
						msg += Limit +dr[i] + Limit + separator;
					}
					if (separator.Length > 0)
						msg = msg.Remove(msg.Length - separator.Length);					
					sw.WriteLine(msg);
				}
				// The finally block closes and flushes the writer on success and on failure alike.
				return true;
			}
			catch(IOException ex)
			{
				ErrorMsg = ex.Message;
				return false;
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}
		#endregion

		#region Save DataTable to Excel
		/// <summary>
		/// 將DataSet保存到EXCEL文件
		/// 由source的DataTable名字創建新的EXCEL表格
		/// </summary>
		/// <param name="source">DataSet</param>
		/// <param name="excelFileName">EXCEL的路徑和名字</param>
		public bool SaveToExcelEx(DataSet source,string excelFileName,ref string ErrorMsg)
		{
			if (!excelFileName.ToLower().EndsWith(".xls"))
			{
				excelFileName += ".xls";
			}
			OleDbConnection cn = null;
			try
			{
				// Jet 4.0 with Excel 8.0 handles the .xls format; each CREATE TABLE below adds a
				// worksheet named after the table.
				string strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+excelFileName+";Extended Properties=Excel 8.0;";
				cn = new OleDbConnection(strCon);
				cn.Open();
				OleDbCommand cmd = new OleDbCommand();
				cmd.Connection = cn;
				foreach (DataTable dt in source.Tables)
				{
					string sqlColumns="";//創建表
					string sqlValues="";//插入初始的數據
					string sqlField = "";//EXECL的字段名
					//用此來快速獲取Output表的列數
					int tableColumnCount = dt.Columns.Count;
					foreach (DataColumn dc in dt.Columns)
					{
						// Every column becomes varchar(200) named by its Caption, so all values
						// are stored as text.
						sqlColumns+="["+dc.Caption+"] varchar(200),";
						sqlField+="["+dc.Caption+"],";
					}
					// Drops the trailing comma; a table with no columns makes Remove(-1) throw
					// ArgumentOutOfRangeException, which is not caught here.
					sqlColumns=sqlColumns.Remove(sqlColumns.Length-1);
					sqlField=sqlField.Remove(sqlField.Length-1);
					//創建一個名為dt.TableName表格
					cmd.Parameters.Clear();
					cmd.CommandText="create table ["+dt.TableName+"] ("+sqlColumns+")";
					// If a sheet with this name already exists, CREATE TABLE fails with an
					// OleDbException and the method returns false.
					cmd.ExecuteNonQuery();
            		//對錶格進行添加數據=╮(╯_╰)╭
					foreach (DataRow dr in dt.Rows)
					{
						sqlValues="";
						cmd.Parameters.Clear();
						for(int i=0;i<tableColumnCount;i++)
						{							
							sqlValues+="?,";
							// OLE DB binds ? placeholders by position, not by the @p names, so
							// parameters must follow the order of sqlField.
							cmd.Parameters.AddWithValue("@p"+i, dr[i].ToString());
						}
						sqlValues=sqlValues.Remove(sqlValues.Length-1);
						cmd.CommandText="INSERT INTO ["+dt.TableName+"] ("+sqlField+") VALUES("+sqlValues+")";
						cmd.ExecuteNonQuery();
					}
				}
				cn.Close();
				return true;
			}
			catch (OleDbException ex)
			{
				ErrorMsg = ex.Message;
				return false;
			}
			finally
			{
				if (cn != null) cn.Close();
			}
		}
		#endregion

		#region Save DataGridView To Excel
		/// <summary>
		/// 將DataGridView保存到EXCEL文件
		/// </summary>
		/// <param name="source">DataGridView</param>
		/// <param name="excelFileName">EXCEL的路徑和名字</param>
		public bool SaveToExcelEx(DataGridView source, string excelFileName, ref string ErrorMsg)
		{
			if (!excelFileName.ToLower().EndsWith(".xls"))
			{
				excelFileName += ".xls";
			}
			OleDbConnection cn = null;
			try
			{
				string strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + excelFileName + ";Extended Properties=Excel 8.0;";
				cn = new OleDbConnection(strCon);
				cn.Open();
				OleDbCommand cmd = new OleDbCommand();
				cmd.Connection = cn;

				string sqlColumns = "";//創建表
				string sqlValues = "";//插入初始的數據
				string sqlField = "";//EXECL的字段名
				//用此來快速獲取Output表的列數
				int tableColumnCount = source.ColumnCount;
				foreach (DataGridViewColumn dc in source.Columns)
				{
                    // Only visible columns are exported, in column-index order; the row loop
                    // filters cells the same way, so placeholders line up with fields.
                    if (dc.Visible == true)
                    {
                        sqlColumns += "[" + dc.HeaderText + "] varchar(200),";
                        sqlField += "[" + dc.HeaderText + "],";
                    }
				}
				sqlColumns = sqlColumns.Remove(sqlColumns.Length - 1);
				sqlField = sqlField.Remove(sqlField.Length - 1);
                try
                {
                    // Dropping Output first lets repeated exports to one file replace the sheet;
                    // the error raised when it does not exist is ignored.
                    cmd.CommandText = "DROP TABLE [Output]";
                    cmd.ExecuteNonQuery();
                }
                catch (Exception any)
                {
                }

                //創建一個名為Output的表格
                cmd.CommandText = "create table [Output] (" + sqlColumns + ")";
                cmd.ExecuteNonQuery();
                //對錶格進行添加數據=╮(╯_╰)╭
                foreach (DataGridViewRow dr in source.Rows)
                {
                    // Skips the grid's empty new-row placeholder.
                    if (dr.IsNewRow) continue;
                    sqlValues = "";
                    cmd.Parameters.Clear();
                    for (int i = 0; i < tableColumnCount; i++)
                    {
                        if (dr.Cells[i].Visible == true)
                        {
                            sqlValues += "?,";
                            // Convert.ToString turns a null cell value into an empty string.
                            cmd.Parameters.AddWithValue("@p" + i, Convert.ToString(dr.Cells[i].Value));
                        }
                    }
                    sqlValues = sqlValues.Remove(sqlValues.Length - 1);
                    cmd.CommandText = "INSERT INTO [Output] (" + sqlField + ") VALUES(" + sqlValues + ")";
                    cmd.ExecuteNonQuery();
                }

				cn.Close();
				return true;
			}
			catch (OleDbException ex)
			{
				ErrorMsg = ex.Message;
				return false;
			}
			finally
			{
				if (cn != null) cn.Close();
			}
		}
        #endregion

		#region Save DataTable with XML format.
		/// <summary>
		/// 將DataSet保存到XML文件
		/// </summary>
		/// <param name="source">DataSet</param>
		/// <param name="txtFileName">XML的路徑和名字</param>
		public bool SaveToXmlEx(DataSet source,string txtFileName, ref string ErrorMsg)
		{
            try
            {
                // WriteXml with a file name writes the data without its schema; only IOException
                // is reported through ErrorMsg.
                source.WriteXml(txtFileName);
                return true;
            }
            catch (IOException ex)
            {
                ErrorMsg = ex.Message;
                return false;
            }
		}
		#endregion
		#region 從DataTable 中 找出key 之後的字串
		/// <summary>
		/// 從DataTable 中 找出key 之後的字串
		/// </summary>
		/// <param name="strFind">關鍵字</param>
		public string dataTableFind(DataTable dtFind, string strKeyColumn, string strGetColumn, string strFind)
		{
			try
			{
				if (dtFind != null)
				{
						for (int j=0; j<=dtFind.Rows.Count-1; j++)
						{
							// Compares each key cell's text exactly and with case, and the first
							// match wins. An unknown column name throws and ends as an empty
							// result, so "" can mean no table, no match, an error or a truly empty
							// value.
							if (dtFind.Rows[j][strKeyColumn].ToString() == strFind)
							{
								return  dtFind.Rows[j][strGetColumn].ToString();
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

        public string dataTableFind(DataTable dtFind, string strKeyColumn, string strGetColumn, string strFind, ref int iStartRow)
        {
            try
            {
                if (dtFind != null)
                {
                    // Starts at iStartRow and writes back the matching row index, or -1 on no
                    // match or error. For the next match pass the found index plus one; passing it
                    // unchanged finds the same row again. A negative start throws, is caught and
                    // gives -1.
                    for (int j = iStartRow; j <= dtFind.Rows.Count - 1; j++)
                    {
                        if (dtFind.Rows[j][strKeyColumn].ToString() == strFind)
                        {
                            iStartRow = j;
                            return dtFind.Rows[j][strGetColumn].ToString();
                        }
                    }
                    iStartRow = -1;
                    return "";
                }

                else
                {
                    iStartRow = -1;
                    return "";
                }
            }
            catch
            {
                iStartRow = -1;
                return "";
            }
        }

		#endregion

		#region 從DataSet中判斷資料

		public DataRow[] dataTableSelect(DataSet dsIn, string strSelectSQL)
		{
			DataRow[] dr= new DataRow [0] ;

			try
			{
				// Uses DataTable.Select filter syntax; a bad expression or a DataSet without
				// tables yields the empty array instead of an exception.
				dr = dsIn.Tables[0].Select(strSelectSQL);
			}
			catch
			{}

			return dr;
		}

	
		#endregion

		#region 取得 兩個DataTable差異點
		/// <summary>
		/// 取得 兩個DataTable差異點
		/// </summary>
		public DataTable CompareDataTables(DataTable first, DataTable second)
		{
            //first is tableToBeChecked
            //second is tableTobeCompared
            //tableTobeCompared-tableToBeChecked
            first.TableName = "FirstTable";
			// The caller's tables are renamed in place because their copies need distinct names
			// inside one DataSet.
			second.TableName = "SecondTable";

			// Create Empty Table
			DataTable table = new DataTable("Difference");

            try
            {
                // Must use a Dataset to make use of a DataRelation object
                using (DataSet ds = new DataSet())
                {
                    // Add tables
                    ds.Tables.AddRange(new DataTable[] { first.Copy(), second.Copy() });

                    // Get Columns for DataRelation
                    DataColumn[] firstcolumns = new DataColumn[ds.Tables[0].Columns.Count];
                    // The relation below pairs columns by position with constraints off. Both
                    // tables therefore need the same column count and matching types, or the
                    // DataRelation constructor throws.
                    for (int i = 0; i < firstcolumns.Length; i++)
                    {
                        firstcolumns[i] = ds.Tables[0].Columns[i];
                    }

                    DataColumn[] secondcolumns = new DataColumn[ds.Tables[1].Columns.Count];
                    for (int i = 0; i < secondcolumns.Length; i++)
                    {
                        secondcolumns[i] = ds.Tables[1].Columns[i];
                    }

                    //Create DataRelation
                    DataRelation r = new DataRelation(string.Empty, firstcolumns, secondcolumns, false);
                    ds.Relations.Add(r);

                    //Create columns for return table
                    for (int i = 0; i < first.Columns.Count; i++)
                    {
                        // The result copies the first table's column names and types, without keys
                        // or constraints.
                        table.Columns.Add(first.Columns[i].ColumnName, first.Columns[i].DataType);
                    }

                    // If FirstTable Row not in SecondTable, Add to return table.
                    table.BeginLoadData();

                    foreach (DataRow firstrow in ds.Tables[0].Rows)
                    {
                        // A first-table row has no child rows when no second-table row equals it
                        // in every column, so the result is first minus second. First {1,2,3}
                        // against second {2} gives {1,3}, and duplicate rows in first are all
                        // kept.
                        DataRow[] childrows = firstrow.GetChildRows(r);
                        if (childrows == null || childrows.Length == 0)
                            table.LoadDataRow(firstrow.ItemArray, true);
                    }

                    // Rows loaded with true are marked Unchanged; BeginLoadData suspended
                    // notifications and index updates until here.
                    table.EndLoadData();

                }

            }
            catch (Exception error)
            {

                // Any failure, such as mismatched column types, reaches the caller.
                throw error;
            
            }
			return table;
		}
		#endregion
		#region 取得 DataSet(OEE)的資料顯示範圍

		/// <summary>
		/// 取得 DataSet(OEE)的資料顯示範圍
		/// </summary>
		public object DataSetFirstLast(string strStartDate, string strEndDate)
		{
			object obj = null;

			return obj;
		}

		#endregion


	}
}
