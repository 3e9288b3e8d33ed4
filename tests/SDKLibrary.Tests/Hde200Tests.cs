/*
 * Exercises the HDE200 static API in CHDE200_DLL against a StandIn device. It covers the clock,
 * version and model-name checks, the polling ID list, adding and deleting cards with event
 * polling, and reads and writes of tables, parameters and slave devices. Calls given address and
 * port connect per call and return 0 on success. Polling and Init share one handle from
 * OpenChannel, which CloseChannel releases. Several reads depend on earlier writes, and dev.Model
 * gives direct access to the StandIn state for checks and for adding events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class Hde200Tests
    {
        private const string A = StandIn.Address;
        private const int T = StandIn.Timeout;

        [Fact]
        public void ClockAndVersion()
        {
            using (StandIn dev = new StandIn("HDE200"))
            {
                DateTime set = new DateTime(2024, 6, 1, 6, 30, 0);
                Assert.Equal(0, CHDE200_DLL.SetDateTime(A, dev.Port, 1, set, T));
                DateTime read = DateTime.MinValue;
                Assert.Equal(0, CHDE200_DLL.GetDateTime(A, dev.Port, 1, ref read, T));
                // The read-back may be 0 to 3 seconds after the set value, which allows for time
                // passing between the two calls.
                Assert.InRange((read - set).TotalSeconds, 0, 3);
                string version = null;
                Assert.Equal(0, CHDE200_DLL.GetVersion(A, dev.Port, 1, ref version, T));
                Assert.Equal("1.05 , 2024/03/15", version);
                // A trailing X is enough to make the model name fail the check.
                Assert.True(CHDE200_DLL.IsAllowDevice("HDE-200"));
                Assert.False(CHDE200_DLL.IsAllowDevice("HDE-200X"));
            }
        }

        [Fact]
        public void PollingListKeepsNodesUpTo31()
        {
            using (StandIn dev = new StandIn("HDE200"))
            {
                // From 3, 32, 31 and -1, only 3 and 31 are kept. Table 6 then holds a count of 2
                // followed by each ID as two bytes: 3,0 and 31,0.
                Assert.Equal(0, CHDE200_DLL.SetPollingID(A, dev.Port, 1, new List<int> { 3, 32, 31, -1 }, T));
                Assert.Equal(new byte[] { 2, 3, 0, 31, 0 }, dev.Model.Table(6));
                // An empty list gives -4004.
                Assert.Equal(-4004, CHDE200_DLL.SetPollingID(A, dev.Port, 1, new List<int>(), T));
            }
        }

        [Fact]
        public void CardsAddedDeletedAndPolled()
        {
            using (StandIn dev = new StandIn("HDE200"))
            {
                // There is one count byte, then two 12-byte card fields. B002 is shorter than its
                // field, so its remaining 8 bytes stay zero.
                byte[] cards = new byte[1 + 2 * 12];
                cards[0] = 2;
                Encoding.ASCII.GetBytes("A00000000001").CopyTo(cards, 1);
                Encoding.ASCII.GetBytes("B002").CopyTo(cards, 13);
                Assert.Equal(0, CHDE200_DLL.MultiAddCard(A, dev.Port, 1, cards, cards.Length, T));
                Assert.Equal(0, CHDE200_DLL.SingleDeleteCard(A, dev.Port, 1, "A00000000001", T));
                // Deleting by byte array works like deleting by string. A second delete of B002
                // then fails, and an empty byte array gives -9004.
                Assert.Equal(0, CHDE200_DLL.SingleDeleteCard(A, dev.Port, 1, Encoding.ASCII.GetBytes("B002"), T));
                Assert.NotEqual(0, CHDE200_DLL.SingleDeleteCard(A, dev.Port, 1, "B002", T));
                Assert.Equal(-9004, CHDE200_DLL.SingleDeleteCard(A, dev.Port, 1, new byte[0], T));

                uint handle = 0;
                Assert.Equal(0, CHDE200_DLL.OpenChannel(A, dev.Port, ref handle));
                byte[] rows = new byte[72 * 8];
                int count = 0;
                // Four rows come back. A00000000001 fills its 12-byte id field, B002 is followed
                // by a zero byte, and B002 appears in both row 1 and row 3, whose first field
                // reads '1' and '2'.
                Assert.Equal(0, CHDE200_DLL.PollingEx(1, 0, rows, ref count, handle, T));
                Assert.Equal(4, count);
                Assert.Equal("A00000000001", Encoding.ASCII.GetString(rows, 32, 12));
                Assert.Equal("B002\0", Encoding.ASCII.GetString(rows, 72 + 32, 5));
                Assert.Equal("1\0", Encoding.ASCII.GetString(rows, 72, 2));
                Assert.Equal("2", Encoding.ASCII.GetString(rows, 72 + 52, 1));
                Assert.Equal("B002\0", Encoding.ASCII.GetString(rows, 3 * 72 + 32, 5));
                Assert.Equal("2\0", Encoding.ASCII.GetString(rows, 3 * 72, 2));
                Assert.Equal("01", Encoding.ASCII.GetString(rows, 62, 2));
                byte[] raw = new byte[1024];
                Assert.Equal(0, CHDE200_DLL.Polling(1, 3, raw, ref count, handle, T));
                Assert.Equal(1, count);
                // Record numbers of 255 and more are decimal too.
                for (int i = 0; i < 251; i++) dev.Model.AddEvent("C", true);
                Assert.Equal(0, CHDE200_DLL.PollingEx(1, 254, rows, ref count, handle, T));
                Assert.Equal("255\0", Encoding.ASCII.GetString(rows, 52, 4));
                Assert.Equal(0, CHDE200_DLL.Init(1, 1, handle, T));
                CHDE200_DLL.CloseChannel(handle);
            }
        }

        [Fact]
        public void TablesParametersAndSlaveDevices()
        {
            using (StandIn dev = new StandIn("HDE200"))
            {
                // The same five bytes are written at three lengths: all 5 to the table, the first
                // 3 as a parameter and the first 2 to the slave device.
                byte[] data = { 1, 2, 3, 4, 5 };
                Assert.Equal(0, CHDE200_DLL.SetTable(A, dev.Port, 1, 0x300, data, data.Length, T));
                byte[] back = new byte[16];
                int length = 5;
                Assert.Equal(0, CHDE200_DLL.GetTable(A, dev.Port, 1, 0x300, back, ref length, T));
                Assert.Equal(data, ChannelTests.Slice(back, 0, length));

                Assert.Equal(0, CHDE200_DLL.SetParameter(A, dev.Port, 1, 0x10, data, 3, T));
                length = 3;
                Assert.Equal(0, CHDE200_DLL.GetParameter(A, dev.Port, 1, 0x10, back, ref length, T));
                Assert.Equal(new byte[] { 1, 2, 3 }, ChannelTests.Slice(back, 0, length));

                Assert.Equal(0, CHDE200_DLL.SetSlaveDevice(A, dev.Port, 1, 2, 0x33, data, 2, T));
                length = 16;
                // The read returns only the 2 bytes written, even though length allowed 16. The
                // same read with 9 in place of 2 fails.
                Assert.Equal(0, CHDE200_DLL.GetSlaveDevice(A, dev.Port, 1, 2, 0x33, back, ref length, T));
                Assert.Equal(new byte[] { 1, 2 }, ChannelTests.Slice(back, 0, length));
                Assert.NotEqual(0, CHDE200_DLL.GetSlaveDevice(A, dev.Port, 1, 9, 0x33, back, ref length, T));

                // Length 9 for a 5-byte array gives -4004, a read length of 0 gives -4005 and a
                // null buffer gives -4004. The handle overload with 123456 gives -1004.
                Assert.Equal(-4004, CHDE200_DLL.SetTable(A, dev.Port, 1, 0, data, 9, T));
                length = 0;
                Assert.Equal(-4005, CHDE200_DLL.GetParameter(A, dev.Port, 1, 0, back, ref length, T));
                Assert.Equal(-4004, CHDE200_DLL.SetSlaveDevice(A, dev.Port, 1, 2, 0x33, null, 2, T));
                Assert.Equal(-1004, CHDE200_DLL.SetTable(1, 0, data, 1, 123456, T));
            }
        }

    }
}
