/*
 * Checks AppLang's texts, default language, language lists, log and caption export, partly in this
 * process and partly through the ZalrarioDriver process started by Driver.Run. The constructor
 * gives each test a new temporary folder holding a copy of the program's languages folder and
 * makes it the current directory, which AppLang reads relative paths from. Dispose puts the
 * previous directory back.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ZALRARIO.Tests
{
    /// <summary>
    /// AppLang's files under languages/ of the working folder (a copy of the program's).
    /// </summary>
    public class AppLangTests : IDisposable
    {
        private readonly string _previous = Environment.CurrentDirectory;

        public AppLangTests()
        {
            string dir = Driver.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "languages"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "languages")))
                File.Copy(file, Path.Combine(dir, "languages", Path.GetFileName(file)));
            // Set only after the copy, whose paths are absolute, while AppLang's paths such as
            // languages/Resource_xx.xml are relative.
            Environment.CurrentDirectory = dir;
        }

        public void Dispose() { Environment.CurrentDirectory = _previous; }

        [Fact]
        public void TextByIdIgnoringCase()
        {
            string output = Driver.Run(Environment.CurrentDirectory, "text", "MSG007");
            Assert.Contains("text: Enrolling finger \n", output);
            // An unknown id yields an empty text rather than an error.
            Assert.Contains("text: \n", Driver.Run(Environment.CurrentDirectory, "text", "msg999"));
        }

        [Fact]
        public void LogLineAppendedBesideTheProgram()
        {
            string mark = Guid.NewGuid().ToString("N");
            string output = Driver.Run(Environment.CurrentDirectory, "log", mark);
            // Skips the 6 characters of "logs: " and trims the line break to get the folder.
            string logs = output.Substring(output.IndexOf("logs: ") + 6).Trim();
            // The log file is named after today's date, and each line is a timestamp, a comma and
            // the text.
            string log = File.ReadAllText(Path.Combine(logs, DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Matches(@"\d{4}/\d\d/\d\d \d\d:\d\d:\d\d," + mark, log);
        }

        [Fact]
        public void DefaultLanguageWrittenThenRead()
        {
            // The copied files give EN as the default; the written value is then read back from
            // the same folder.
            Assert.Equal("EN", AppLang.ReadDefaultLanguage());
            AppLang.WriteDefaultLanguage("CHT");
            Assert.Equal("CHT", AppLang.ReadDefaultLanguage());
        }

        [Fact]
        public void LanguageListOfAnArea()
        {
            IList list = AppLang.GetLanguageList("EN");
            Assert.Equal(new object[] { "English" }, new ArrayList(list).ToArray());
            Assert.Empty(AppLang.GetLanguageList("XX"));
        }

        [Fact]
        public void CaptionsExportedWithABackupOfTheOldFile()
        {
            Form form = new Form { Name = "frmTest", Text = "Test window" };
            GroupBox group = new GroupBox { Name = "grpReader", Text = "Reader" };
            group.Controls.Add(new Label { Name = "lblPort", Text = "Port" });
            form.Controls.Add(group);
            form.Controls.Add(new Button { Name = "btnGo", Text = "Go" });
            // The second export backs the first file up as a single Resource_xx2*.xml before
            // writing anew.
            AppLang.setNames(form, "xx");
            AppLang.setNames(form, "xx");
            Assert.Single(Directory.GetFiles("languages", "Resource_xx2*.xml"));

            XmlDocument doc = new XmlDocument();
            doc.Load("languages/Resource_xx.xml");
            Assert.Equal("frmTest", doc.SelectSingleNode("Resource/Form/Name").InnerText);
            // The form's and the nested label's entries are keyed by lowercased names, while btnGo
            // keeps its case.
            Assert.Equal("Test window", doc.SelectSingleNode("Resource/Form/Controls/Control[@name='frmtest']/@text").Value);
            Assert.Equal("Port", doc.SelectSingleNode("Resource/Form/Controls/Control[@name='lblport']/@text").Value);
            Assert.Equal("Go", doc.SelectSingleNode("Resource/Form/Controls/Control[@name='btnGo']/@text").Value);

            // Read back beside the program before the window is shown: the tool strip item and the
            // label after the grid and tabs without entries get their captions again, and the empty
            // title keeps the form's own.
            string code = "t" + Guid.NewGuid().ToString("N");
            Assert.Contains("names: Title,Go,Port\n", Driver.Run(Environment.CurrentDirectory, "names", code));
            // The names command writes beside the program rather than in this folder, so its file,
            // named with a fresh code per run, is deleted here.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "languages", "Resource_" + code + ".xml"));
        }
    }
}
