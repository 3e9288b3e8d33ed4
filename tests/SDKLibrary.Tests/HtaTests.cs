/*
 * Tests the HTA static API in CHTA_DLL against a StandIn HTA device. It covers clock and version
 * text, flash and EEPROM transfers, system and Mifare reader parameters, card storage and dumps,
 * event polling, PxF cards with fingerprints, and model-name filters. Card builds the fixed
 * CARD_LENGTH record that the card calls take and return, and DeviceClassTests uses it too. Calls
 * given address and port connect for each call. Polling and Init use a handle from OpenChannel
 * that no longer works after CloseChannel. dev.Model lets tests set the version, add events, and
 * read stored tables and master fingerprints directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class HtaTests
    {
        private const string A = StandIn.Address;
        private const int T = StandIn.Timeout;

        /// <summary>
        /// Builds one card record: the ASCII id from byte 0, zero bytes up to 16, byte 16 set to 1
        /// and byte 17 set to 1 for legal or 0 otherwise. Ids of up to 16 characters stay clear of
        /// bytes 16 and 17.
        /// </summary>
        internal static byte[] Card(string id, bool legal)
        {
            byte[] card = new byte[CDeviceHTA.CARD_LENGTH];
            Encoding.ASCII.GetBytes(id).CopyTo(card, 0);
            card[16] = 1;
            card[17] = (byte)(legal ? 1 : 0);
            return card;
        }

        [Fact]
        public void ClockAndVersion()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                DateTime set = new DateTime(2025, 1, 31, 12, 0, 0);
                Assert.Equal(0, CHTA_DLL.SetDateTime(A, dev.Port, 1, set, T));
                DateTime read = DateTime.MinValue;
                Assert.Equal(0, CHTA_DLL.GetDateTime(A, dev.Port, 1, ref read, T));
                // The read-back may be 0 to 3 seconds after the set value.
                Assert.InRange((read - set).TotalSeconds, 0, 3);

                // The device text comes back with ' , ' inserted after the version number, as the
                // assertion below shows.
                dev.Model.Version = "2.10 2025/06/30";
                string version = null;
                Assert.Equal(0, CHTA_DLL.GetVersion(A, dev.Port, 1, ref version, T));
                Assert.Equal("2.10 , 2025/06/30", version);
            }
        }

        [Fact]
        public void FlashAndEepromWrittenThenRead()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                // Random(5) produces the same 1300 bytes each run, and the round trip must match
                // byte for byte.
                byte[] image = new byte[1300];
                new Random(5).NextBytes(image);
                Assert.Equal(0, CHTA_DLL.SetFlashMemory(A, dev.Port, 1, 0x1000, image, image.Length, T));
                byte[] back = new byte[1300];
                int length = back.Length;
                Assert.Equal(0, CHTA_DLL.GetFlashMemory(A, dev.Port, 1, 0x1000, back, ref length, T));
                Assert.Equal(1300, length);
                Assert.Equal(image, back);
                // Only the given size is written: the rest of the buffer leaves the flash as it was.
                Assert.Equal(0, CHTA_DLL.SetFlashMemory(A, dev.Port, 1, 0x1000, new byte[1024], 600, T));
                Assert.Equal(0, CHTA_DLL.GetFlashMemory(A, dev.Port, 1, 0x1000, back, ref length, T));
                // After 600 zero bytes are written, back holds zeros in 0..599 and the original
                // image from 600 to 1299.
                Assert.Equal(new byte[600], ChannelTests.Slice(back, 0, 600));
                Assert.Equal(ChannelTests.Slice(image, 600, 700), ChannelTests.Slice(back, 600, 700));

                byte[] small = new byte[1000];
                length = 1300;
                // A 1000-byte buffer for a 1300-byte request gives -5004 and sets length to 1000,
                // the buffer size.
                Assert.Equal(-5004, CHTA_DLL.GetFlashMemory(A, dev.Port, 1, 0x1000, small, ref length, T));
                Assert.Equal(1000, length);
                // A length of 0 gives -4004 on write and -4005 on read.
                Assert.Equal(-4004, CHTA_DLL.SetFlashMemory(A, dev.Port, 1, 0, new byte[0], 0, T));
                length = 0;
                Assert.Equal(-4005, CHTA_DLL.GetFlashMemory(A, dev.Port, 1, 0, back, ref length, T));

                byte[] eeprom = { 1, 2, 3, 4, 5 };
                Assert.Equal(0, CHTA_DLL.SetEEPROM_Memory(A, dev.Port, 1, 0x20, eeprom, eeprom.Length, T));
                length = 5;
                byte[] eback = new byte[16];
                Assert.Equal(0, CHTA_DLL.GetEEPROM_Memory(A, dev.Port, 1, 0x20, eback, ref length, T));
                Assert.Equal(eeprom, ChannelTests.Slice(eback, 0, length));
                length = 5;
                // EEPROM address 0x1000 fails, while 0x20 round-trips the five bytes.
                Assert.NotEqual(0, CHTA_DLL.GetEEPROM_Memory(A, dev.Port, 1, 0x1000, eback, ref length, T));
            }
        }

        [Fact]
        public void SystemParametersAndMifareReader()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                byte[] param = { 9, 8, 7, 6 };
                Assert.Equal(0, CHTA_DLL.SetSystemParameter(A, dev.Port, 1, param, param.Length, T));
                byte[] back = new byte[64];
                int size = 0;
                Assert.Equal(0, CHTA_DLL.GetSystemParameter(A, dev.Port, 1, back, ref size, T));
                Assert.Equal(param, ChannelTests.Slice(back, 0, size));

                byte[] mifare = { 1, 2, 3 };
                Assert.Equal(0, CHTA_DLL.SetMifareReader(A, dev.Port, 1, mifare, mifare.Length, T));
                // Table 54 of the model holds the Mifare reader bytes exactly as sent.
                Assert.Equal(mifare, dev.Model.Table(54));
            }
        }

        [Fact]
        public void CardsAddedQueriedDumpedAndDeleted()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                List<byte> cards = new List<byte>();
                // The cards are 800000 to 800011. Because i % 3 != 0, cards 0, 3, 6 and 9 are
                // illegal, which leaves the 8 legal cards counted later and the missing 800003.
                for (int i = 0; i < 12; i++) cards.AddRange(Card("8000" + i.ToString("D2"), i % 3 != 0));
                Assert.Equal(0, CHTA_DLL.MultiAddCard(A, dev.Port, 1, cards.ToArray(), cards.Count, T));

                byte[] record = new byte[64];
                int size = 0;
                // Since 5 % 3 != 0, the query returns exactly the legal record that Card builds
                // for 800005.
                Assert.Equal(0, CHTA_DLL.SingleQueryCard(A, dev.Port, 1, "800005", record, ref size, T));
                Assert.Equal(Card("800005", true), ChannelTests.Slice(record, 0, size));

                byte[] dump = new byte[4096];
                int dumpSize = 0, items = 0;
                // DumpLegalCard returns all 12 records, illegal ones included, so dumpSize is 12 *
                // CARD_LENGTH.
                Assert.Equal(0, CHTA_DLL.DumpLegalCard(A, dev.Port, 1, dump, ref dumpSize, ref items, T));
                Assert.Equal(12, items);
                Assert.Equal(12 * CDeviceHTA.CARD_LENGTH, dumpSize);
                List<string> all = new List<string>(), legal = new List<string>();
                // Without the flag, DumpCardOnly lists all 12 ids; with true, it keeps the 8 legal
                // ones.
                Assert.Equal(0, CHTA_DLL.DumpCardOnly(A, dev.Port, 1, all));
                Assert.Equal(0, CHTA_DLL.DumpCardOnly(A, dev.Port, 1, true, legal));
                Assert.Equal(12, all.Count);
                Assert.Equal(8, legal.Count);
                Assert.DoesNotContain("800003", legal);

                Assert.Equal(0, CHTA_DLL.SingleDeleteCard(A, dev.Port, 1, "800005", T));
                Assert.NotEqual(0, CHTA_DLL.SingleQueryCard(A, dev.Port, 1, "800005", record, ref size, T));
                Assert.Equal(0, CHTA_DLL.AllDeleteCard(A, dev.Port, 1, 0, T));
                // items starts at -1 so the check proves the dump sets it to 0 after
                // AllDeleteCard.
                items = -1;
                Assert.Equal(0, CHTA_DLL.DumpLegalCard(A, dev.Port, 1, dump, ref dumpSize, ref items, T));
                Assert.Equal(0, items);

                // Empty or null card ids give -9004, and the handle overload with 123456 gives
                // -1004.
                Assert.Equal(-9004, CHTA_DLL.SingleDeleteCard(A, dev.Port, 1, "", T));
                Assert.Equal(-9004, CHTA_DLL.SingleQueryCard(A, dev.Port, 1, null, record, ref size, T));
                Assert.Equal(-1004, CHTA_DLL.SingleDeleteCard(1, "1", 123456, T));
            }
        }

        [Fact]
        public void PollingGivesCardEvents()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                dev.Model.AddEvent("1234567890123456", true);
                Assert.Equal(0, CHTA_DLL.MultiAddCard(A, dev.Port, 1, Card("777", true), CDeviceHTA.CARD_LENGTH, T));
                uint handle = 0;
                Assert.Equal(0, CHTA_DLL.OpenChannel(A, dev.Port, ref handle));
                byte[] rows = new byte[72 * 3];
                int count = 0;
                // Two rows come back: the event added to the model and card 777. Offset 52 holds
                // the first argument, 4, as text, offset 62 holds a four-digit counter, and offset
                // 12 holds today's date as yyyy/MM/dd.
                Assert.Equal(0, CHTA_DLL.PollingEx(4, 0, rows, ref count, handle, T));
                Assert.Equal(2, count);
                Assert.Equal("1234567890123456", Encoding.ASCII.GetString(rows, 32, 16));
                Assert.Equal("777", Encoding.ASCII.GetString(rows, 72 + 32, 3));
                Assert.Equal("4", Encoding.ASCII.GetString(rows, 52, 1));
                Assert.Equal("0001", Encoding.ASCII.GetString(rows, 62, 4));
                Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), Encoding.ASCII.GetString(rows, 12, 10));

                byte[] raw = new byte[256];
                Assert.Equal(0, CHTA_DLL.Polling(1, 1, raw, ref count, handle, T));
                Assert.Equal(1, count);
                // Polling accepts a null buffer and still sets count, here to 2.
                Assert.Equal(0, CHTA_DLL.Polling(1, 0, null, ref count, handle, T));
                Assert.Equal(2, count);
                Assert.Equal(0, CHTA_DLL.Init(1, 0, handle, T));
                Assert.Equal(0, CHTA_DLL.PollingEx(1, 0, rows, ref count, handle, T));
                Assert.Equal(0, count);
                CHTA_DLL.CloseChannel(handle);
                // Once CloseChannel has run, the handle gives -1004.
                Assert.Equal(-1004, CHTA_DLL.PollingEx(1, 0, rows, ref count, handle, T));
            }
        }

        [Fact]
        public void PxFCardsAndMasterFingerprints()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                // The two 384-byte templates come from seeded Randoms. A PxF record is a card
                // record followed by fp1 and then fp2.
                byte[] fp1 = new byte[384], fp2 = new byte[384];
                new Random(1).NextBytes(fp1);
                new Random(2).NextBytes(fp2);
                byte[] pxf = DeviceClassTests.Concat(Card("5001", true), DeviceClassTests.Concat(fp1, fp2));
                Assert.Equal(0, CHTA_DLL.PxF_AddCard(A, dev.Port, 1, pxf, pxf.Length, 0, T));
                byte[] back = new byte[1024];
                int size = 0;
                Assert.Equal(0, CHTA_DLL.PxF_QueryCard(A, dev.Port, 1, "5001", back, ref size, T));
                // The query returns the full PxF record unchanged.
                Assert.Equal(pxf, ChannelTests.Slice(back, 0, size));
                Assert.Equal(-9004, CHTA_DLL.PxF_QueryCard(A, dev.Port, 1, "", back, ref size, T));

                // ModifiedMC_FP stores fp1 then fp2 as MasterFingerprints, and DeleteMC_FP sets it
                // back to null.
                Assert.Equal(0, CHTA_DLL.ModifiedMC_FP(A, dev.Port, 1, fp1, fp2, T));
                Assert.Equal(DeviceClassTests.Concat(fp1, fp2), dev.Model.MasterFingerprints);
                Assert.Equal(0, CHTA_DLL.DeleteMC_FP(A, dev.Port, 1, T));
                Assert.Null(dev.Model.MasterFingerprints);
            }
        }

        [Fact]
        public void AllowedDevicesAndTheirSql()
        {
            // An HTA model inside a longer name passes, as X-HTA-852-B shows, while another family
            // is rejected.
            Assert.True(CHTA_DLL.IsAllowDevice("X-HTA-852-B"));
            Assert.False(CHTA_DLL.IsAllowDevice("HDE-200"));
            // The result is OR-joined LIKE prefix clauses on the given column, wrapped in
            // parentheses. Only the first and last clauses are checked.
            string sql = CHTA_DLL.GetDeviceSQL("Model");
            Assert.StartsWith(" (  Model like 'HTA-850%'  OR ", sql);
            Assert.EndsWith(" Model like 'HTA-860PE%'  ) ", sql);
        }
    }
}
