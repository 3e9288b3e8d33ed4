/*
 * Runs LinkDevice2400 and related writers against a StandIn started with a controller model name.
 * Each test checks result codes, read-backs through the link, and the StandIn's Model: its memory
 * map, numbered tables, reader tables and cards. Calls that show a message box are answered by
 * DialogCloser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CommLibrary.Tests;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class ControllerTests
    {
        /// <summary>
        /// Each call builds a new link object on node 1, with the port passed as a string.
        /// </summary>
        private static LinkDevice2400 Link(StandIn dev)
        {
            return new LinkDevice2400(StandIn.Address, dev.Port.ToString(), 1);
        }

        [Fact]
        public void VersionShownAndPing()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                LinkDevice2400 link = Link(dev);
                // GetVersion shows the version in a message box, so the closer must be running
                // before the call blocks.
                DialogCloser closer = new DialogCloser(DialogResult.OK);
                int error = 0;
                Assert.Equal(0, link.GetVersion(ref error));
                Assert.True(closer.Wait());
                Assert.Equal("Access Control", closer.Caption);
                Assert.True(link.PingDevice());
            }
        }

        [Fact]
        public void LiveDevicesSetThePollingList()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                dev.Model.Nodes = new[] { 1, 2, 5, 40 };
                byte count = 0;
                byte[] rec = new byte[1024];
                int error = 0;
                List<string> names = new List<string>();
                // Nodes 1, 2, 5 and 40 are present, but for arguments 1 and 2 only nodes 1 and 2
                // are returned, named by four-digit node number. Table 6 is then rewritten.
                Assert.Equal(2, Link(dev).GetConnectDevice(1, 2, ref count, ref rec, ref error, ref names));
                Assert.Equal(new[] { "@GCU@0001", "@GCU@0002" }, names);
                Assert.Equal(new byte[] { 2, 1, 0, 2, 0 }, dev.Model.Table(6));

                // Of the four bytes given, only 1, 7, 0 reach table 6; the trailing 99 is not
                // stored.
                Assert.Equal(0, Link(dev).DoSetPollingId(new byte[] { 1, 7, 0, 99 }));
                Assert.Equal(new byte[] { 1, 7, 0 }, dev.Model.Table(6));
            }
        }

        [Fact]
        public void ParametersAndSystemParameters()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                LinkDevice2400 link = Link(dev);
                int error = 0;
                Assert.Equal(0, link.SetOtherParam(0x20, 3, new byte[] { 7, 8, 9 }, ref error));
                byte[] rec = new byte[64];
                Assert.Equal(3, link.GetOtherParam(0x20, 3, ref rec, ref error));
                Assert.Equal(new byte[] { 7, 8, 9 }, ChannelTests.Slice(rec, 0, 3));
                // The system parameter comes back as one byte, 0x06, which has bit 0x80 clear.
                Assert.Equal(1, link.GetSystemParam(ref rec, ref error));
                Assert.Equal(0x06, rec[0]);
            }
        }

        [Fact]
        public void SchedulesLandInTheMemoryMap()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                LinkDevice2400 link = Link(dev);
                Assert.True(link.SetHoliday(new List<string> { "0,1,12,25,3", "1,2,1,1,4" }));
                byte[] rec = new byte[1024];
                int error = 0;
                // The holidays are stored with 12 and 25 in BCD as 0x12 and 0x25. "0,1,…" is read
                // back at 0x0F01 + 3, and "1,2,…" sits at 0x0F01 + 300 + 6.
                Assert.Equal(6, link.GetTable(0x0F01 + 3, 6, ref rec, ref error));
                Assert.Equal(new byte[] { 0x12, 0x25, 3, 0xFF, 0xFF, 0xFF }, ChannelTests.Slice(rec, 0, 6));
                // The second holiday list sits past the first 512-byte frame.
                Assert.Equal(new byte[] { 0x01, 0x01, 4 }, dev.Model.MemoryMap(0x0F01 + 300 + 6, 3));
                // The holiday write also leaves the current year minus 2000 in BCD at address 0,
                // for example 2024 → 24 → 0x24. It sets the four bytes at 0x3B as well.
                Assert.Equal((byte)CommLibrary.CommMsg.DEC2BCD(DateTime.Now.Year - 2000), dev.Model.MemoryMap(0, 1)[0]);
                Assert.Equal(new byte[] { 0, 1, 0, 0 }, dev.Model.MemoryMap(0x3B, 4));

                Assert.True(link.SetTimeGroup(new List<string> { "100,1,2,3,4,5,6,7" }));
                // The offset 700 equals group number 100 times the seven values of a group.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7 }, dev.Model.MemoryMap(0x5A01 + 700, 7));

                Assert.True(link.SetTimeSec(new List<string> { "200,0830,,1730" }));
                // 6400 is 200 × 32. The times are stored as BCD hour and minute pairs, 0830 as
                // 0x08 0x30. The empty field leaves no gap, and 0xFF follows the second time.
                Assert.Equal(new byte[] { 0x08, 0x30, 0x17, 0x30, 0xFF }, dev.Model.MemoryMap(0x60F3 + 6400, 5));

                Assert.True(link.SetTimeAction(new List<string> { "2,11,12,13,14,15,16,17", "3,21,22,23,24,25,26,27" }));
                Assert.Equal(2, link.GetTable(0x82D5, 2, ref rec, ref error));
                // The seven values of an entry are stored apart, each area holding entries 2 and 3
                // side by side. The first values sit at 0x82D5, the fifth at 0x834D and the
                // seventh at 0x83C5 + 30.
                Assert.Equal(new byte[] { 11, 21 }, ChannelTests.Slice(rec, 0, 2));
                Assert.Equal(2, link.GetTable(0x834D, 2, ref rec, ref error));
                Assert.Equal(new byte[] { 15, 25 }, ChannelTests.Slice(rec, 0, 2));
                Assert.Equal(2, link.GetTable(0x83C5 + 30, 2, ref rec, ref error));
                Assert.Equal(new byte[] { 17, 27 }, ChannelTests.Slice(rec, 0, 2));
                Assert.Equal(new byte[] { 1 }, dev.Model.Table(11));
                // One entry on a new object opens a channel of its own.
                Assert.True(Link(dev).SetTimeAction("4,31,32,33,34,35,36,37"));
                // Entry 4's first value lands at 0x82D7, right after entries 2 and 3. It is read
                // through the first link, whose channel still works.
                Assert.Equal(2, link.GetTable(0x82D7, 2, ref rec, ref error));
                Assert.Equal(31, rec[0]);
            }
        }

        [Fact]
        public void ClockSetWithReadBack()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                string now = null;
                Link(dev).DoSetDateTime("20240102030405", ref now);
                // The prefix stops at the tens digit of the seconds, so a tick during the call
                // still matches.
                Assert.StartsWith("2024 01 02 03:04:0", now);
                // An empty string sets the controller from the PC clock, which CHDE200_DLL then
                // reads back within three seconds.
                Link(dev).DoSetDateTime("");
                DateTime read = DateTime.MinValue;
                Assert.Equal(0, CHDE200_DLL.GetDateTime(StandIn.Address, dev.Port, 1, ref read, StandIn.Timeout));
                Assert.InRange((read - DateTime.Now).TotalSeconds, -3, 3);
            }
        }

        [Fact]
        public void CardsAddedInFramesThenDeleted()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                StringBuilder cards = new StringBuilder();
                // 100 six-digit cards, 100000 to 100099, go in one 600-byte ASCII buffer. The
                // model keys cards by their bytes in hex, so "100000" is 31-30-30-30-30-30.
                for (int i = 0; i < 100; i++) cards.Append((100000 + i).ToString());
                int result = 0;
                Link(dev).MultiAddCard(Encoding.ASCII.GetBytes(cards.ToString()), 6, true, ref result);
                Assert.Equal(0, result);
                Assert.True(dev.Model.HasCard("31-30-30-30-30-30"));
                Assert.True(dev.Model.HasCard("31-30-30-30-39-39"));
                // Only the listed first and last cards are removed, and 100001 stays. The 0x06
                // given equals the system parameter read in ParametersAndSystemParameters.
                Link(dev).DeleteCard(new List<string> { "100000", "100099" }, 0x06);
                Assert.False(dev.Model.HasCard("31-30-30-30-30-30"));
                Assert.False(dev.Model.HasCard("31-30-30-30-39-39"));
                Assert.True(dev.Model.HasCard("31-30-30-30-30-31"));

                // Pairs of decimal digits when bit 0x80 of the system parameter is set.
                Link(dev).MultiAddCard(new byte[] { 12, 34, 5, 0 }, 4, false, ref result);
                Assert.True(dev.Model.HasCard("0C-22-05"));
                // With 0x84, "123405" splits into 12, 34 and 05, giving the bytes 0C-22-05.
                // MultiAddCard stored those same bytes from 12, 34, 5, 0.
                Link(dev).DeleteCard(new List<string> { "123405" }, 0x84);
                Assert.False(dev.Model.HasCard("0C-22-05"));
            }
        }

        [Fact]
        public void MifareCardDataGoesToTheReader()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                byte[] data = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
                Assert.Equal(1, Link(dev).DoSetMifareCardData(data, 3));
                // Of the eleven bytes given, only the first ten reach table 0x36 of reader 3.
                Assert.Equal(ChannelTests.Slice(data, 0, 10), dev.Model.ReaderTable(3, 0x36));
            }
        }

        [Fact]
        public void ReaderSettingsFromADataRow()
        {
            using (StandIn dev = new StandIn("AGC"))
            {
                DataTable t = new DataTable();
                foreach (string c in new[] { "DeployDevice_No", "Relay_Pulse", "Relay_PulseA", "DoorS_Time", "Duress", "ReleaseCode",
                                             "Emergency_mode", "Dr_Mode", "CommLost", "Reader", "CaseSensor", "CardDuplex" })
                    t.Columns.Add(c);
                // DeployDevice_No 4 selects reader 4. Duress and ReleaseCode are stored as a
                // length byte followed by their ASCII characters.
                DataRow row = t.Rows.Add("4", "5", "3", "10", "911", "4321", "0", "1", "30", "1", "1", "2");
                DeviceWriteLReader writer = new DeviceWriteLReader { Address = StandIn.Address, AddressEx = dev.Port.ToString(), Nodeid = 1, pDr = row };
                SDKLibrary.Service.IDeviceWrite write = writer;
                Assert.Equal(0, write.WriteTable());
                Assert.Equal(new byte[] { 2, 0x2C, 0x01 }, dev.Model.ReaderTable(4, 0x07));
                Assert.Equal(new byte[] { 0xE8, 0x03 }, dev.Model.ReaderTable(4, 0x13));
                Assert.Equal(new byte[] { 3, (byte)'9', (byte)'1', (byte)'1' }, dev.Model.ReaderTable(4, 0x19));
                Assert.Equal(new byte[] { 4, (byte)'4', (byte)'3', (byte)'2', (byte)'1' }, dev.Model.ReaderTable(4, 0x1A));
                Assert.Equal(new byte[] { 0x03 }, dev.Model.ReaderTable(4, 0x25));
                Assert.Equal(new byte[] { 30 }, dev.Model.ReaderTable(4, 0x29));
                Assert.Equal(new byte[] { 0x90, 0xFF }, dev.Model.ReaderTable(4, 0x32));
                Assert.Equal(new byte[] { 2 }, dev.Model.ReaderTable(4, 0x33));
                // A controller that cannot be reached: the open's error code, nothing written.
                writer.AddressEx = "1";
                // Nothing listens on port 1, so the open fails with 19, the same code ChannelTests
                // gets for a refused connect.
                Assert.Equal(19, write.WriteTable());
            }
        }

        [Fact]
        public void LargeBlocksWrittenInPieces()
        {
            using (StandIn dev = new StandIn("HDE200"))
            {
                // Seed 3 gives the same 1300 bytes on every run, and each write is compared with
                // the model's memory map.
                byte[] block = new byte[1300];
                new Random(3).NextBytes(block);
                uint handle = 0;
                Assert.Equal(0, SYRANOR2400DLL.OpenChannel(StandIn.Address, dev.Port, ref handle));
                CDeviceAGC agc = new CDeviceAGC(SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle), 1);
                int error = 0;
                Assert.True(new GcuMakeSetTableData(agc).SetTable(0x100, block.Length, block, ref error));
                Assert.Equal(block, dev.Model.MemoryMap(0x100, 1300));

                Array.Reverse(block);
                Assert.True(new GcuMakeSetTableData(handle, 1).SetTableHde200(0x1000, block.Length, block, ref error));
                Assert.Equal(block, dev.Model.MemoryMap(0x1000, 1300));
                Array.Reverse(block);
                Assert.True(new GcuMakeSetTableData(handle, 1).SetTableHde200N(0x2000, block.Length, block, ref error));
                Assert.Equal(block, dev.Model.MemoryMap(0x2000, 1300));
                // A zero length is refused with error -1.
                Assert.False(new GcuMakeSetTableData(handle, 1).SetTableHde200(0, 0, block, ref error));
                Assert.Equal(-1, error);
                // A first piece past the end of memory fails the whole write, though the later
                // pieces (their offsets wrap to 16 bits) would be taken.
                Assert.False(new GcuMakeSetTableData(handle, 1).SetTableHde200(0xFF00, block.Length, block, ref error));
                Assert.NotEqual(0, error);
                Assert.False(new GcuMakeSetTableData(agc).SetTable(0xFF00, block.Length, block, ref error));
                SYRANOR2400DLL.CloseChannel(handle);
                // After CloseChannel the handle no longer maps to a channel, so the write fails
                // with -1004.
                Assert.False(new GcuMakeSetTableData(handle, 1).SetTableHde200(0, 10, block, ref error));
                Assert.Equal(-1004, error);
            }
        }
    }
}
