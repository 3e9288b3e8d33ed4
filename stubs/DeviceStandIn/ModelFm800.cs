// Stand-in for the access-control hardware: the FM-800 fingerprint module's capture tables
// (24-byte mode). Also serves the HTA-860FP reader's enrolment.
using System;

namespace DeviceStandIn
{
    public partial class DeviceModel
    {
        public const int TEMPLATE_SIZE = 384;
        private byte[] _capture1, _capture2;
        private readonly Random _finger = new Random();

        private byte[] ServeFm800(byte command, byte table, byte[] payload)
        {
            if (command == 0x00 && table == 0x4A)
            {
                // The template is made from the two captures; without both there is none.
                if (_capture1 == null || _capture2 == null) throw new BadDataException();
                byte[] template = new byte[TEMPLATE_SIZE + 1];
                template[0] = 0x4A;
                template[1] = (byte)'E';
                for (int i = 2; i < template.Length; i++)
                    template[i] = (byte)(_capture1[i % _capture1.Length] ^ _capture2[(i * 7) % _capture2.Length] ^ i);
                return template;
            }
            if (command != 0x01) return null;
            switch (table)
            {
                case 0x4A: _capture1 = _capture2 = null; break;
                case 0x4B: _capture1 = Capture(); break;
                case 0x4C:
                    if (_capture1 == null) throw new BadDataException();
                    _capture2 = Capture();
                    break;
                default: return null;
            }
            return Ack(table);
        }

        /// <summary>A finger laid on the sensor.</summary>
        private byte[] Capture()
        {
            byte[] image = new byte[32];
            _finger.NextBytes(image);
            return image;
        }
    }
}
