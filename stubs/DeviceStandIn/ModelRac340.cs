// Stand-in for the access-control hardware: the RAC-340 controller's tables.
using System;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        private readonly byte[] _seeprom = NewSeeprom();
        /// <summary>External inputs and lock outputs, as the I/O status reports them.</summary>
        public int IoStatus = 0x0105;
        /// <summary>How often the anti-passback marks were reset.</summary>
        public int AntiMarkResets;

        public byte[] Seeprom { get { lock (this) return (byte[])_seeprom.Clone(); } }

        /// <summary>Cards the device holds without a command that adds them here.</summary>
        public void AddCard(string id) { lock (this) _cards[id] = Fixed(id, 16); }

        private static byte[] NewSeeprom()
        {
            byte[] seeprom = new byte[1024];
            for (int i = 4; i < seeprom.Length; i++) seeprom[i] = 0xFF;
            return seeprom;
        }

        private byte[] ServeRac340(byte command, byte table, byte[] payload)
        {
            if (command == 0x00)
            {
                switch (table)
                {
                    case 1: return Clock(command, payload);
                    case 0x33: return new[] { table, (byte)_cards.Count, (byte)(_cards.Count >> 8), (byte)_events.Count, (byte)(_events.Count >> 8) };
                    case 0x34: return new[] { table, (byte)IoStatus, (byte)(IoStatus >> 8) };
                    default: return null;
                }
            }
            if (table == 0x31 && (command == 0x01 || command == 0x02))
            {
                // [0x01, length, offset low, offset high, data...]: type, major, minor in bytes 0..2
                byte[] v = VersionBytes();
                _seeprom[1] = v[0];
                _seeprom[2] = v[1];
                if (payload.Length < 4 || payload[0] != 0x01) throw new BadDataException();
                int length = payload[1], offset = payload[2] | payload[3] << 8;
                if (command == 0x02) return Concat(new[] { payload[0], payload[1] }, Slice(_seeprom, offset, length));
                // A write stays within one 32-byte page.
                if (offset % 32 + length > 32) throw new BadDataException();
                Array.Copy(Slice(payload, 4, length), 0, _seeprom, offset, length);
                return Ack(table);
            }
            if (command != 0x01) return null;
            switch (table)
            {
                case 1: return Clock(command, payload);
                case 0x32: AntiMarkResets++; break;
                case 54: _tables[54] = payload; break;
                default: return null;
            }
            return Ack(table);
        }
    }
}
