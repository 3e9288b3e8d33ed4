// Stand-in for the access-control hardware: the ECU-680 controller's tables.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        private readonly byte[] _memory = new byte[0x1000];
        private readonly Dictionary<string, byte[]> _cards = new Dictionary<string, byte[]>();
        private byte _relays;
        private int _memoryAddress, _memoryLength;

        public bool HasCard(string id) { lock (this) return _cards.ContainsKey(id); }

        private byte[] ServeEcu680(byte command, byte table, byte[] payload)
        {
            if (command == 0x00)
            {
                switch (table)
                {
                    case 1: return Clock(command, payload);
                    case 4: return new[] { _relays };
                    case 5: return Concat(new byte[] { 5, 0, 0 }, VersionBytes());
                    case 13: return Concat(new[] { (byte)_memoryLength }, Slice(_memory, _memoryAddress, _memoryLength));
                    case 18: return Stored(18) ?? new byte[16];
                    // The answer is always 1, since no power state is kept here, whereas the
                    // controller reports its actual supply.
                    case 21: return new byte[] { 1 };           // mains power on
                    case 54: return Stored(54);
                    default: return null;
                }
            }
            if (command != 0x01) return null;
            switch (table)
            {
                case 1: return Clock(command, payload);
                case 2:     // [relay, mask]
                    if (payload.Length < 2) throw new BadDataException();
                    _relays = (byte)((_relays & ~payload[1]) | (payload[0] & payload[1]));
                    break;
                case 5:     // 10 card, time zone, 4 valid period, 0
                    if (payload.Length < 16) throw new BadDataException();
                    _cards[Text(payload, 0, 10)] = payload;
                    AddEvent(Text(payload, 0, 10), true);
                    break;
                case 6:     // 10 card
                    if (_cards.Remove(Text(payload, 0, 10))) AddEvent(Text(payload, 0, 10), false);
                    else throw new BadDataException();
                    break;
                case 9:     // init: cards and records cleared
                    _cards.Clear();
                    _events.Clear();
                    break;
                case 13:    // address low, high, 0, length: the window table 13 reads
                case 14:    // address low, high, 0, length, data
                    if (payload.Length < 4) throw new BadDataException();
                    int address = payload[0] | payload[1] << 8, length = payload[3];
                    if (address + length > _memory.Length) throw new BadDataException();
                    if (table == 13) { _memoryAddress = address; _memoryLength = length; }
                    else Array.Copy(Slice(payload, 4, length), 0, _memory, address, length);
                    break;
                case 54: _tables[54] = payload; break;
                default: return null;
            }
            return Ack(table);
        }
    }
}
