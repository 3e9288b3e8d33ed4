/*
 * Checks the ECU680 static API in CECU680DLL against a StandIn device; each call returns 0 on
 * success and an error code otherwise. Calls given address and port make their own connection.
 * Polling and Init instead use a handle from OpenChannel, which is released with CloseChannel.
 * Some tests inspect dev.Model to confirm what the device stored. Two tests build a CDeviceECU680
 * directly, either on the tool looked up by handle or on a CTcpCommunicate, to reach commands that
 * are only on the device class.
 */
using System;
using System.Text;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class Ecu680Tests
    {
        private const string A = StandIn.Address;
        private const int T = StandIn.Timeout;

        [Fact]
        public void ClockSetThenRead()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                DateTime set = new DateTime(2023, 7, 9, 8, 7, 6);   // a Sunday
                Assert.Equal(0, CECU680DLL.SetDateTime(A, dev.Port, 1, set, T));
                DateTime read = DateTime.MinValue;
                Assert.Equal(0, CECU680DLL.GetDateTime(A, dev.Port, 1, ref read, T));
                // Between 0 and 3 seconds may pass between set and read, but a clock read earlier
                // than the set value fails.
                Assert.InRange((read - set).TotalSeconds, 0, 3);
            }
        }

        [Fact]
        public void VersionText()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                string version = null;
                Assert.Equal(0, CECU680DLL.GetVersion(A, dev.Port, 1, ref version, T));
                Assert.Equal("1.05 , 2024/03/15", version);
            }
        }

        [Fact]
        public void MemoryWrittenInChunksThenRead()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                // The 150 bytes are i * 3 truncated to a byte; for example, index 100 gives 300 &
                // 0xFF = 44.
                byte[] data = new byte[150];
                for (int i = 0; i < data.Length; i++) data[i] = (byte)(i * 3);
                Assert.Equal(0, CECU680DLL.SetMemoryData(A, dev.Port, 1, 0x100, data, data.Length, T));
                byte[] back = new byte[64];
                int length = 64;
                // Reading 64 bytes from 0x100 + 64 = 0x140 must return data[64..127], which shows
                // the write landed at the right offset.
                Assert.Equal(0, CECU680DLL.GetMemoryData(A, dev.Port, 1, 0x100 + 64, back, ref length, T));
                Assert.Equal(64, length);
                Assert.Equal(ChannelTests.Slice(data, 64, 64), back);

                // A read length of 64 succeeds and 65 fails with ERROR_READ_MEMORY_LENGTH.
                length = 65;
                Assert.Equal(ADeviceBase.ERROR_READ_MEMORY_LENGTH, CECU680DLL.GetMemoryData(A, dev.Port, 1, 0, back, ref length, T));
                length = 1;
                // Address 0x1000 is rejected for reading and -1 for writing, each with its own
                // error code.
                Assert.Equal(ADeviceBase.ERROR_READ_MEMORY_ADDRESS, CECU680DLL.GetMemoryData(A, dev.Port, 1, 0x1000, back, ref length, T));
                Assert.Equal(ADeviceBase.ERROR_WRITE_MEMORY_ADDRESS, CECU680DLL.SetMemoryData(A, dev.Port, 1, -1, data, 1, T));
            }
        }

        [Fact]
        public void CardAddedThenDeletedAndPolled()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                // After the add, HasCard is true. Deleting the card twice gives 0 the first time
                // and ERROR_CMD_NOT_EXEC the second.
                Assert.Equal(0, CECU680DLL.SingleAddCard(A, dev.Port, 1, "0012345678", 2, new DateTime(2030, 1, 2), T));
                Assert.True(dev.Model.HasCard("0012345678"));
                Assert.Equal(0, CECU680DLL.SingleDeleteCard(A, dev.Port, 1, "0012345678", T));
                Assert.False(dev.Model.HasCard("0012345678"));
                Assert.Equal(ADeviceBase.ERROR_CMD_NOT_EXEC, CECU680DLL.SingleDeleteCard(A, dev.Port, 1, "0012345678", T));
                // An empty card number gives -9004. The handle overload, given 123456 (a value no
                // OpenChannel call returned here), gives -1004.
                Assert.Equal(-9004, CECU680DLL.SingleAddCard(A, dev.Port, 1, "", 2, DateTime.Now, T));
                Assert.Equal(-1004, CECU680DLL.SingleDeleteCard(1, "1", 123456, T));

                uint handle = 0;
                Assert.Equal(0, CECU680DLL.OpenChannel(A, dev.Port, ref handle));
                // Each PollingEx row is 72 bytes, so this buffer has room for four rows. Within a
                // row, the test reads the date at offset 12, the card id at 32, the first
                // PollingEx argument as text at 52 and a two-digit counter at 62 ('01', then '02'
                // in the next row).
                byte[] rows = new byte[72 * 4];
                int count = 0;
                Assert.Equal(0, CECU680DLL.PollingEx(3, 0, rows, ref count, handle, T));
                Assert.Equal(2, count);
                Assert.Equal("0012345678", Encoding.ASCII.GetString(rows, 32, 10));
                Assert.Equal("3", Encoding.ASCII.GetString(rows, 52, 1));
                Assert.Equal("01", Encoding.ASCII.GetString(rows, 62, 2));
                Assert.Equal("02", Encoding.ASCII.GetString(rows, 72 + 62, 2));
                Assert.Equal(DateTime.Now.Year.ToString(), Encoding.ASCII.GetString(rows, 12, 4));

                byte[] raw = new byte[256];
                // Raw Polling with a second argument of 1 yields one record.
                Assert.Equal(0, CECU680DLL.Polling(1, 1, raw, ref count, handle, T));
                Assert.Equal(1, count);

                // After Init with these arguments, PollingEx finds nothing and sets count to 0.
                Assert.Equal(0, CECU680DLL.Init(1, 0, handle, T));
                Assert.Equal(0, CECU680DLL.PollingEx(1, 0, rows, ref count, handle, T));
                Assert.Equal(0, count);
                CECU680DLL.CloseChannel(handle);
            }
        }

        [Fact]
        public void MifareParametersWrittenThenRead()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                byte[] mifare = { 1, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 2, 0 };
                Assert.Equal(0, CECU680DLL.SetMifareParameter(A, dev.Port, 1, mifare, mifare.Length, T));
                uint handle = 0;
                CECU680DLL.OpenChannel(A, dev.Port, ref handle);
                // GetCommunicateTool_ByHandle returns the channel that CECU680DLL.OpenChannel
                // opened, so the device object reuses that connection.
                CDeviceECU680 ecu = new CDeviceECU680(SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle), 1);
                byte[] back = new byte[64];
                int size = 0, error = 0;
                Assert.True(ecu.DoGetMifareParameter(null, back, ref size, ref error));
                // The bytes read back through the device class equal the nine bytes written
                // through the static call.
                Assert.Equal(mifare, ChannelTests.Slice(back, 0, size));
                CECU680DLL.CloseChannel(handle);
            }
        }

        [Fact]
        public void RelayPowerAndParametersThroughTheDeviceClass()
        {
            using (StandIn dev = new StandIn("ECU680"))
            {
                CTcpCommunicate com = new CTcpCommunicate(A, dev.Port, T);
                Assert.True(com.Connect());
                CDeviceECU680 ecu = new CDeviceECU680(com, 1);
                int error = 0, size = 0;
                byte[] buf = new byte[64];
                // Read as value and mask, 0x05 under 0x0F gives 0x05, and then 0x00 under 0x01
                // clears bit 0, leaving the 0x04 read below.
                Assert.True(ecu.DoSetRelayStatus(0x05, 0x0F, ref error));
                Assert.True(ecu.DoSetRelayStatus(0x00, 0x01, ref error));
                Assert.True(ecu.DoGetRelayStatus(buf, ref size, ref error));
                Assert.Equal(new byte[] { 0x04 }, ChannelTests.Slice(buf, 0, size));
                Assert.True(ecu.DoGetPowerStatus(null, buf, ref size, ref error));
                Assert.Equal(1, size);
                Assert.True(ecu.DoGetParameter(null, buf, ref size, ref error));
                Assert.Equal(16, size);
                // DoGetParameter returns 16 bytes, so a 4-byte buffer fails with
                // ERROR_BUFFER_MISMATCH.
                Assert.False(ecu.DoGetParameter(null, new byte[4], ref size, ref error));
                Assert.Equal(ADeviceBase.ERROR_BUFFER_MISMATCH, error);
                Assert.False(ecu.DoSetMemoryData(0, null, 1, ref error));
                Assert.Equal(ADeviceBase.NULL_IN_BUFFER, error);
                com.Close();
                // After Close, the same object returns false with ERROR_TIMEOUT instead of
                // throwing.
                Assert.False(ecu.DoGetRelayStatus(buf, ref size, ref error));
                Assert.Equal(ADeviceBase.ERROR_TIMEOUT, error);
            }
        }
    }
}
