// Stand-in for the access-control hardware: reading request frames and writing reply frames of
// both families.
using System;

namespace DeviceStandIn
{
    /// <summary>
    /// One request taken off the wire.
    /// </summary>
    public class Request
    {
        public int Family;          // 1: 0x19 requests; 2: 0x24 requests
        public byte Packet;
        public byte Node;
        public byte[] Agent = new byte[3];
        public byte Command;
        public byte[] Data;         // [table, payload...]
        public int Length;          // bytes the frame took
    }

    public static class Frames
    {
        public const byte STX1 = 0x19, STX2 = 0x24, REPLY1 = 0x91, REPLY2 = 0x42, ETX = 0x03;

        public static int Crc(byte[] data, int offset, int length)
        {
            int crc = 0xFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        public static byte[] Hex(string text)
        {
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Reads one request from buf[0..count). Returns null while the frame is incomplete; a
        /// frame whose CRC fails comes back with Data null, to be skipped.
        /// </summary>
        public static Request Parse(byte[] buf, int count, byte[] deviceAgent)
        {
            if (count < 1) return null;
            Request req = new Request();
            if (buf[0] == STX1)
            {
                if (count < 11) return null;
                int len = buf[8], dataAt = 9;
                if (len == 0) { len = buf[9] | (buf[10] << 8); dataAt = 11; }
                int total = dataAt + len + 3;
                if (count < total) return null;
                req.Family = 1;
                req.Length = total;
                int crcAt = dataAt + len;
                // The CRC was taken over the plain agent code, before it was scrambled: the device
                // puts its own code back in to check it.
                byte[] copy = new byte[crcAt];
                Array.Copy(buf, copy, crcAt);
                copy[3] = deviceAgent[2]; copy[4] = deviceAgent[1]; copy[5] = deviceAgent[0];
                if (Crc(copy, 0, crcAt) != (buf[crcAt] | (buf[crcAt + 1] << 8)) || buf[total - 1] != ETX) return req;
                Array.Copy(buf, 3, req.Agent, 0, 3);
                req.Command = buf[6];
                req.Data = new byte[len];
                Array.Copy(buf, dataAt, req.Data, 0, len);
            }
            else if (buf[0] == STX2)
            {
                if (count < 7) return null;
                int len = buf[6];
                int total = 7 + len + 3;
                if (count < total) return null;
                req.Family = 2;
                req.Length = total;
                if (buf[7 + len] != ETX || Crc(buf, 0, 8 + len) != (buf[8 + len] | (buf[9 + len] << 8))) return req;
                req.Command = buf[4];
                req.Data = new byte[len];
                Array.Copy(buf, 7, req.Data, 0, len);
            }
            else
            {
                req.Length = 1;     // not a frame start: skip the byte
                return req;
            }
            req.Packet = buf[1];
            req.Node = buf[2];
            return req;
        }

        /// <summary>
        /// The reply frame to a request, carrying status and data (at least one byte).
        /// </summary>
        public static byte[] Reply(Request req, byte status, byte[] data)
        {
            int len = data.Length;
            bool longLen = len > 0xFF;
            int lenCheck = ((longLen ? (len & 0xFF) ^ (len >> 8) : len) ^ 0xFF) & 0xFF;
            if (req.Family == 1)
            {
                int dataAt = longLen ? 12 : 10;
                byte[] frame = new byte[dataAt + len + 3];
                frame[0] = REPLY1; frame[1] = req.Packet; frame[2] = req.Node;
                Array.Copy(req.Agent, 0, frame, 3, 3);
                frame[6] = req.Command; frame[7] = status; frame[8] = (byte)lenCheck;
                if (longLen) { frame[10] = (byte)len; frame[11] = (byte)(len >> 8); }
                else frame[9] = (byte)len;
                Array.Copy(data, 0, frame, dataAt, len);
                int crc = Crc(frame, 0, dataAt + len);
                frame[dataAt + len] = (byte)crc; frame[dataAt + len + 1] = (byte)(crc >> 8);
                frame[dataAt + len + 2] = ETX;
                return frame;
            }
            else
            {
                int dataAt = longLen ? 11 : 9;
                byte[] frame = new byte[dataAt + len + 3];
                frame[0] = REPLY2; frame[1] = req.Node; frame[2] = req.Packet; frame[3] = 0;
                frame[4] = req.Command; frame[5] = req.Data.Length > 0 ? req.Data[0] : (byte)0;
                frame[6] = status; frame[7] = (byte)lenCheck;
                if (longLen) { frame[9] = (byte)len; frame[10] = (byte)(len >> 8); }
                else frame[8] = (byte)len;
                Array.Copy(data, 0, frame, dataAt, len);
                frame[dataAt + len] = ETX;
                int crc = Crc(frame, 0, dataAt + len + 1);
                frame[dataAt + len + 1] = (byte)crc; frame[dataAt + len + 2] = (byte)(crc >> 8);
                return frame;
            }
        }
    }
}
