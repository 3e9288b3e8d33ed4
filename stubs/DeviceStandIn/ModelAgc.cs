// Stand-in for the access-control hardware: the controllers with agent code (model AGC, as
// LinkDevice2400 drives them) and the HDE-200 (model HDE200), which share these tables.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        private readonly byte[] _memoryMap = new byte[0x10000];
        private readonly byte[] _parameters = new byte[0x1000];
        private readonly Dictionary<string, byte[]> _readerTables = new Dictionary<string, byte[]>();

        /// <summary>A table written to one reader through the controller, or null.</summary>
        public byte[] ReaderTable(int reader, int table)
        {
            byte[] data;
            lock (this) return _readerTables.TryGetValue(reader + "/" + table, out data) ? data : null;
        }

        /// <summary>The memory map as written.</summary>
        public byte[] MemoryMap(int position, int length) { lock (this) return Slice(_memoryMap, position, length); }

        private static string Key(byte[] card)
        {
            int length = card.Length;
            while (length > 0 && card[length - 1] == 0) length--;
            return BitConverter.ToString(card, 0, length);
        }

        private byte[] ServeAgc(byte command, byte table, byte[] payload)
        {
            if (command == 0x00)
            {
                switch (table)
                {
                    case 1: return Clock(command, payload);
                    case 2: return VersionReply(2, Name == "HDE200" ? "HDE-200" : "GCU-2400");
                    case 3: return Stored(3) ?? new byte[] { 0x06, 0, 0, 0, 0, 0, 0, 0 };     // cards of 6 ASCII bytes
                    default: return null;
                }
            }
            if (command == 0x02)
            {
                switch (table)
                {
                    case 4: return Area(_parameters, payload, false);
                    case 5: return Area(_memoryMap, payload, false);
                    case 7:     // [first, last] -> count, (node, 0, type GCU) for each node in range
                        List<byte> live = new List<byte> { 0 };
                        foreach (int node in Nodes)
                            if (payload.Length >= 2 && node >= payload[0] && node <= payload[1]) { live.AddRange(new byte[] { (byte)node, 0, 1 }); live[0]++; }
                        return live.ToArray();
                    case 12:    // reader (2), timeout (2), table
                        if (payload.Length < 5) throw new BadDataException();
                        byte[] data = ReaderTable(payload[0] | payload[1] << 8, payload[4]);
                        if (data == null) throw new BadDataException();
                        return data;
                    default: return null;
                }
            }
            if (command != 0x01) return null;
            switch (table)
            {
                case 1: return Clock(command, payload);
                case 4: Area(_parameters, payload, true); break;
                case 5: Area(_memoryMap, payload, true); break;
                case 6: case 11: _tables[table] = payload; break;       // polling list, anti-passback mode
                case 8: _cards.Clear(); break;                          // init: the card table
                case 9:     // count, cards
                    if (payload.Length < 2 || payload[0] == 0) throw new BadDataException();
                    int length = (payload.Length - 1) / payload[0];
                    for (int i = 0; i < payload[0]; i++)
                    {
                        byte[] card = Slice(payload, 1 + i * length, length);
                        _cards[Key(card)] = card;
                        AddEvent(Text(card, 0, card.Length), true);
                    }
                    break;
                case 10:
                    if (!_cards.Remove(Key(payload))) throw new BadDataException();
                    AddEvent(Text(payload, 0, payload.Length), false);
                    break;
                case 12:    // reader (2), timeout (2), table, length (2), data
                    if (payload.Length < 7) throw new BadDataException();
                    _readerTables[(payload[0] | payload[1] << 8) + "/" + payload[4]] = Slice(payload, 7, payload[5] | payload[6] << 8);
                    break;
                default: return null;
            }
            return Ack(table);
        }

        /// <summary>Position (2, low first), length (2, low first) and, for a write, the data.</summary>
        private static byte[] Area(byte[] area, byte[] payload, bool write)
        {
            if (payload.Length < 4) throw new BadDataException();
            return Window(area, payload[0] | payload[1] << 8, payload[2] | payload[3] << 8, payload, 4, write);
        }
    }
}
