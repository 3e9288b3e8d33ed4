/*
 * Tests for the DataSetFunction, ATTUtility and DataGridViewToExcel helpers that export to text,
 * XML and tab-separated files and that look up, filter and compare table rows. They share a
 * three-row People table whose duplicate Emp_Id E1 lets the tests tell the first match from later
 * ones, and they write to uniquely named temp files.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace CommLibrary.Tests
{
    public class DataTests
    {
        private static DataSet People()
        {
            DataTable table = new DataTable("People");
            table.Columns.Add("Emp_Id");
            table.Columns.Add("Name");
            table.Rows.Add("E1", "Ann");
            table.Rows.Add("E2", "Bob");
            table.Rows.Add("E1", "Cid");
            DataSet ds = new DataSet("Staff");
            ds.Tables.Add(table);
            return ds;
        }

        private static string TempFile(string ext)
        {
            // The "N" format gives 32 hex digits with no hyphens. Passing an empty ext gives a
            // bare name, which SaveToTextEx extends with ".txt" and which also serves as a
            // directory that does not exist.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void DataSetToTextAndXml()
        {
            string error = null;
            string file = TempFile("");
            // The file is read back as UTF-16 under file + ".txt". The true flag writes a header
            // row, and every field is wrapped in the quote string.
            Assert.True(new DataSetFunction().SaveToTextEx(People(), file, ",", "\"", true, ref error));
            string[] lines = File.ReadAllLines(file + ".txt", Encoding.Unicode);
            Assert.Equal(new[] { "\"Emp_Id\",\"Name\"", "\"E1\",\"Ann\"", "\"E2\",\"Bob\"", "\"E1\",\"Cid\"" }, lines);

            string att = TempFile(".txt");
            Assert.True(new ATTUtility().SaveDataToTextEx(People(), att, "\t", "", false, ref error));
            // Index 1 holds E2 rather than E1 Ann, which shows that false writes no header row.
            Assert.Equal("E2\tBob", File.ReadAllLines(att, Encoding.Default)[1]);

            string xml = TempFile(".xml");
            Assert.True(new DataSetFunction().SaveToXmlEx(People(), xml, ref error));
            DataSet back = new DataSet();
            back.ReadXml(xml);
            Assert.Equal("Cid", back.Tables[0].Rows[2]["Name"]);
            error = null;
            // The target directory does not exist, so the save returns false and fills error
            // instead of throwing.
            Assert.False(new DataSetFunction().SaveToXmlEx(People(), Path.Combine(TempFile(""), "x.xml"), ref error));
            Assert.NotNull(error);

            // A DataSet with no tables gives false.
            Assert.False(new DataSetFunction().SaveToTextEx(new DataSet(), file, ",", "", true, ref error));
        }

        [Fact]
        public void GridToTabSeparatedFile()
        {
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("a", "Code");
            grid.Columns.Add("b", "Hidden");
            grid.Columns[1].Visible = false;
            grid.Rows.Add("X1", "secret");
            string file = TempFile(".xls");
            new DataGridViewToExcel().export(grid, file);
            // Despite the .xls name, the output is UTF-16 text. It holds the header texts and then
            // the cells of visible columns only, each followed by a tab.
            Assert.Equal(new[] { "Code\t", "X1\t" }, File.ReadAllLines(file, Encoding.Unicode));
        }

        [Fact]
        public void FindSelectAndCompareTables()
        {
            DataSet ds = People();
            DataTable t = ds.Tables[0];
            // The first matching row wins, so E1 gives Ann, not Cid. An unknown key column or a
            // null table gives "" instead of an exception.
            Assert.Equal("Ann", new ATTUtility().dataTableFind(t, "Emp_Id", "Name", "E1"));
            DataSetFunction f = new DataSetFunction();
            Assert.Equal("Bob", f.dataTableFind(t, "Emp_Id", "Name", "E2"));
            Assert.Equal("", f.dataTableFind(t, "Missing", "Name", "E2"));
            Assert.Equal("", f.dataTableFind(null, "Emp_Id", "Name", "E2"));

            // A start of 1 skips Ann at index 0 and finds Cid at index 2, and row is updated to
            // that index. A start past the last match gives "" and sets row to -1.
            int row = 1;
            Assert.Equal("Cid", f.dataTableFind(t, "Emp_Id", "Name", "E1", ref row));
            Assert.Equal(2, row);
            row = 3;
            Assert.Equal("", f.dataTableFind(t, "Emp_Id", "Name", "E1", ref row));
            Assert.Equal(-1, row);

            // An invalid filter gives an empty array rather than an exception.
            Assert.Equal(2, f.dataTableSelect(ds, "Emp_Id = 'E1'").Length);
            Assert.Empty(f.dataTableSelect(ds, "No Such ="));

            DataTable other = t.Clone();
            other.Rows.Add("E2", "Bob");
            // Other holds only E2 Bob, so the result is Ann and Cid, in the order of t.
            DataTable diff = f.CompareDataTables(t, other);
            Assert.Equal(2, diff.Rows.Count);
            Assert.Equal("Ann", diff.Rows[0]["Name"]);
        }

        [Fact]
        public void EmployeeIdOfCurrentGridRow()
        {
            Form form = new Form();
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("Emp_Id", "Emp_Id");
            grid.Rows.Add("E7");
            form.Controls.Add(grid);
            // Showing the form creates the grid so that it has a current row for getDgvEmpID to
            // read. The finally closes the form even when an assertion fails. A grid with no
            // columns gives "".
            form.Show();
            try
            {
                Assert.Equal("E7", new ATTUtility().getDgvEmpID(grid));
                Assert.Equal("", new ATTUtility().getDgvEmpID(new DataGridView()));
            }
            finally { form.Close(); }
        }
    }
}
