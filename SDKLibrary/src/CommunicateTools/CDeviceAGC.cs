/*
 * Maps each IDeviceAGC command onto a numbered table. Plain reads go through DoReadTable and plain
 * writes through DoWriteTable. Queries that must send arguments and get data back use
 * DoWriteTableEx with read-back set, so the arguments travel in a read-write frame and outBuffer
 * receives the reply data. Every table call takes the next packet number from the shared counter
 * and sends the stored agent code. Commands these controllers lack fail at once with
 * UNSUPPORTED_FUNCTION and send nothing.
 */
using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Device class of the controllers with agent code (LinkDevice2400, DeviceWriteLReader,
    /// GcuMakeSetTableData): IDeviceAGC over numbered tables in 0x19 frames.
    /// </summary>
    public class CDeviceAGC : ADeviceBaseTB, IDeviceAGC
    {
        #region CONSTANT MEMBERS
        /// <summary>
        /// For writes, DoWriteTableEx puts the table number ahead of the data, so the bracketed
        /// layouts describe the bytes that follow that first byte.
        /// </summary>
        protected const int TABLE_CLOCK         = 1;
        protected const int TABLE_VERSION       = 2;    // [2, major, minor, 0, yy, MM, dd, name...]
        protected const int TABLE_SYSTEM        = 3;
        protected const int TABLE_PARAMETER     = 4;    // [position (2), length (2), data...]
        protected const int TABLE_MEMORY        = 5;    // [position (2), length (2), data...]
        protected const int TABLE_POLLING_ID    = 6;    // [count, (id, 0) x count]
        protected const int TABLE_LIVE_DEVICE   = 7;    // [first, last] -> [count, (id, 0, type) x count]
        protected const int TABLE_INIT          = 8;
        protected const int TABLE_ADD_CARD      = 9;    // [count, cards...]
        protected const int TABLE_DELETE_CARD   = 10;
        protected const int TABLE_ANTI          = 11;
        protected const int TABLE_SLAVE         = 12;   // [reader (2), timeout (2), table, length (2), data...]
        #endregion // CONSTANT MEMBERS

        /// <summary>
        /// Chains with a null agent code, and that null is then handed as is to every CAGC1991
        /// encoder call.
        /// </summary>
        public CDeviceAGC(ICommunicate inCommunicate, int inNodeid)
            : this(inCommunicate, inNodeid, null)
        {
        }

        /// <summary>
        /// sAGC: the 3-byte agent code, or null for none.
        /// </summary>
        public CDeviceAGC(ICommunicate inCommunicate, int inNodeid, byte[] sAGC)
        {
            // InitializeBase resets the packet counter to 0, so the first frame this object sends
            // carries packet number 1.
            InitializeBase(inCommunicate, inNodeid);
            _SAGC = sAGC;
        }

        /// <summary>
        /// Drops only the reference to the channel; the channel itself is not closed here.
        /// </summary>
        ~CDeviceAGC()
        {
            TerminateBase();
        }

        #region Clock, version, init
        /// <summary>
        /// The base DoGetDateTime(DateTime) overload needs at least DATETIME_LENGTH bytes of this
        /// reply and skips the weekday at index 3, so 6 bytes of reply data end in ERROR_CHECKSUM.
        /// </summary>
        public override bool DoGetDateTime(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_CLOCK, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// inBuffer must not be null, because its Length is read before any check. From the base
        /// DoSetDateTime(DateTime) overload it holds 7 BCD bytes, so the frame data is 8 bytes:
        /// table 1, then the clock.
        /// </summary>
        public override bool DoSetDateTime(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_CLOCK, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoGetVersion(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_VERSION, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// inMode is cast to a byte, so only its low 8 bits are sent (256 goes out as 0).
        /// </summary>
        public bool DoInit(int inMode, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_INIT, new byte[] { (byte)inMode }, 1, ref ioErrorCode);
        }

        public bool DoSetAntiActivate(int inMode, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_ANTI, new byte[] { (byte)inMode }, 1, ref ioErrorCode);
        }
        #endregion

        #region Parameters and tables
        public bool DoGetSystemParameter(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_SYSTEM, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoSetParameter(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_PARAMETER, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// inBuffer carries the position and length to read, in the TABLE_PARAMETER layout.
        /// outBuffer must hold all the reply data, or the call fails with ERROR_BUFFER_MISMATCH and
        /// nothing is copied.
        /// </summary>
        public bool DoGetParameter(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWriteTableEx(TABLE_PARAMETER, inBuffer, inBuffer.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }

        /// <summary>
        /// inBuffer: position (2 bytes, low first), length (2 bytes, low first), data; only
        /// length bytes of data are meant.
        /// </summary>
        public bool DoSetTable(byte[] inBuffer, ref int ioErrorCode)
        {
            // All of inBuffer.Length is sent, and the length field inside is not compared with it,
            // so bytes past the stated length go out too.
            return DoWriteTable(TABLE_MEMORY, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoGetTable(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Same shape as DoGetParameter on the memory table: the 4-byte position and length go
            // out, and the data comes back in outBuffer.
            return DoWriteTableEx(TABLE_MEMORY, inBuffer, inBuffer.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }
        #endregion

        #region Polling list and live devices
        public bool DoSetPollingID(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_POLLING_ID, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoGetLiveDeviece(int inStart, int inEnd, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Both ends are cast to bytes, so values above 255 wrap (300 becomes 44). Two live
            // devices give 1 + 2 * 3 = 7 bytes of reply data.
            byte[] ltRange = { (byte)inStart, (byte)inEnd };
            return DoWriteTableEx(TABLE_LIVE_DEVICE, ltRange, ltRange.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }
        #endregion

        #region Cards
        /// <summary>
        /// inBuffer: the card count, then the cards.
        /// </summary>
        public bool DoMultiAddCard(byte[] inBuffer, ref int ioErrorCode)
        {
            // The count byte is not checked against the cards that follow; the whole array is
            // sent.
            return DoWriteTable(TABLE_ADD_CARD, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        public bool DoSingleDeleteCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_DELETE_CARD, inBuffer, inBuffer.Length, ref ioErrorCode);
        }
        #endregion

        #region Slave devices (readers)
        /// <summary>
        /// inBuffer: reader (2), timeout (2), table, length (2), data.
        /// </summary>
        public bool DoSetSlaveDevice(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_SLAVE, inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// inBuffer: reader (2), timeout (2), table; outBuffer gets the reader's table.
        /// </summary>
        public bool DoGetSlaveDevice(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWriteTableEx(TABLE_SLAVE, inBuffer, inBuffer.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }
        #endregion

        #region Not supported by these controllers
        /// <summary>
        /// This asynchronous pair has no ioErrorCode, so the failure shows only in LaseErrorCode;
        /// BeginPolling returns null and EndPolling returns false.
        /// </summary>
        public IAsyncResult BeginPolling(int inLastIndex, byte[] outBuffer, AsyncCallback callback, object state)
        {
            _LastErrorCode = UNSUPPORTED_FUNCTION;
            return null;
        }

        public bool EndPolling(ref int outBufSize, IAsyncResult asyncResult)
        {
            _LastErrorCode = UNSUPPORTED_FUNCTION;
            return false;
        }

        /// <summary>
        /// Each of these fails through Fail, which sets both ioErrorCode and LaseErrorCode to
        /// UNSUPPORTED_FUNCTION without using the channel or the packet counter.
        /// </summary>
        public bool DoReadWrite(int inFunction, byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoSetSystemParameter(byte[] inBuffer, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoSingleQueryCard(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoAllDeleteCard(ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoSetDataByAddress(byte[] inBuffer, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoGetDataByAddress(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        /// <summary>
        /// Reading the polling list back is not offered, although DoSetPollingID writes it.
        /// </summary>
        public bool DoGetPollingID(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoSetPollingIDTimeOut(int inTimeOut, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoGetPollingIDTimeOut(ref int outTimeOut, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoGetDevieceType(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoGetAntiStatus(ref int outMode, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }

        public bool DoGetAntiStatusByCard(int inMode, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return Fail(UNSUPPORTED_FUNCTION, ref ioErrorCode);
        }
        #endregion
    }
}
