using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommLibrary.Tests;
using Xunit;

namespace SDKLibrary.Tests
{
    /// <summary>
    /// LinkDevice960 over the HDACS.dll stand-in (stubs/native), which keeps the device memory.
    /// </summary>
    public class LinkDevice960Tests
    {
        /// <summary>
        /// P is the port as a string; the THDACS call below uses the same port as the integer 4001.
        /// </summary>
        private const string A = "127.0.0.1", P = "4001";

        [Fact]
        public void ClockSetAndReadBack()
        {
            string now = null;
            // The time goes in as a yyyyMMddHHmmss string and comes back in now. It is parsed with
            // Convert.ToDateTime and may be 0 to 3 seconds past the set value.
            Assert.Equal(0, new LinkDevice960().DoSetDateTime(true, A, P, "20240305101112", "1", ref now));
            DateTime read = Convert.ToDateTime(now);
            Assert.InRange((read - new DateTime(2024, 3, 5, 10, 11, 12)).TotalSeconds, 0, 3);
        }

        [Fact]
        public void VersionAndPingWithCardType()
        {
            LinkDevice960 link = new LinkDevice960();
            byte[] version = new byte[16];
            Assert.Equal(0, link.DoGetVerion(true, A, P, "2", ref version));
            // Only the first four of the 16 version bytes are compared.
            Assert.Equal(new byte[] { 0x09, 0x60, 1, 0x05 }, ChannelTests.Slice(version, 0, 4));
            int cardType = 0;
            Assert.True(link.PingDevice(true, A, P, "2", ref cardType));
            Assert.Equal(2, cardType);
        }

        [Fact]
        public void SystemParametersAndParametersSetThenGot()
        {
            LinkDevice960 link = new LinkDevice960();
            byte[] sys = new byte[64];
            // Only bytes 1, 16, 17 and 19 are set. Read back, byte 1 is 0x10 rather than the 0x15
            // written, and byte 0 is 3, the same as the id string.
            sys[1] = 0x15; sys[16] = 7; sys[17] = 8; sys[19] = 3;
            Assert.Equal(0, link.DoSetSystemParam(true, A, P, "3", sys));
            byte[] back = new byte[20];
            Assert.Equal(0, link.DoGetSystemParam(true, A, P, "3", ref back));
            Assert.Equal(0x10, back[1]);
            Assert.Equal(new byte[] { 7, 8 }, ChannelTests.Slice(back, 16, 2));
            Assert.Equal(3, back[19]);
            Assert.Equal(3, back[0]);

            byte[] para = { 1, 2, 3, 4, 5, 6 };
            Assert.Equal(0, link.DoSetParam(true, A, P, "3", para));
            byte[] pback = new byte[64];
            // DoGetParam fills a 64-byte buffer, and only its first 6 bytes are compared with what
            // was set.
            Assert.Equal(0, link.DoGetParam(true, A, P, "3", ref pback));
            Assert.Equal(para, ChannelTests.Slice(pback, 0, 6));
        }

        [Fact]
        public void FlashAreasSetThenGot()
        {
            LinkDevice960 link = new LinkDevice960();
            // Each area has its own size: 0xA0 ring time, 0xE0 shift time, 0x0C pin alarm, 0x20
            // anti-rest and 0x08 open time. back is 0xE0 long, so only its leading part is
            // compared, except for shift time, which fills it completely.
            byte[] area = Filled(0xA0, 1), back = new byte[0xE0];
            Assert.Equal(0, link.DoSetRingTime(true, A, P, "4", area));
            Assert.Equal(0, link.DoGetRingTime(true, A, P, "4", ref back));
            Assert.Equal(area, ChannelTests.Slice(back, 0, 0xA0));
            area = Filled(0xE0, 5);
            Assert.Equal(0, link.DoSetShiftTime(true, A, P, "4", area));
            Assert.Equal(0, link.DoGetShiftTime(true, A, P, "4", ref back));
            Assert.Equal(area, back);
            area = Filled(0x0C, 2);
            Assert.Equal(0, link.DoSetPinAlarm(true, A, P, "4", area));
            Assert.Equal(0, link.DoGetPinAlarm(true, A, P, "4", ref back));
            Assert.Equal(area, ChannelTests.Slice(back, 0, 0x0C));
            area = Filled(0x20, 3);
            Assert.Equal(0, link.DoSetAntiRest(true, A, P, "4", area));
            Assert.Equal(0, link.DoGetAntiRest(true, A, P, "4", ref back));
            Assert.Equal(area, ChannelTests.Slice(back, 0, 0x20));
            area = Filled(0x08, 4);
            Assert.Equal(0, link.DoSetOpenTime(true, A, P, "4", area));
            Assert.Equal(0, link.DoGetOpenTime(true, A, P, "4", ref back));
            Assert.Equal(area, ChannelTests.Slice(back, 0, 0x08));
        }

        [Fact]
        public void MifareSetThenGot()
        {
            LinkDevice960 link = new LinkDevice960();
            // DoGetMafire returns the five numbers in the order they were set, and the six key
            // bytes are not read back.
            Assert.Equal(0, link.DoSetMafire(true, A, P, "5", 1, 4, 2, 8, 1, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }));
            int keyType = 0, block = 0, start = 0, digits = 0, compact = 0;
            Assert.Equal(0, link.DoGetMafire(true, A, P, "5", ref keyType, ref block, ref start, ref digits, ref compact));
            Assert.Equal(new[] { 1, 4, 2, 8, 1 }, new[] { keyType, block, start, digits, compact });
        }

        [Fact]
        public void FingerprintQueryGivesTheSql()
        {
            // The 386-byte templates of 0x11 and 0x22 become 772-character hex strings of '1' and
            // '2' in the SQL.
            byte[] fp1 = new byte[386], fp2 = new byte[386];
            for (int i = 0; i < 386; i++) { fp1[i] = 0x11; fp2[i] = 0x22; }
            uint h = 0;
            Assert.Equal(0, THDACS.hacOpenChannelEX(A, 4001, 1, ref h, 5000));
            // The card number contains a quote, so the SQL doubles it: O'1234 appears as
            // 'O''1234'.
            Assert.Equal(0, THDACS.hacAddCardFingerPrint(6, "O'1234", 6, "", 0, 1, 1, fp1, fp2, h, 5000));
            THDACS.CloseChannel(h);

            List<string> sql = new List<string>();
            // For the one card, DoGetFingerPrinter adds an insert and an update statement to sql.
            Assert.Equal(0, new LinkDevice960().DoGetFingerPrinter(true, A, P, "6", "O'1234", sql, 5000));
            Assert.Equal(2, sql.Count);
            string hex1 = new string('1', 772), hex2 = new string('2', 772);
            Assert.Equal(" insert into EFZ_FP  (FP11,FP21,cardnum) values('" + hex1 + "','" + hex2 + "','O''1234') ", sql[0]);
            Assert.Equal(" update EFZ_FP  set  FP11='" + hex1 + "',FP21='" + hex2 + "'  where 1=1  and cardnum='O''1234' ", sql[1]);

            // Card 9999 was given no fingerprints in this test. The call returns 3 and raises a
            // dialog, and sql still holds only the two earlier statements.
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            Assert.Equal(3, new LinkDevice960().DoGetFingerPrinter(true, A, P, "6", "9999", sql, 5000));
            Assert.True(closer.Wait());
            Assert.Equal(2, sql.Count);
        }

        [Fact]
        public void MasterFingerprintSetThenDeleted()
        {
            LinkDevice960 link = new LinkDevice960();
            // Deleting the master fingerprint succeeds once; the second delete returns 3 and shows
            // a dialog.
            Assert.Equal(0, link.DoSetMasterFingerPrinter(true, A, P, "7", Filled(386, 1), Filled(386, 2), 5000));
            Assert.Equal(0, link.DoDeleteMasterFingerPrinter(true, A, P, "7", 5000));
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            Assert.Equal(3, link.DoDeleteMasterFingerPrinter(true, A, P, "7", 5000));
            Assert.True(closer.Wait());
        }

        [Fact]
        public void FailedOpenIsReported()
        {
            // With an empty address, DoGetVerion returns 1 and shows a dialog captioned Access
            // Control. PingDevice returns false and leaves cardType at -1.
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            byte[] version = new byte[16];
            Assert.Equal(1, new LinkDevice960().DoGetVerion(false, "", P, "1", ref version));
            Assert.True(closer.Wait());
            Assert.Equal("Access Control", closer.Caption);
            int cardType = -1;
            Assert.False(new LinkDevice960().PingDevice(false, "", P, "1", ref cardType));
            Assert.Equal(-1, cardType);
        }

        /// <summary>
        /// Fills length bytes counting up from value and wraps past 255; for example, Filled(3,
        /// 0xFE) gives 0xFE, 0xFF, 0x00.
        /// </summary>
        private static byte[] Filled(int length, byte value)
        {
            byte[] b = new byte[length];
            for (int i = 0; i < length; i++) b[i] = (byte)(value + i);
            return b;
        }
    }
}
