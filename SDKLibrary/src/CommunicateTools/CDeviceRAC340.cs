namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Device class for the RAC-340 family (SYRANOR340DLL): clock, SEEPROM, statistics, I/O
    /// status, anti-passback marks and Mifare parameters, over numbered tables.
    /// </summary>
    public class CDeviceRAC340 : ADeviceBaseTB
    {
        #region CONSTANT MEMBERS
        private const int TABLE_CLOCK       = 1;
        private const int TABLE_SEEP        = 0x31;     // [0x01, length, offset low, offset high, data...]
        private const int TABLE_ANTI_MARK   = 0x32;
        private const int TABLE_MEM_STAT    = 0x33;     // header, cards (2, low first), records (2)
        private const int TABLE_IO_STATUS   = 0x34;     // header, status (2, low first)
        private const int TABLE_MIFARE      = 54;
        #endregion // CONSTANT MEMBERS

        public CDeviceRAC340(ICommunicate inCommunicate, int inNodeid)
        {
            InitializeBase(inCommunicate, inNodeid);
        }

        ~CDeviceRAC340()
        {
            TerminateBase();
        }

        public override bool DoGetDateTime(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_CLOCK, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public override bool DoSetDateTime(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_CLOCK, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// inCommand: [0x01, length, offset low, offset high]; the reply repeats the first two
        /// bytes before the data.
        /// </summary>
        public bool DoReadSeep(byte[] inCommand, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWriteTableEx(TABLE_SEEP, inCommand, inCommand.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }

        /// <summary>
        /// inCommand: [0x01, length, offset low, offset high, data...], within one 32-byte page.
        /// </summary>
        public bool DoWriteSeep(byte[] inCommand, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_SEEP, inCommand, inCommand.Length, ref ioErrorCode);
        }

        public bool DoInitAntiMark(ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_ANTI_MARK, null, 0, ref ioErrorCode);
        }

        public bool DoMeM_Stat(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_MEM_STAT, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoIO_Status(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_IO_STATUS, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoSetMifareParameter(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_MIFARE, inBuffer, inBufSize, ref ioErrorCode);
        }
    }
}
