namespace SDKLibrary
{
    /// <summary>
    /// Conversions of the values kept in device tables.
    /// </summary>
    public static class DataConvert
    {
        /// <summary>
        /// Kinds of device on a controller's line, as the live-device list reports them.
        /// </summary>
        public enum DeviceType
        {
            Unknown = 0,
            GCU = 1,
            NCU = 2,
            LReader = 3,
            HDE200 = 4
        }

        /// <summary>
        /// Puts inValue at bit inBit and keeps only the bits of inMask, so results for different
        /// bits can be added: intToBitint(1, 4, 0x10) gives 0x10.
        /// </summary>
        public static int intToBitint(int inValue, int inBit, int inMask)
        {
            return (inValue << inBit) & inMask;
        }
    }
}
