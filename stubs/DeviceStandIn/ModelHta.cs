// Stand-in for the access-control hardware: the HTA-8x0 controller's tables.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        /// <summary>A card record: 16 ID, door, flags (bit 0 legal), 2 reserved.</summary>
        public const int HTA_CARD_LENGTH = 20;
        private readonly byte[] _backup = new byte[0x10000];
        private readonly byte[] _flash = new byte[0x40000];
        private readonly byte[] _eeprom = new byte[0x1000];
        private readonly Dictionary<string, byte[]> _pxf = new Dictionary<string, byte[]>();
        private int _backupPoint, _backupLength, _dumpIndex;

        /// <summary>The master card's fingerprints as last written, null once deleted.</summary>
        public byte[] MasterFingerprints;

        private byte[] ServeHta(byte command, byte table, byte[] payload)
        {
            if (command == 0x00)
            {
                switch (table)
                {
                    case 1: return Clock(command, payload);
                    case 3: return VersionReply(3, "HTA-860PE");
                    case 11: return Slice(_backup, _backupPoint, _backupLength);
                    case 13: return Stored(13) ?? new byte[32];
                    default: return null;
                }
            }
            if (command == 0x02)
            {
                switch (table)
                {
                    case 15: return LegalCards(payload);
                    case 16: return BrushRecords(payload);
                    case 14: return Found(_cards, payload);
                    case 18: return Found(_pxf, payload);
                    case 20: return Memory(_flash, payload, false);
                    case 21: return Memory(_eeprom, payload, false);
                    default: return null;
                }
            }
            if (command == 0x14)        // dump: [1, 1] begins, [2] goes on; count, then records
            {
                if (table == 1) _dumpIndex = 0;
                List<byte[]> all = new List<byte[]>(_cards.Values);
                byte[] page = Page(all, new[] { (byte)_dumpIndex, (byte)(_dumpIndex >> 8) }, 10);
                _dumpIndex += page[0];
                return page;
            }
            if (command != 0x01) return null;
            switch (table)
            {
                case 1: return Clock(command, payload);
                case 4:     // cards at any door
                case 5:     // cards at one door
                    if (payload.Length == 0 || payload.Length % HTA_CARD_LENGTH != 0) throw new BadDataException();
                    for (int i = 0; i < payload.Length; i += HTA_CARD_LENGTH)
                    {
                        byte[] card = Slice(payload, i, HTA_CARD_LENGTH);
                        if (table == 4) card[16] = 0xFF;    // every door
                        _cards[Text(card, 0, 16)] = card;
                        AddEvent(Text(card, 0, 16), true);
                    }
                    break;
                case 6:     // card ID, up to 16 bytes
                    if (_cards.Remove(Text(payload, 0, 16))) AddEvent(Text(payload, 0, 16), false);
                    else throw new BadDataException();
                    break;
                case 7: _cards.Clear(); break;
                case 8: _events.Clear(); break;
                case 9: break;      // restart: state is kept
                case 10: _cards.Clear(); _pxf.Clear(); _events.Clear(); break;     // init
                case 13: case 54: _tables[table] = payload; break;
                case 17:    // one card record, then its fingerprint templates
                    if (payload.Length < HTA_CARD_LENGTH) throw new BadDataException();
                    _pxf[Text(payload, 0, 16)] = payload;
                    break;
                case 20: Memory(_flash, payload, true); break;
                case 21: Memory(_eeprom, payload, true); break;
                case 22: MasterFingerprints = payload; break;
                case 23: MasterFingerprints = null; break;
                case 11:    // memory point: address low, high, length low, high
                    if (payload.Length < 4) throw new BadDataException();
                    _backupPoint = payload[0] | payload[1] << 8;
                    _backupLength = payload[2] | payload[3] << 8;
                    Slice(_backup, _backupPoint, _backupLength);
                    break;
                case 12:    // memory data written at the point
                    Slice(_backup, _backupPoint, payload.Length);
                    Array.Copy(payload, 0, _backup, _backupPoint, payload.Length);
                    break;
                default: return null;
            }
            return Ack(table);
        }

        /// <summary>From the index in payload (low, high): count, then up to 10 legal card IDs of 16 bytes.</summary>
        private byte[] LegalCards(byte[] payload)
        {
            List<byte[]> legal = new List<byte[]>();
            foreach (byte[] card in _cards.Values)
                if ((card[17] & 0x01) != 0) legal.Add(Slice(card, 0, 16));
            return Page(legal, payload, 10);
        }

        /// <summary>From the index in payload (low, high): count, then up to 10 event records.</summary>
        private byte[] BrushRecords(byte[] payload)
        {
            return Page(_events, payload, 10);
        }

        /// <summary>The record whose ID payload names; none is bad data.</summary>
        private static byte[] Found(Dictionary<string, byte[]> records, byte[] payload)
        {
            byte[] record;
            if (!records.TryGetValue(Text(payload, 0, 16), out record)) throw new BadDataException();
            return record;
        }

        /// <summary>Address (4, low first), length (2, low first) and, for a write, the data.</summary>
        private static byte[] Memory(byte[] area, byte[] payload, bool write)
        {
            if (payload.Length < 6) throw new BadDataException();
            return Window(area, BitConverter.ToInt32(payload, 0), payload[4] | payload[5] << 8, payload, 6, write);
        }

        /// <summary>Reads length bytes of area at address, or writes them from payload at dataAt.</summary>
        private static byte[] Window(byte[] area, int address, int length, byte[] payload, int dataAt, bool write)
        {
            Slice(area, address, length);
            if (!write) return Slice(area, address, length);
            Array.Copy(Slice(payload, dataAt, length), 0, area, address, length);
            return null;
        }

        private static byte[] Page(List<byte[]> items, byte[] payload, int max)
        {
            if (payload.Length < 2) throw new BadDataException();
            List<byte> data = new List<byte> { 0 };
            for (int i = payload[0] | payload[1] << 8; i < items.Count && data[0] < max; i++)
            {
                data.AddRange(items[i]);
                data[0]++;
            }
            return data.ToArray();
        }
    }
}
