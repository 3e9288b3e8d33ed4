/*
 * Exercises ClassFV100 over a raw TCP channel to an FV100 StandIn whose model holds the 16-byte
 * key 00–0F. Each ClassFV100 call takes a key table that the test builds with the native Camellia
 * key schedule, and only a table made from the model's key passes the reader's checks. xUnit
 * creates the class once per test, so each test gets its own server and channel, both released in
 * Dispose.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SDKLibrary.CommunicateTools;
using SDKLibrary.Tests;
using Xunit;

namespace ZALRARIO.Tests
{
    /// <summary>
    /// ClassFV100 through the raw channel and the H1EDLL.dll stand-in, against the FV-100 model of
    /// the device stand-in.
    /// </summary>
    public class FV100Tests : IDisposable
    {
        private static readonly byte[] Key = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
        private readonly StandIn _reader = new StandIn("FV100");
        private readonly CRawTcpCommunicate _channel;
        private readonly ClassFV100 _fv = new ClassFV100();

        [DllImport("H1EDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Camellia_Ekeygen(int keyBitLength, byte[] rawKey, byte[] keyTable);

        public FV100Tests()
        {
            _reader.Model.FvKey = Key;
            _channel = new CRawTcpCommunicate(StandIn.Address, _reader.Port, StandIn.Timeout);
        }

        public void Dispose()
        {
            _channel.Close();
            _reader.Dispose();
        }

        private static byte[] Table(byte[] key)
        {
            // The native schedule fills this 272-byte table from the 128-bit key.
            byte[] table = new byte[272];
            Camellia_Ekeygen(128, key, table);
            return table;
        }

        [Fact]
        public void TouchSensorBothWays()
        {
            byte[] table = Table(Key);
            Assert.False(_fv.doGetTouchSensor(_channel, table));
            _reader.Model.Touched = true;
            Assert.True(_fv.doGetTouchSensor(_channel, table));
        }

        [Fact]
        public void WrongKeyFailsTheStatusCheck()
        {
            // A table from a key other than the model's makes both commands fail without reaching
            // the model's buzzer.
            byte[] wrong = Table(new byte[16]);
            Assert.False(_fv.doBuzzer(_channel, wrong, 1, 1));
            int level = 0;
            Assert.Empty(_fv.doEnroll(_channel, wrong, ref level));
            Assert.Equal(0, _reader.Model.Beeps);
        }

        [Fact]
        public void UnreachableReaderIsNotConnected()
        {
            // Port 1 with a 500 ms timeout gives a channel that nothing answers on.
            CRawTcpCommunicate nowhere = new CRawTcpCommunicate(StandIn.Address, 1, 500);
            Assert.False(_fv.doReset(nowhere, Table(Key)));
        }

        [Fact]
        public void WindowDrivesTheReader()
        {
            string dir = Driver.NewFolder();
            File.WriteAllBytes(Path.Combine(dir, "master.bin"), new byte[512]);
            // The hex key matches Key, and master.bin's 512 zero bytes must reach the model
            // unchanged.
            string output = Driver.Run(dir, "fv", StandIn.Address, _reader.Port.ToString(), "000102030405060708090A0B0C0D0E0F", "master.bin");
            Assert.Contains("status: Init: ok\n", output);
            Assert.Contains("status: Enrol: 544 bytes, level 3\n", output);
            Assert.Contains("status: Reset: ok\n", output);
            Assert.Contains("status: LED: ok\n", output);
            Assert.Contains("status: Touch: not touched\n", output);
            Assert.Contains("status: Buzzer: ok\n", output);
            Assert.Equal(new byte[512], _reader.Model.MasterKey);
            Assert.Equal(new byte[] { 1 }, _reader.Model.Led);
            // The LED value and beep count are what the six button clicks leave on the model.
            Assert.Equal(2, _reader.Model.Beeps);
        }
    }
}
