// Stand-in for the access-control hardware: the FV-100 finger-vein reader. It speaks raw
// 16-byte Camellia-128 blocks under its key (the key upload and the reset reply are plain),
// enciphered through OpenSSL's libcrypto.
using System;
using System.Runtime.InteropServices;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        public const int FV_BODY_SIZE = 544;
        /// <summary>The reader's 16-byte Camellia key.</summary>
        public byte[] FvKey = new byte[16];
        /// <summary>The 512-byte master key as last uploaded.</summary>
        public byte[] MasterKey;
        /// <summary>Whether a finger lies on the touch sensor.</summary>
        public bool Touched;
        /// <summary>The LED data of the last LED command.</summary>
        public byte[] Led;
        /// <summary>How many beeps the buzzer has given.</summary>
        public int Beeps;
        /// <summary>The quality level an enrolment reports.</summary>
        public byte Level = 3;

        public bool IsRaw { get { return Name == "FV100"; } }

        /// <summary>How many bytes the request starting in buf needs: the plain key upload, or a block.</summary>
        public int RawLength(byte[] buf, int count)
        {
            return count >= 3 && buf[0] == 0x1F && buf[1] == 0x02 && buf[2] == 0x00 ? 515 : 16;
        }

        /// <summary>The reply to one raw request.</summary>
        public byte[] AnswerRaw(byte[] request)
        {
            lock (this)
            {
                if (request.Length == 515)
                {
                    MasterKey = Slice(request, 3, 512);
                    return Camellia.Encrypt(FvKey, new byte[16]);
                }
                byte[] block = Camellia.Decrypt(FvKey, request);
                byte[] reply = new byte[16];
                switch (block[0])
                {
                    case 0x15: return Enrolment();
                    case 0x17: return new byte[3];                      // reset: plain zeros
                    case 0x11:                                          // LED: count, data
                        if (block[2] > 13) reply[0] = 1;
                        else Led = Slice(block, 3, block[2]);
                        break;
                    case 0x28: reply[3] = (byte)(Touched ? 1 : 0); break;
                    case 0x10: Beeps += block[5]; break;                // buzzer: pattern, count
                    default: reply[0] = 1; reply[1] = 0xFF; break;     // unknown command
                }
                return Camellia.Encrypt(FvKey, reply);
            }
        }

        /// <summary>
        /// 34 blocks of body (status, template, then the XOR of the words before it) and a trailer
        /// block whose first byte is the level.
        /// </summary>
        private byte[] Enrolment()
        {
            byte[] body = new byte[FV_BODY_SIZE];
            _finger.NextBytes(body);
            body[0] = 0;
            body[3] = 0;
            for (int i = 0; i < 4; i++)
            {
                byte check = 0;
                for (int w = 0; w < FV_BODY_SIZE - 4; w += 4) check ^= body[w + i];
                body[FV_BODY_SIZE - 4 + i] = check;
            }
            byte[] reply = new byte[FV_BODY_SIZE + 16];
            for (int b = 0; b < FV_BODY_SIZE; b += 16)
                Array.Copy(Camellia.Encrypt(FvKey, Slice(body, b, 16)), 0, reply, b, 16);
            byte[] trailer = new byte[16];
            trailer[0] = Level;
            Array.Copy(Camellia.Encrypt(FvKey, trailer), 0, reply, FV_BODY_SIZE, 16);
            return reply;
        }

        /// <summary>Camellia-128 single blocks through libcrypto.</summary>
        private static class Camellia
        {
            [DllImport("crypto")] private static extern int Camellia_set_key(byte[] userKey, int bits, byte[] key);
            [DllImport("crypto")] private static extern void Camellia_encrypt(byte[] input, byte[] output, byte[] key);
            [DllImport("crypto")] private static extern void Camellia_decrypt(byte[] input, byte[] output, byte[] key);

            private static byte[] Schedule(byte[] key)
            {
                byte[] schedule = new byte[512];       // room for CAMELLIA_KEY
                Camellia_set_key(key, 128, schedule);
                return schedule;
            }

            public static byte[] Encrypt(byte[] key, byte[] block)
            {
                byte[] output = new byte[16];
                Camellia_encrypt(block, output, Schedule(key));
                return output;
            }

            public static byte[] Decrypt(byte[] key, byte[] block)
            {
                byte[] output = new byte[16];
                Camellia_decrypt(block, output, Schedule(key));
                return output;
            }
        }
    }
}
