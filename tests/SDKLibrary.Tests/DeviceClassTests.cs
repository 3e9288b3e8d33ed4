/*
 * Drives the HTA 8x0 and FM800 device classes directly over a TCP connection to a StandIn device.
 * Each test checks the boolean result of every command and the error code it leaves in the ref
 * argument. Each test opens a StandIn by model name, connects a CTcpCommunicate to its port and
 * builds the device object on that channel. It closes the channel before the StandIn is disposed.
 * Later reads depend on earlier writes, so the order of calls in each test matters; Concat is also
 * reused by HtaTests.
 */
using System;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class DeviceClassTests
    {
        [Fact]
        public void Hta8x0TimeCardsMemoryAndReads()
        {
            // The using block disposes the StandIn even when an assertion throws partway through.
            using (StandIn dev = new StandIn("HTA"))
            {
                CTcpCommunicate com = new CTcpCommunicate(StandIn.Address, dev.Port, StandIn.Timeout);
                Assert.True(com.Connect());
                CDeviceHTA_8x0 hta = new CDeviceHTA_8x0(com, 1);
                int error = 0, size = 0;
                byte[] buf = new byte[1024];

                // The value is a leap day shortly before midnight. The read-back only has to be 0
                // to 3 seconds later, so the clock may move forward but not back.
                DateTime set = new DateTime(2024, 2, 29, 23, 59, 50);
                Assert.True(hta.DoSetDateTime(set, ref error));
                DateTime read = DateTime.MinValue;
                Assert.True(hta.DoGetDateTime(ref read, ref error));
                Assert.InRange((read - set).TotalSeconds, 0, 3);
                // DoWriteTime is refused here: it returns false and leaves ERROR_CMD_NOT_EXEC in
                // error.
                Assert.False(hta.DoWriteTime(new byte[] { 0x24, 0x13, 0x01, 1, 0, 0, 0 }, ref error));
                Assert.Equal(ADeviceBase.ERROR_CMD_NOT_EXEC, error);

                // HtaTests.Card builds one CARD_LENGTH record, and DoAddCmpCard takes two such
                // records joined back to back. Here 1001 and 1003 are legal and 1002 is not.
                Assert.True(hta.DoAddCard(HtaTests.Card("1001", true), ref error));
                Assert.True(hta.DoAddCmpCard(Concat(HtaTests.Card("1002", false), HtaTests.Card("1003", true)), ref error));
                // The legal list read from index 0 starts with a count byte followed by one
                // 16-byte entry per legal card. Two legal cards give 1 + 2 * 16 = 33 bytes.
                Assert.True(hta.DoWT_READ_LEGAL(new byte[] { 0, 0 }, buf, ref size, ref error));
                Assert.Equal(2, buf[0]);
                Assert.Equal(1 + 2 * 16, size);
                Assert.True(hta.DoDelCard(new byte[] { (byte)'1', (byte)'0', (byte)'0', (byte)'1' }, ref error));
                Assert.True(hta.DoWT_READ_BRUSH(new byte[] { 0, 0 }, buf, ref size, ref error));
                Assert.Equal(4, buf[0]);
                // After DoDelAllCard the count byte of the legal list is 0.
                Assert.True(hta.DoDelAllCard(ref error));
                Assert.True(hta.DoWT_READ_LEGAL(new byte[] { 0, 0 }, buf, ref size, ref error));
                Assert.Equal(0, buf[0]);
                Assert.True(hta.DoDelAllData(ref error));
                Assert.True(hta.DoReStartSet(ref error));

                // The pointer is set before the data. The read-back of exactly 7, 8, 9 relies on
                // the pointer placed on this line.
                Assert.True(hta.DoSetMEMRY_Point(new byte[] { 0x10, 0x00, 3, 0 }, ref error));
                Assert.True(hta.DoSetMEMRY_Data(new byte[] { 7, 8, 9 }, ref error));
                Assert.True(hta.DoGetMEMRY_Data(buf, ref size, ref error));
                Assert.Equal(new byte[] { 7, 8, 9 }, ChannelTests.Slice(buf, 0, size));

                // Flash commands are not available on this class: DoGetFlashPlace fails with
                // UNSUPPORTED_FUNCTION, and DoWT_ERASE_ALL_FLASH also returns false.
                Assert.False(hta.DoGetFlashPlace(buf, ref size, ref error));
                Assert.Equal(ADeviceBase.UNSUPPORTED_FUNCTION, error);
                Assert.False(hta.DoWT_ERASE_ALL_FLASH(ref error));
                com.Close();
            }
        }

        [Fact]
        public void Fm800CapturesAndTemplateRead()
        {
            using (StandIn dev = new StandIn("FM800"))
            {
                CTcpCommunicate com = new CTcpCommunicate(StandIn.Address, dev.Port, StandIn.Timeout);
                Assert.True(com.Connect());
                CDeivceFM800 fm = new CDeivceFM800(com, 1);
                int error = 0, size = 0;
                byte[] frame = new byte[512];
                // Deleting the capture first means the read fails with ERROR_CMD_NOT_EXEC until
                // both capture steps below have run.
                Assert.True(fm.DoDelCaptureFinger(null, 0, ref error));
                Assert.False(fm.DoGetFinger_Data(frame, ref size, ref error));
                Assert.Equal(ADeviceBase.ERROR_CMD_NOT_EXEC, error);
                Assert.True(fm.DoSetCaptureFinger1(null, 0, ref error));
                Assert.True(fm.DoSetCaptureFinger2(null, 0, ref error));
                Assert.True(fm.DoGetFinger_Data(frame, ref size, ref error));
                // The full frame is 11 + 385 + 3 = 399 bytes, and bytes 11 and 12 are checked
                // against fixed values.
                Assert.Equal(11 + 385 + 3, size);
                Assert.Equal(0x4A, frame[11]);
                Assert.Equal((byte)'E', frame[12]);
                // A 100-byte buffer cannot hold the 399-byte frame, so the read fails with
                // ERROR_BUFFER_MISMATCH.
                Assert.False(fm.DoGetFinger_Data(new byte[100], ref size, ref error));
                Assert.Equal(ADeviceBase.ERROR_BUFFER_MISMATCH, error);
                // Stray bytes on the line ahead of the reply.
                dev.Model.Noise = new byte[] { 0x00, 0x55 };
                // With the noise bytes sent first, the same 399-byte frame is still returned, so
                // the reply is found after the leading bytes.
                Assert.True(fm.DoGetFinger_Data(frame, ref size, ref error));
                Assert.Equal(11 + 385 + 3, size);
                Assert.Equal((byte)'E', frame[12]);
                com.Close();
            }
        }

        /// <summary>
        /// Returns a new array holding a followed by b. For example, lengths 3 and 2 give a 5-byte
        /// array with b starting at index 3.
        /// </summary>
        internal static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }
    }
}
