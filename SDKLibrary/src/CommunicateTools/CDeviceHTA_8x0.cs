/*
 * Runs the HTA_8x0 controller's operations as reads and writes of numbered tables through the
 * ADeviceBaseTB base class. Each public method picks a fixed table number and forwards to the
 * inherited DoReadTable, DoWriteTable or DoWriteTableEx, which perform the transfer and set
 * ioErrorCode. Overloads without a size pass inBuffer.Length to the sized overload, so both forms
 * reach the same table. Operations the device lacks return false with UNSUPPORTED_FUNCTION. The
 * constructor runs InitializeBase with the communicate object and node ID before any table call
 * can be made, and the finalizer calls TerminateBase.
 */
namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Device class for HTA_8x0
    /// </summary>
    public class CDeviceHTA_8x0 : ADeviceBaseTB
    {
        #region Constructor and Destructor
        /// <summary>
        /// The node ID and communicate object go straight to the base class, so every table call
        /// made through this instance is addressed to that node over that link.
        /// </summary>
        public CDeviceHTA_8x0(ICommunicate inCommunicate, int inNodeid)
        {
            Initialize(inCommunicate, inNodeid);
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread at an unspecified time, so
        /// TerminateBase is not tied to the moment callers stop using the object.
        /// </summary>
        ~CDeviceHTA_8x0()
        {
            Terminate();
        }

        private void Initialize(ICommunicate inCommunicate, int inNodeid)
        {
            InitializeBase(inCommunicate, inNodeid);
        }

        private void Terminate()
        {
            TerminateBase();
        }
        #endregion

        #region Time data
        /// <summary>
        /// The override goes through DoReadTime, so base-class callers and direct callers both read
        /// table 1, the table DoWriteTime writes.
        /// </summary>
        public override bool DoGetDateTime(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTime(outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoReadTime(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(1, outBuffer, ref outBufSize, ref ioErrorCode);
        }
        #endregion

        #region Backup memory data
        public bool DoGetMEMRY_Data(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // outBufSize comes back from DoReadTable and tells how many bytes of outBuffer were
            // filled; table 11 is also the table DoSetMEMRY_Point writes.
            return DoReadTable(11, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoGetFlashPlace(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Fails without contacting the device, so callers must check the false return and not
            // rely on outBuffer's contents.
            ioErrorCode = UNSUPPORTED_FUNCTION;
            return false;
        }
        #endregion

        #region Time data
        public override bool DoSetDateTime(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTime(inBuffer, ref ioErrorCode);
        }

        public bool DoWriteTime(byte[] inBuffer, ref int ioErrorCode)
        {
            // A null inBuffer throws NullReferenceException here, before any device call; the same
            // holds for every overload that reads inBuffer.Length.
            return DoWriteTime(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoWriteTime(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(1, inBuffer, inBufSize, ref ioErrorCode);
        }
        #endregion

        #region Card data table
        /// <summary>
        /// Add card that can acees with any door
        /// </summary>
        public bool DoAddCmpCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoAddCmpCard(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Add card that can acees with any door
        /// </summary>
        public bool DoAddCmpCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // The card bytes in inBuffer are passed through unchanged; only the table number (4
            // here, 5 for DoAddCard, 6 for DoDelCard) separates the three card operations.
            return DoWriteTable(4, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Add card that can acees with one door
        /// </summary>
        public bool DoAddCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoAddCard(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Add card that can acees with one door
        /// </summary>
        public bool DoAddCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(5, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Delete Card
        /// </summary>
        public bool DoDelCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoDelCard(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Delete Card
        /// </summary>
        public bool DoDelCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(6, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Delete all card data
        /// </summary>
        public bool DoDelAllCard(ref int ioErrorCode)
        {
            int ltOutBufSize = 0;
            // Commands with no payload and no reply pass a null input, size 0, a null output
            // buffer and a throwaway size, with the final flag false; tables 8 and 9 below use the
            // same form.
            return DoWriteTableEx(7, null, 0, null, ref ltOutBufSize, ref ioErrorCode, false);
        }
        #endregion

        #region Backup memory data
        public bool DoDelAllData(ref int ioErrorCode)
        {
            int ltOutBufSize = 0;
            return DoWriteTableEx(8, null, 0, null, ref ltOutBufSize, ref ioErrorCode, false);
        }

        public bool DoReStartSet(ref int ioErrorCode)
        {
            int ltOutBufSize = 0;
            return DoWriteTableEx(9, null, 0, null, ref ltOutBufSize, ref ioErrorCode, false);
        }

        public bool DoSetMEMRY_Point(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoSetMEMRY_Point(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoSetMEMRY_Point(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // Writes table 11, the same number DoGetMEMRY_Data reads, while DoSetMEMRY_Data writes
            // table 12.
            return DoWriteTable(11, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoSetMEMRY_Data(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoSetMEMRY_Data(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoSetMEMRY_Data(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(12, inBuffer, inBufSize, ref ioErrorCode);
        }
        #endregion  // backup

       #region Burn flash
        public bool DoWT_READ_LEGAL(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWT_READ_LEGAL(inBuffer, inBuffer.Length, outBuffer, ref outBufSize, ref ioErrorCode);            
        }

        public bool DoWT_READ_LEGAL(byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Unlike the plain writes, this call sends inBuffer and also takes a reply into
            // outBuffer, with the final flag true; DoWT_READ_BRUSH does the same on table 16.
            return DoWriteTableEx(15, inBuffer, inBufSize, outBuffer, ref outBufSize, ref ioErrorCode, true);  
        }

        public bool DoWT_READ_BRUSH(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWT_READ_BRUSH(inBuffer, inBuffer.Length, outBuffer, ref outBufSize, ref ioErrorCode);            
        }

        public bool DoWT_READ_BRUSH(byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWriteTableEx(16, inBuffer, inBufSize, outBuffer, ref outBufSize, ref ioErrorCode, true);        
        }

        public bool DoWT_ERASE_ALL_FLASH(ref int ioErrorCode)
        {
            // Fails at once like DoGetFlashPlace; no command is sent.
            ioErrorCode = UNSUPPORTED_FUNCTION;
            return false;
        }
        #endregion  // flash
    }
}
