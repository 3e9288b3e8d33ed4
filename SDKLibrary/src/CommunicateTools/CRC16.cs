namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// CRC16 of every frame (CRC-16/MODBUS: reflected polynomial 0xA001, initial value 0xFFFF).
    /// </summary>
    public static class CRC16
    {
        /// <summary>
        /// CRC of the first length bytes of data, 0 to 0xFFFF.
        /// </summary>
        public static int GenCRC16(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x0001) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }
    }
}
