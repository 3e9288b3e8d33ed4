/*
 * Drives SDKLibrary's TCP channel layer against a StandIn on loopback. SYRANOR2400DLL opens
 * channels and maps handles to communicate tools. CTcpCommunicate sends frames built by CAGC1991
 * and returns either the reply or null, and replies are checked with CRC16. The other tests cover
 * open error codes, agent-code encryption, ping and the dump decoder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SDKLibrary.CommunicateTools;
using Xunit;

namespace SDKLibrary.Tests
{
    public class ChannelTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick a free port, and Stop releases it, so a later
        /// connect to that port is refused.
        /// </summary>
        private static int ClosedPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void OpenTalkAndCloseChannel()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                uint handle = 0;
                Assert.Equal(0, SYRANOR2400DLL.OpenChannel(StandIn.Address, dev.Port, ref handle));
                ICommunicate com = SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle);
                Assert.True(com.IsConnected);
                Assert.Equal("127.0.0.1:" + dev.Port, com.Position);

                byte[] request = CAGC1991.sReadEncode(1, 7, 1, null);
                byte[] reply = com.Talk(request, 0, request.Length);
                // The reply to this 0x19 read starts with 0x91 and carries its status in byte 7, 0
                // here. It ends with 0x03, just after a CRC16 of every earlier byte, stored low
                // byte first.
                Assert.Equal(0x91, reply[0]);
                Assert.Equal(7, reply[1]);
                Assert.Equal(0, reply[7]);
                Assert.Equal(7, reply[9]);
                Assert.Equal(0x03, reply[reply.Length - 1]);
                Assert.Equal(CRC16.GenCRC16(reply, reply.Length - 3), reply[reply.Length - 3] | reply[reply.Length - 2] << 8);

                // Closing drops the handle from the map and disconnects the tool that was still
                // held.
                Assert.Equal(0, SYRANOR2400DLL.CloseChannel(handle));
                Assert.Null(SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle));
                Assert.False(com.IsConnected);
            }
        }

        [Fact]
        public void OpenErrorsAndUnknownHandles()
        {
            uint handle = 0;
            // The open error codes are 12 for an empty or blank address and 13 for an unresolvable
            // name or port 0. Code 19 means nothing listens on the port. Closing handle 0 or an
            // unknown handle still returns 0.
            Assert.Equal(12, SYRANOR2400DLL.OpenChannel("", 4001, ref handle));
            Assert.Equal(12, SYRANOR2400DLL.OpenChannel("  ", 4001, ref handle));
            Assert.Equal(13, SYRANOR2400DLL.OpenChannel("no such host!", 4001, ref handle));
            Assert.Equal(13, SYRANOR2400DLL.OpenChannel(StandIn.Address, 0, ref handle));
            Assert.Equal(19, SYRANOR2400DLL.OpenChannel(StandIn.Address, ClosedPort(), ref handle));
            Assert.Null(SYRANOR2400DLL.GetCommunicateTool_ByHandle(987654));
            Assert.Equal(0, SYRANOR2400DLL.CloseChannel(0));
            Assert.Equal(0, SYRANOR2400DLL.CloseChannel(987654));
        }

        [Fact]
        public void FramesOfBothFamiliesThroughBeginAndEndTalk()
        {
            using (StandIn dev = new StandIn("FM800"))
            {
                CTcpCommunicate com = new CTcpCommunicate(StandIn.Address, dev.Port, StandIn.Timeout);
                Assert.True(com.Connect());
                byte[] write = CAGC1991.sWriteEncode24(1, 3, new byte[] { 0x4A });
                IAsyncResult ar = com.BeginTalk(write, 0, write.Length, null, null);
                byte[] reply = com.EndTalk(ar);
                // In this reply 0x03 sits at index 10 and is followed by the CRC16 over those
                // first 11 bytes. In the 0x19 reply, by contrast, the CRC comes before the final
                // 0x03.
                Assert.Equal(new byte[] { 0x42, 1, 3, 0, 0x01, 0x4A, 0, 0xFE, 1, 0x4A, 0x03 }, Slice(reply, 0, 11));
                Assert.Equal(CRC16.GenCRC16(reply, 11), reply[11] | reply[12] << 8);

                byte[] capture = CAGC1991.sWriteEncode24(1, 4, new byte[] { 0x4B });
                // Byte 5 of the reply echoes the data byte sent, and IsTalking is false once Talk
                // has returned.
                Assert.Equal(0x4B, com.Talk(capture, 0, capture.Length)[5]);
                Assert.False(com.IsTalking);

                // A frame of more than 255 bytes: 0, then the length low and high, data from 9.
                byte[] data = new byte[300];
                new Random(3).NextBytes(data);
                byte[] longFrame = CAGC1991.sWriteEncode24(1, 5, data);
                // 300 is 0x012C, so 0x2C and then 0x01 follow the 0 at index 6. The data fills
                // indices 9 to 308, and 0x03 closes the frame at 309.
                Assert.Equal(new byte[] { 0, 0x2C, 0x01 }, Slice(longFrame, 6, 3));
                Assert.Equal(data, Slice(longFrame, 9, 300));
                Assert.Equal(0x03, longFrame[309]);

                // A 0x19 frame the FM-800 does not serve is answered with a non-zero status.
                byte[] read = CAGC1991.sReadEncode(1, 4, 1, null);
                reply = com.EndTalk(com.BeginTalk(read, 0, read.Length, null, null));
                Assert.Equal(0x91, reply[0]);
                Assert.NotEqual(0, reply[7]);

                // Async talks wait for synchronous ones on the same channel, and each gets its reply.
                System.Threading.Tasks.Task sync = System.Threading.Tasks.Task.Run(() =>
                {
                    // The pool thread talks with 0x4B while this thread uses BeginTalk with 0x4A.
                    // A reply handed to the wrong caller would fail its echo check.
                    for (int i = 0; i < 20; i++) Assert.Equal(0x4B, com.Talk(capture, 0, capture.Length)[5]);
                });
                for (int i = 0; i < 20; i++) Assert.Equal(0x4A, com.EndTalk(com.BeginTalk(write, 0, write.Length, null, null))[5]);
                sync.Wait();
                com.Close();
                Assert.Null(com.Talk(read, 0, read.Length));
            }
        }

        [Fact]
        public void TalkTimesOutWithoutReplyAndOnBadCrc()
        {
            using (StandIn dev = new StandIn("HTA"))
            {
                // The 300 ms timeout keeps the silent case short, and Talk returns null when no
                // reply arrives.
                CTcpCommunicate com = new CTcpCommunicate(StandIn.Address, dev.Port, 300);
                Assert.True(com.Connect());
                byte[] request = CAGC1991.sReadEncode(1, 1, 1, null);
                request[9] ^= 0xFF;     // the CRC no longer fits: the device stays silent
                Assert.Null(com.Talk(request, 0, request.Length));
                com.Close();
            }
        }

        [Fact]
        public void AgentCodeEncryptedThenDecrypted()
        {
            byte[] code = { 0x12, 0x34, 0x56 };
            byte[] frame = CAGC1991.sReadEncode(1, 9, 1, code);
            byte[] sent = Slice(frame, 3, 3);
            // The agent code is sent changed in bytes 3 to 5, not merely reversed. Decryption uses
            // frame byte 1 and both CRC bytes to return the code as given.
            Assert.NotEqual(new byte[] { 0x56, 0x34, 0x12 }, sent);
            Assert.Equal(code, CAGC1991.DecryptionAgentCode(sent, frame[1], frame[frame.Length - 3], frame[frame.Length - 2]));
            // A zero code encrypts to zeros, and a null code comes out as three zero bytes.
            Assert.Equal(new byte[3], CAGC1991.EncryptionAgentCode(new byte[3], 1, 2, 3));
            Assert.Equal(new byte[3], CAGC1991.EncryptionAgentCode(null, 1, 2, 3));
        }

        [Fact]
        public void LoopbackIsAlive()
        {
            int timeout = 1000;
            Assert.True(CPingUtil.IsIP_Alive("127.0.0.1", ref timeout));
            timeout = 1000;
            Assert.False(CPingUtil.IsIP_Alive("not an address", ref timeout));
            // A failed lookup leaves the timeout passed by ref unchanged.
            Assert.Equal(1000, timeout);
        }

        [Fact]
        public void DumpFileDecodedToCardNumbers()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes("12345678:AB0" + "87654321:CD0" + "NOCOLON12345" + "99"));
            // With 12-byte records, the digits before each colon are returned. The record without
            // a colon and the two leftover bytes add nothing.
            Assert.Equal(new[] { "12345678", "87654321" }, new DumpDecode2KSerial(12).DoDecode(file));
            Assert.Throws<DivideByZeroException>(() => new DumpDecode2KSerial().DoDecode(file));
        }

        internal static byte[] Slice(byte[] b, int offset, int length)
        {
            byte[] r = new byte[length];
            Array.Copy(b, offset, r, 0, length);
            return r;
        }
    }
}
