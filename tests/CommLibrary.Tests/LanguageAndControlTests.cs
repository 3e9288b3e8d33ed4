/*
 * Covers CommMsg's text lookup in the language files and its font and control-search helpers. It
 * also checks the removal of a system menu item through user32 counts, and the opening of a file
 * in notepad found through a changed PATH. ListViewColumnSorter is checked on a shown form.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CommLibrary.Tests
{
    public class LanguageAndControlTests
    {
        [Fact]
        public void TextLookedUpInActiveLanguage()
        {
            // The item type "string" finds its value just as "STRING" does, so that match ignores
            // case. A missing label, an unknown file and a key with an apostrophe each give an
            // empty string rather than an exception.
            Assert.Equal("Access Control", CommMsg.GetText("STRINGS", "", "string", "STR_WCLPatrol_002"));
            Assert.Equal("Done.", CommMsg.GetText("STRINGS", "", "STRING", "007"));
            Assert.Equal("Written, result: ", CommMsg.GetText("WCLDataExchangeNSO", "", "STRING", "STR_Rac2000Download_016"));
            Assert.Equal("", CommMsg.GetText("STRINGS", "frmMain", "LABEL", "lblNone"));
            Assert.Equal("", CommMsg.GetText("OTHER", "", "STRING", "STR_WCLPatrol_002"));
            Assert.Equal("", CommMsg.GetText("STRINGS", "", "STRING", "it's"));
            string set = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", "LanguageSet.xml");
            // Given a path, Language reads that set file. Without one it gives one of three codes.
            Assert.Equal("EN", CommMsg.Language(set));
            Assert.Contains(CommMsg.Language(), new[] { "EN", "ZH-CHS", "ZH-CHT" });
        }

        [Fact]
        public void ListViewSortsByColumnBothWays()
        {
            Form form = new Form();
            ListView list = new ListView { View = View.Details };
            list.Columns.Add("No");
            list.Columns.Add("Name");
            form.Controls.Add(list);
            form.Show();
            ListViewColumnSorter sorter = new ListViewColumnSorter();
            list.ListViewItemSorter = sorter;
            list.Items.Add(new ListViewItem(new[] { "1", "beta" }));
            list.Items.Add(new ListViewItem(new[] { "2", "Alpha" }));
            list.Items.Add(new ListViewItem(new[] { "3", "gamma" }));
            sorter.SortColumn = 1;
            sorter.Order = SortOrder.Ascending;
            list.Sort();
            // Column 1 ascending orders Alpha, beta, gamma, which puts item "2" first. Descending
            // then puts "3" first.
            Assert.Equal("2", list.Items[0].Text);
            sorter.Order = SortOrder.Descending;
            list.Sort();
            Assert.Equal("3", list.Items[0].Text);
            sorter.Order = SortOrder.None;
            // With SortOrder.None, Compare returns 0 even for two items that differ in both
            // columns.
            Assert.Equal(0, sorter.Compare(list.Items[0], list.Items[1]));
            form.Close();
        }

        [Fact]
        public void FontSizeSetOnDirectChildren()
        {
            Panel panel = new Panel();
            Label label = new Label();
            label.Font = new System.Drawing.Font(label.Font, System.Drawing.FontStyle.Bold);
            panel.Controls.Add(label);
            CommMsg.SetFontSize(panel, 20);
            // SetFontSize replaces the size and keeps the bold style of the child's font.
            Assert.Equal(20f, label.Font.Size);
            Assert.True(label.Font.Bold);
        }

        [Fact]
        public void UserControlFoundByNameAtAnyDepth()
        {
            Panel outer = new Panel(), inner = new Panel();
            UserControl card = new UserControl { Name = "cardView" };
            inner.Controls.Add(card);
            outer.Controls.Add(new Label { Name = "cardview" });
            outer.Controls.Add(inner);
            object found = null;
            // The search descends into the inner panel and matches the name regardless of case.
            // The top-level Label named "cardview" is passed over in favour of the UserControl.
            CommMsg.MyFindControl(outer.Controls, "CARDVIEW", ref found);
            Assert.Same(card, found);
            // A miss sets found back to null, even though it still held the card from the call
            // before.
            CommMsg.MyFindControl(outer.Controls, "missing", ref found);
            Assert.Null(found);
        }
    
        [DllImport("user32.dll")]
        private static extern int GetSystemMenu(int hwnd, int revert);
        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(int menu);

        [Fact]
        public void LastSystemMenuItemRemoved()
        {
            Form form = new Form();
            int handle = form.Handle.ToInt32();
            // A revert of 0 reads the current menu without resetting it, so the counts before and
            // after show that DisableMenuItem removed exactly one item.
            int before = GetMenuItemCount(GetSystemMenu(handle, 0));
            CommMsg.DisableMenuItem(handle);
            Assert.Equal(before - 1, GetMenuItemCount(GetSystemMenu(handle, 0)));
            form.Dispose();
        }

        [Fact]
        public void NotepadShowsTheFile()
        {
            // The stubs folder, five levels above the output folder, goes first on PATH.
            // NOTEPAD_LOG names the file into which the program found there is expected to write
            // its argument.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs"));
            string log = Path.GetTempFileName();
            string file = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("NOTEPAD_LOG", log);
            CommMsg.OpenNotepad(file);
            // OpenNotepad returns before the launched program writes, so the log is polled for up
            // to 100 × 50 ms.
            for (int i = 0; i < 100 && File.ReadAllText(log).Length == 0; i++) Thread.Sleep(50);
            Assert.Equal(file, File.ReadAllText(log).Trim());
        }
    }
}
