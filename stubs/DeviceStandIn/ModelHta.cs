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
        private int _backupPoint, _backupLength;

        private byte[] ServeHta(byte command, byte table, byte[] payload)
        {
            if (command == 0x00)
            {
                switch (table)
                {
                    case 1: return Clock(command, payload);
                    case 11: return Slice(_backup, _backupPoint, _backupLength);
                    default: return null;
                }
            }
            if (command == 0x02)
            {
                switch (table)
                {
                    case 15: return LegalCards(payload);
                    case 16: return BrushRecords(payload);
                    default: return null;
                }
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
