/*
 * Saves and reads XmlINI keys in Config.xml, both in the application base and in a given folder.
 * ErrList's text and byte entries are checked by reading its files in the application base.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CommLibrary.Tests
{
    public class SettingsAndLogTests
    {
        private static readonly string AppBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

        [Fact]
        public void SettingsSavedThenRead()
        {
            XmlINI ini = new XmlINI();
            Assert.True(File.Exists(Path.Combine(AppBase, "Config.xml")));
            // A missing key returns the default given, and saving an existing key overwrites its
            // value.
            Assert.Equal("none", ini.GetKey("NoSuchKey", "none"));
            ini.SaveKey("Port", "4001");
            Assert.Equal("4001", ini.GetKey("Port", ""));
            ini.SaveKey("Port", "4002");
            Assert.Equal("4002", ini.GetKey("Port", ""));

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Config.xml"), "<Settings><Empty></Empty></Settings>");
            // SaveKey's folder overload takes a directory and writes to the Config.xml inside it,
            // while GetKey's overload takes the full file path. An element that exists but is
            // empty still returns the default.
            ini.SaveKey(dir, "Host", "localhost");
            Assert.Equal("localhost", ini.GetKey(Path.Combine(dir, "Config.xml"), "Host", ""));
            Assert.Equal("dflt", ini.GetKey(Path.Combine(dir, "Config.xml"), "Empty", "dflt"));
        }

        /// <summary>
        /// CommMsg.AppendLog writes beside the program (Application.StartupPath): its test runs in
        /// ZALRARIO.Tests, through a program of its own.
        /// </summary>
        [Fact]
        public void ErrorsAppendTextAndBytes()
        {
            string mark = Guid.NewGuid().ToString("N");
            ErrList.AddErr(mark);
            Assert.Contains(mark + "  ", File.ReadAllText(AppBase + "Errorlog.text"));

            ErrList.AddErr(new byte[] { 0x19, 1, 2, 3, 0x91 });
            ErrList.AddErr(new byte[] { 0xAA, 0xBB });
            byte[] log = File.ReadAllBytes(AppBase + "PollingData.txt");
            // The bytes are appended raw in call order. Only the last seven are compared because
            // the file keeps earlier entries.
            Assert.Equal(new byte[] { 0x19, 1, 2, 3, 0x91, 0xAA, 0xBB }, log.Skip(log.Length - 7));
        }
    }
}
