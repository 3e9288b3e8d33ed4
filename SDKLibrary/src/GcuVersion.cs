namespace SDKLibrary
{
    /// <summary>
    /// A controller's version reply: [table, major, minor, 0, yy, MM, dd, model name...].
    /// </summary>
    public class GcuVersion
    {
        private readonly byte[] _Data;

        public GcuVersion(byte[] inData)
        {
            _Data = inData;
        }

        /// <summary>
        /// "major.minor , 20yy/MM/dd", as the facades' GetVersion write it.
        /// </summary>
        public string toString()
        {
            if (_Data == null || _Data.Length < 7)
            {
                return string.Empty;
            }
            return string.Format("{0}.{1} , 20{2}/{3}/{4}", _Data[1].ToString(), _Data[2].ToString("X2"),
                                 _Data[4].ToString("X2"), _Data[5].ToString("X2"), _Data[6].ToString("X2"));
        }
    }
}
