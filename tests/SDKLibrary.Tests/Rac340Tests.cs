using System;
using System.Text;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class Rac340Tests
    {
        private const string A = StandIn.Address;
        private const int T = StandIn.Timeout;

        [Fact]
        public void ClockSetThenRead()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                // Half a minute before the year rolls over; the read-back may be up to 3 s later
                // than the set time because the device clock keeps running, but never earlier.
                DateTime set = new DateTime(2022, 12, 31, 23, 59, 30);
                Assert.Equal(0, SYRANOR340DLL.SetDateTime(A, dev.Port, 1, set, T));
                DateTime read = DateTime.MinValue;
                Assert.Equal(0, SYRANOR340DLL.GetDateTime(A, dev.Port, 1, ref read, T));
                Assert.InRange((read - set).TotalSeconds, 0, 3);
            }
        }

        [Fact]
        public void SeepromWrittenAcrossPagesThenReadInChunks()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                byte[] data = new byte[100];
                // Bytes 200 down to 101, so each offset holds a distinct nonzero value and a
                // shifted or partial write shows up.
                for (int i = 0; i < data.Length; i++) data[i] = (byte)(200 - i);
                Assert.Equal(0, SYRANOR340DLL.WriteParameterSeep(A, dev.Port, 1, 20, data, data.Length, T));
                Assert.Equal(data, ChannelTests.Slice(dev.Model.Seeprom, 20, 100));
                // Only the first 10 bytes of the 50-byte zero buffer are written: offsets 20–29
                // become zero while 30–119 keep data[10..99].
                Assert.Equal(0, SYRANOR340DLL.WriteParameterSeep(A, dev.Port, 1, 20, new byte[50], 10, T));
                Assert.Equal(ChannelTests.Slice(data, 10, 90), ChannelTests.Slice(dev.Model.Seeprom, 30, 90));
                // Zeroing data[0..9] makes it match the device, so the 100-byte read from offset
                // 20 must equal it.
                Array.Copy(new byte[10], data, 10);
                byte[] back = new byte[100];
                int length = 100;
                Assert.Equal(0, SYRANOR340DLL.ReadParameterSeep(A, dev.Port, 1, 20, back, ref length, T));
                Assert.Equal(100, length);
                Assert.Equal(data, back);

                // Zero-length writes and reads are rejected with their own codes instead of
                // succeeding.
                Assert.Equal(-4004, SYRANOR340DLL.WriteParameterSeep(A, dev.Port, 1, 0, new byte[0], 0, T));
                length = 0;
                Assert.Equal(-4005, SYRANOR340DLL.ReadParameterSeep(A, dev.Port, 1, 0, back, ref length, T));
            }
        }

        [Fact]
        public void KeepOpenTimeStoredInSeconds()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                Assert.Equal(0, SYRANOR340DLL.WriteKeepOpenTime(A, dev.Port, 1, 5, T));
                byte[] back = new byte[2];
                int length = 2;
                // The 5 written reads back from offset 75 as the little-endian 16-bit value 300,
                // that is 5 × 60.
                Assert.Equal(0, SYRANOR340DLL.ReadParameterSeep(A, dev.Port, 1, 75, back, ref length, T));
                Assert.Equal(300, back[0] | back[1] << 8);
            }
        }

        [Fact]
        public void VersionFromSeeprom()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                // Only "3.12" survives from the stored string, followed by ", RAC-340PM"; the date
                // part is dropped.
                dev.Model.Version = "3.12 2024/01/01";
                string version = null;
                Assert.Equal(0, SYRANOR340DLL.GetVersion(A, dev.Port, 1, ref version, T));
                Assert.Equal("3.12 , RAC-340PM", version);
            }
        }

        [Fact]
        public void StatisticsIoStatusAntiMarksAndMifare()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                dev.Model.AddCard("1");
                dev.Model.AddCard("2");
                dev.Model.AddEvent("1", true);
                int cards = 0, records = 0, status = 0;
                // Two added cards and one logged event give the card and record counts.
                Assert.Equal(0, SYRANOR340DLL.MeM_Stat(A, dev.Port, 1, ref cards, ref records, T));
                Assert.Equal(2, cards);
                Assert.Equal(1, records);
                Assert.Equal(0, SYRANOR340DLL.IO_Status(A, dev.Port, 1, ref status, T));
                Assert.Equal(0x0105, status);

                uint handle = 0;
                // InitAntiMark and SetMifareParameter take a handle from OpenChannel instead of
                // address and port.
                Assert.Equal(0, SYRANOR340DLL.OpenChannel(A, dev.Port, ref handle));
                Assert.Equal(0, SYRANOR340DLL.InitAntiMark(1, handle, T));
                Assert.Equal(1, dev.Model.AntiMarkResets);
                byte[] mifare = { 4, 5, 6 };
                Assert.Equal(0, SYRANOR340DLL.SetMifareParameter(1, mifare, mifare.Length, handle, T));
                Assert.Equal(mifare, dev.Model.Table(54));
                SYRANOR340DLL.CloseChannel(handle);
                // The handle is no longer accepted once CloseChannel has run.
                Assert.Equal(-1004, SYRANOR340DLL.InitAntiMark(1, handle, T));
            }
        }

        [Fact]
        public void PollingGivesEventRecords()
        {
            using (StandIn dev = new StandIn("RAC340"))
            {
                dev.Model.AddEvent("12345", true);
                dev.Model.AddEvent("678", false);
                uint handle = 0;
                Assert.Equal(0, SYRANOR340DLL.OpenChannel(A, dev.Port, ref handle));
                // Room for four 72-byte records; each row holds the card number at offset 32 and
                // the date, as yyyy/MM/dd, at offset 12.
                byte[] rows = new byte[72 * 4];
                int count = 0;
                Assert.Equal(0, SYRANOR340DLL.PollingEx(2, 0, rows, ref count, handle, T));
                Assert.Equal(2, count);
                Assert.Equal("12345", Encoding.ASCII.GetString(rows, 32, 5));
                Assert.Equal("678", Encoding.ASCII.GetString(rows, 72 + 32, 3));
                Assert.Equal("02", Encoding.ASCII.GetString(rows, 72 + 62, 2));
                Assert.Equal("2", Encoding.ASCII.GetString(rows, 52, 1));
                Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), Encoding.ASCII.GetString(rows, 12, 10));
                // With a 10-byte buffer, smaller than one record, PollingEx still returns 0 but
                // reports no rows, while raw Polling into 256 bytes reports one.
                Assert.Equal(0, SYRANOR340DLL.PollingEx(2, 1, new byte[10], ref count, handle, T));
                Assert.Equal(0, count);
                byte[] raw = new byte[256];
                Assert.Equal(0, SYRANOR340DLL.Polling(2, 1, raw, ref count, handle, T));
                Assert.Equal(1, count);
                SYRANOR340DLL.CloseChannel(handle);
            }
        }

        [Fact]
        public void AllowedDevicesAndTheirSql()
        {
            // The SQL wraps one like clause per device family, each on the column name passed in,
            // ORed inside parentheses.
            Assert.True(SYRANOR340DLL.IsAllowDevice("RAC-340PE"));
            Assert.False(SYRANOR340DLL.IsAllowDevice("HTA-850"));
            Assert.Equal(" (  M like 'SHR-100%'  OR  M like 'RAC-920%'  OR  M like 'RAC-820%'  OR  M like 'RAC-520%'  OR  M like 'RAC-340%'  ) ",
                SYRANOR340DLL.GetDeviceSQL("M"));
        }
    }
}
