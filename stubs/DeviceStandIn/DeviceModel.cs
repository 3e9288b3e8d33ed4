// Stand-in for the access-control hardware: the device state and the answers common to every
// model (clock, polling, unknown frames). Each model's tables are in the files beside this one.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        public const byte STATUS_DONE = 0x00, STATUS_UNSUPPORTED = 0x01, STATUS_BAD_DATA = 0x02;

        public readonly string Name;
        public string Version = "1.05 2024/03/15";     // "major.minor yyyy/MM/dd"
        public int[] Nodes = { 1 };
        public byte[] AgentCode = new byte[3];
        /// <summary>Bytes sent ahead of every framed reply, as noise on the line.</summary>
        public byte[] Noise = new byte[0];

        private TimeSpan _clockOffset = TimeSpan.Zero;
        private readonly Dictionary<int, byte[]> _tables = new Dictionary<int, byte[]>();
        private readonly List<byte[]> _events = new List<byte[]>();

        /// <summary>Thrown by a table handler for data it cannot take.</summary>
        private class BadDataException : Exception { }

        public DeviceModel(string name)
        {
            Name = name.ToUpperInvariant();
        }

        /// <summary>
        /// The reply frame to one request, or null for none.
        /// </summary>
        public byte[] Answer(Request req)
        {
            byte table = req.Data.Length > 0 ? req.Data[0] : (byte)0;
            byte[] payload = new byte[Math.Max(0, req.Data.Length - 1)];
            Array.Copy(req.Data, 1, payload, 0, payload.Length);
            byte status = STATUS_DONE;
            byte[] data;
            lock (this)
            {
                try
                {
                    data = req.Family == 1 && req.Command == 0x10 ? Poll(table)
                         : Serve(req.Family, req.Command, table, payload);
                    if (data == null) status = STATUS_UNSUPPORTED;
                }
                catch (BadDataException) { data = null; status = STATUS_BAD_DATA; }
            }
            if (data == null || data.Length == 0) data = new[] { table };
            return Concat(Noise, Frames.Reply(req, status, data));
        }

        private byte[] Serve(int family, byte command, byte table, byte[] payload)
        {
            switch (Name)
            {
                case "ECU680": return ServeEcu680(command, table, payload);
                case "HTA": return ServeHta(command, table, payload);
                case "RAC340": return ServeRac340(command, table, payload);
                case "AGC": case "HDE200": return ServeAgc(command, table, payload);
                case "FM800": return family == 2 ? ServeFm800(command, table, payload) : null;
                default: return null;
            }
        }

        #region clock
        /// <summary>Table 1: 7 BCD bytes yy MM dd weekday(1..7, Sunday 7) hh mm ss.</summary>
        private byte[] Clock(byte command, byte[] payload)
        {
            if (command == 0x00)
            {
                DateTime now = DateTime.Now + _clockOffset;
                int week = (int)now.DayOfWeek;
                return new[] { Bcd(now.Year % 100), Bcd(now.Month), Bcd(now.Day), (byte)(week == 0 ? 7 : week),
                               Bcd(now.Hour), Bcd(now.Minute), Bcd(now.Second) };
            }
            if (payload.Length < 7) throw new BadDataException();
            try
            {
                DateTime set = new DateTime(2000 + Dec(payload[0]), Dec(payload[1]), Dec(payload[2]),
                                            Dec(payload[4]), Dec(payload[5]), Dec(payload[6]));
                _clockOffset = set - DateTime.Now;
            }
            catch (ArgumentOutOfRangeException) { throw new BadDataException(); }
            return Ack(1);
        }
        #endregion

        #region events and polling
        /// <summary>
        /// Adds one event record (a card added, deleted, or named at start) in the model's layout.
        /// </summary>
        public void AddEvent(string card, bool added)
        {
            lock (this)
            {
                byte[] record = EventRecord(card, added ? 1 : 2, DateTime.Now + _clockOffset);
                if (record != null) _events.Add(record);
            }
        }

        /// <summary>Answers a poll: the count, then the records after lastIndex.</summary>
        private byte[] Poll(int lastIndex)
        {
            int max = Name == "ECU680" ? 15 : Name == "RAC340" ? 10 : 46;
            List<byte> data = new List<byte> { 0 };
            for (int i = lastIndex; i < _events.Count && data[0] < max; i++)
            {
                data.AddRange(_events[i]);
                data[0]++;
            }
            return data.ToArray();
        }

        private byte[] EventRecord(string card, int kind, DateTime time)
        {
            switch (Name)
            {
                case "ECU680":  // 2 door, 4 time, 10 card
                    return Concat(new byte[] { (byte)kind, 0 }, Time4(time), Fixed(card, 10));
                case "HTA":     // 4 time, 2 detail (low first), 16 name
                    return Concat(Time4(time), new byte[] { (byte)kind, 0 }, Fixed(card, 16));
                case "AGC":
                case "HDE200":  // record number (2, low first), 4 time, method 1, ASCII card padded with 0xFF to 12, kind
                    int number = _events.Count + 1;
                    return Concat(new[] { (byte)number, (byte)(number >> 8) }, Time4(time), new byte[] { 1 },
                                  Fixed(card.PadRight(12, (char)0xFF), 12), new byte[] { (byte)kind });
                case "RAC340":  // length, card count << 4, event, 6 BCD time, card
                    byte[] id = Fixed(card, Math.Min(card.Length, 15));
                    return Concat(new[] { (byte)(8 + id.Length), (byte)(id.Length << 4), (byte)kind,
                        Bcd(time.Year % 100), Bcd(time.Month), Bcd(time.Day), Bcd(time.Hour), Bcd(time.Minute), Bcd(time.Second) }, id);
                default: return null;
            }
        }
        #endregion

        #region helpers
        private static byte Bcd(int value) { return (byte)((value / 10) << 4 | value % 10); }

        private static int Dec(byte bcd) { return (bcd >> 4) * 10 + (bcd & 0x0F); }

        private static byte[] Ack(byte table) { return new[] { table }; }

        private byte[] Stored(int key) { byte[] v; return _tables.TryGetValue(key, out v) ? v : null; }

        /// <summary>What a table holds as last written, or null.</summary>
        public byte[] Table(int key) { lock (this) return Stored(key); }

        /// <summary>The record time: year-2000 (6 bits), month (4), day (5), hour (5), minute (6), second (6).</summary>
        private static byte[] Time4(DateTime t)
        {
            uint v = (uint)(t.Year - 2000) << 26 | (uint)t.Month << 22 | (uint)t.Day << 17
                   | (uint)t.Hour << 12 | (uint)t.Minute << 6 | (uint)t.Second;
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static byte[] Fixed(string text, int length)
        {
            byte[] b = new byte[length];
            for (int i = 0; i < text.Length && i < length; i++) b[i] = (byte)text[i];
            return b;
        }

        private static string Text(byte[] b, int offset, int length)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = offset; i < offset + length && i < b.Length && b[i] != 0; i++) sb.Append((char)b[i]);
            return sb.ToString();
        }

        private static byte[] Concat(params byte[][] parts)
        {
            List<byte> all = new List<byte>();
            foreach (byte[] p in parts) all.AddRange(p);
            return all.ToArray();
        }

        private static byte[] Slice(byte[] b, int offset, int length)
        {
            if (offset < 0 || length < 0 || offset + length > b.Length) throw new BadDataException();
            byte[] r = new byte[length];
            Array.Copy(b, offset, r, 0, length);
            return r;
        }

        /// <summary>Version bytes: major, minor (hex digits as written), yy, MM, dd (BCD).</summary>
        private byte[] VersionBytes()
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(Version, @"^(\d+)\.(\d\d) (\d\d)(\d\d)/(\d\d)/(\d\d)$");
            if (!m.Success) return new byte[5];
            return new[] { byte.Parse(m.Groups[1].Value), Convert.ToByte(m.Groups[2].Value, 16), Convert.ToByte(m.Groups[4].Value, 16),
                           Convert.ToByte(m.Groups[5].Value, 16), Convert.ToByte(m.Groups[6].Value, 16) };
        }

        /// <summary>A version table: table, major, minor, 0, yy, MM, dd, model name (9 bytes).</summary>
        private byte[] VersionReply(byte table, string model)
        {
            byte[] v = VersionBytes();
            return Concat(new byte[] { table, v[0], v[1], 0, v[2], v[3], v[4] }, Fixed(model, 9));
        }
        #endregion
    }
}
