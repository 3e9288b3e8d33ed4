using System;
using System.Windows.Forms;
using ZALRARIO;

namespace ZalrarioDriver
{
    /// <summary>
    /// ZalrarioDriver captions
    ///     prints the window's caption and each control's "name=text".
    /// ZalrarioDriver enrol DEVICE(0 FM-800, 1 HTA-860FP) SOCKET(0/1) ADDRESS PORT NODE [RUNS]
    ///     fills the window, clicks Enrol (RUNS times) and prints every status text.
    /// ZalrarioDriver fv ADDRESS PORT KEY MASTERKEYFILE
    ///     fills the window's FV-100 part, clicks each of its buttons and prints every status text.
    /// ZalrarioDriver text ID
    ///     prints AppLang.GetText(ID).
    /// ZalrarioDriver log TEXT
    ///     appends TEXT to the program's log (CommMsg.AppendLog) and prints the log folder.
    /// ZalrarioDriver names CODE
    ///     exports an untitled form with a tool strip and two unnamed labels to the program's
    ///     Resource_CODE.xml (AppLang.setNames), titles it, changes its captions, adds a grid
    ///     column and a tab page with no entry, reads the captions back before the form is shown
    ///     (getNames) and prints "title,item,label".
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            clHEFSInfo.sHEFSLanguage = "en";
            if (args[0] == "log")
            {
                CommLibrary.CommMsg.AppendLog(args[1]);
                Console.WriteLine("logs: " + System.IO.Path.Combine(Application.StartupPath, "Logs"));
                return 0;
            }
            if (args[0] == "text")
            {
                Console.WriteLine("text: " + AppLang.GetText(args[1]));
                return 0;
            }
            if (args[0] == "names")
            {
                Environment.CurrentDirectory = Application.StartupPath;
                Form names = new Form { Name = "frmNames" };
                ToolStrip strip = new ToolStrip { Name = "tsMain" };
                strip.Items.Add(new ToolStripButton("Go") { Name = "tsbGo" });
                DataGridView grid = new DataGridView { Name = "dgvNames" };
                TabControl tabs = new TabControl { Name = "tabNames" };
                Label port = new Label { Name = "lblPort", Text = "Port" };
                names.Controls.Add(strip);
                names.Controls.Add(grid);
                names.Controls.Add(tabs);
                names.Controls.Add(new Label());
                names.Controls.Add(new Label());
                names.Controls.Add(port);
                AppLang.setNames(names, args[1]);
                grid.Columns.Add("colNew", "New");
                tabs.TabPages.Add(new TabPage { Name = "tpNew" });
                names.Text = "Title";
                strip.Items[0].Text = port.Text = "changed";
                AppLang.getNames(names, args[1]);
                Console.WriteLine("names: " + names.Text + "," + strip.Items[0].Text + "," + port.Text);
                return 0;
            }
            frmZALRARIO form = new frmZALRARIO();
            form.Show();
            if (args[0] == "captions")
            {
                Console.WriteLine("caption: " + form.Text);
                foreach (Control c in form.Controls) Console.WriteLine("control: " + c.Name + "=" + c.Text);
                return 0;
            }
            Control status = Find(form, "lblStatus");
            Button enrol = (Button)Find(form, "btnEnroll");
            status.TextChanged += (s, e) => Console.WriteLine("status: " + status.Text);
            if (args[0] == "fv")
            {
                Find(form, "txtFVAddress").Text = args[1];
                Find(form, "txtFVPort").Text = args[2];
                Find(form, "txtKey").Text = args[3];
                Find(form, "txtMasterKey").Text = args[4];
                foreach (string button in new[] { "btnFVInit", "btnFVEnroll", "btnFVReset", "btnFVLed", "btnFVTouch", "btnFVBuzzer" })
                    ((Button)Find(form, button)).PerformClick();
                return 0;
            }
            ((ComboBox)Find(form, "cboDevice")).SelectedIndex = int.Parse(args[1]);
            ((RadioButton)Find(form, args[2] == "1" ? "rdoSocket" : "rdoChannel")).Checked = true;
            Find(form, "txtAddress").Text = args[3];
            Find(form, "txtPort").Text = args[4];
            Find(form, "txtNode").Text = args[5];
            int runs = args.Length > 6 ? int.Parse(args[6]) : 1;
            for (int i = 0; i < runs; i++)
            {
                enrol.PerformClick();
                DateTime end = DateTime.Now.AddSeconds(60);
                while (!enrol.Enabled && DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Console.WriteLine("done");
            }
            return 0;
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }
    }
}
