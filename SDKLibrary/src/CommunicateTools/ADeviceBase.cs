using System;
using System.IO;

using CommLibrary;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// What every device shares: node, channel, agent code, packet counter, error codes, the
    /// clock and polling.
    /// *** ALL DEVICE CLASSES ARE BASED ON THIS CLASS. ***
    /// </summary>
    public abstract class ADeviceBase
    {
        #region CONSTANT MEMBERS
        // Error codes set in ioErrorCode when a Do* method fails (see ACommunicateBase's list)
        public const int ERROR_TIMEOUT                  = -1;       // no reply within the timeout
        public const int ERROR_CHECKSUM                 = -6;       // reply of a wrong shape
        public const int ERROR_CMD_NOT_EXEC             = -7;       // the device answered a non-zero status
        public const int ERROR_BUFFER_MISMATCH          = -10;      // the reply does not fit the out buffer
        public const int ERROR_WRITE_MEMORY_ADDRESS     = -16;
        public const int ERROR_WRITE_MEMORY_LENGTH      = -22;
        public const int ERROR_READ_MEMORY_LENGTH       = -23;
        public const int UNSUPPORTED_FUNCTION           = -25;
        public const int ERROR_READ_MEMORY_ADDRESS      = -26;
        public const int NULL_IN_BUFFER                 = -27;

        // Length of the clock: yy MM dd weekday(1..7, Sunday 7) hh mm ss, in BCD
        public const int DATETIME_LENGTH                = 7;

        // File of the agent code, in the application folder
        public const string AGENT_CODE_FILE             = "AgentCode.dat";
        #endregion // CONSTANT MEMBERS

        #region MEMBERS
        protected ICommunicate      _Communicate;
        protected int               _Nodeid;
        protected byte[]            _SAGC;
        protected int               _PacketNo;
        protected int               _LastErrorCode;
        #endregion // MEMBERS

        #region CONSTRUCT & DESTORY
        protected void InitializeBase( ICommunicate inCommunicate, int inNodeid )
        {
            this._Communicate       = inCommunicate;
            this._Nodeid            = inNodeid;
            this._PacketNo          = 0;
        }

        /// <summary>
        /// Leaves the channel open: facades make a new device object for every call on a shared
        /// handle, and the handle's owner closes it.
        /// </summary>
        protected void TerminateBase()
        {
            this._Communicate       = null;
        }
        #endregion // CONSTRUCT & DESTORY

        #region PROPERTIES
        public int Nodeid
        {
            set { this._Nodeid = value; }
            get { return this._Nodeid; }
        }

        public byte[] SAGC
        {
            set { this._SAGC = value; }
        }

        public int LaseErrorCode
        {
            get { return this._LastErrorCode; }
        }

        public ICommunicate CommunicateTool
        {
            set { this._Communicate = value; }
        }
        #endregion // PROPERTIES

        #region CLOCK
        public abstract bool DoGetDateTime( byte[] outBuffer, ref int outBufSize, ref int ioErrorCode );

        public abstract bool DoSetDateTime( byte[] inBuffer, ref int ioErrorCode );

        public bool DoGetDateTime( ref DateTime outDateTime, ref int ioErrorCode )
        {
            byte[] ltBuffer = new byte[256];
            int ltSize = 0;
            if( !this.DoGetDateTime( ltBuffer, ref ltSize, ref ioErrorCode ) ){
                return false;
            }
            DateTime ltTime = ltSize < DATETIME_LENGTH ? new DateTime()
                            : GetTimeFrom6Bytes( ltBuffer[0], ltBuffer[1], ltBuffer[2], ltBuffer[4], ltBuffer[5], ltBuffer[6] );
            if( ltTime == new DateTime() ){
                return this.Fail( ERROR_CHECKSUM, ref ioErrorCode );
            }
            outDateTime = ltTime;
            return true;
        }

        public bool DoSetDateTime( DateTime inDateTime, ref int ioErrorCode )
        {
            int ltWeek = (int)inDateTime.DayOfWeek;
            byte[] ltBuffer = {
                (byte)CommMsg.DEC2BCD( inDateTime.Year % 100 ), (byte)CommMsg.DEC2BCD( inDateTime.Month ),
                (byte)CommMsg.DEC2BCD( inDateTime.Day ), (byte)( ltWeek == 0 ? 7 : ltWeek ),
                (byte)CommMsg.DEC2BCD( inDateTime.Hour ), (byte)CommMsg.DEC2BCD( inDateTime.Minute ),
                (byte)CommMsg.DEC2BCD( inDateTime.Second ) };
            return this.DoSetDateTime( ltBuffer, ref ioErrorCode );
        }
        #endregion // CLOCK

        #region POLLING
        /// <summary>
        /// Asks for the records after inLastIndex; outBuffer gets the reply data, the record count
        /// first.
        /// </summary>
        public bool DoPolling( int inLastIndex, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            byte[] ltFrame = CAGC1991.sPollingEncode( this._Nodeid, this.NextPacketNo(), inLastIndex, this._SAGC );
            return this.TalkFrame( ltFrame, outBuffer, ref outBufSize, ref ioErrorCode );
        }
        #endregion // POLLING

        #region TOOLS
        /// <summary>
        /// BCD yy MM dd hh mm ss; an impossible date gives new DateTime().
        /// </summary>
        public static DateTime GetTimeFrom6Bytes( byte inYear, byte inMonth, byte inDay, byte inHour, byte inMinute, byte inSecond )
        {
            try{
                return new DateTime( 2000 + CommMsg.BCD2DEC( inYear ), CommMsg.BCD2DEC( inMonth ), CommMsg.BCD2DEC( inDay ),
                                     CommMsg.BCD2DEC( inHour ), CommMsg.BCD2DEC( inMinute ), CommMsg.BCD2DEC( inSecond ) );
            }
            catch( ArgumentOutOfRangeException ){
                return new DateTime();
            }
        }

        /// <summary>
        /// The 3-byte agent code from AgentCode.dat in the application folder; a missing or short
        /// file gives {0, 0, 0}, no agent code.
        /// </summary>
        public static byte[] GetAgentCodeFromFile()
        {
            byte[] ltCode = new byte[CAGC1991.DEFAULT_AGC_LENGTH];
            string ltPath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, AGENT_CODE_FILE );
            if( File.Exists( ltPath ) ){
                byte[] ltFile = File.ReadAllBytes( ltPath );
                if( ltFile.Length >= ltCode.Length ){
                    Array.Copy( ltFile, ltCode, ltCode.Length );
                }
            }
            return ltCode;
        }

        protected int NextPacketNo()
        {
            this._PacketNo = ( this._PacketNo + 1 ) & 0xFF;
            return this._PacketNo;
        }

        protected bool Fail( int inErrorCode, ref int ioErrorCode )
        {
            this._LastErrorCode     = inErrorCode;
            ioErrorCode             = inErrorCode;
            return false;
        }

        /// <summary>
        /// Sends a 0x19 frame and copies the data of its 0x91 reply into outBuffer (when given).
        /// </summary>
        protected bool TalkFrame( byte[] inFrame, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            byte[] ltReply = this.TalkReply( inFrame, 0x91, ACommunicateBase.MIN_READ_BUFFER_LENGTH, 7, ref ioErrorCode );
            if( ltReply == null ){
                return false;
            }
            int ltLength = ltReply[9];
            int ltStart = 10;
            if( ltLength == 0 ){
                ltLength = ltReply[10] | ( ltReply[11] << 8 );
                ltStart = 12;
            }
            if( ltReply.Length < ltStart + ltLength + 3 ){
                return this.Fail( ERROR_CHECKSUM, ref ioErrorCode );
            }
            return this.CopyReply( ltReply, ltStart, ltLength, outBuffer, ref outBufSize, ref ioErrorCode );
        }

        /// <summary>
        /// Sends a frame; the reply when it came, starts with inMark, is long enough and carries a
        /// zero status at inStatusOffset, else null with the error set.
        /// </summary>
        protected byte[] TalkReply( byte[] inFrame, byte inMark, int inMinLength, int inStatusOffset, ref int ioErrorCode )
        {
            byte[] ltReply = this._Communicate.Talk( inFrame, 0, inFrame.Length );
            int ltError = ltReply == null ? ERROR_TIMEOUT
                        : ltReply.Length < inMinLength || ltReply[0] != inMark ? ERROR_CHECKSUM
                        : ltReply[inStatusOffset] != 0 ? ERROR_CMD_NOT_EXEC : 0;
            if( ltError != 0 ){
                this.Fail( ltError, ref ioErrorCode );
                return null;
            }
            return ltReply;
        }

        /// <summary>
        /// Copies inLength bytes of the reply from inStart into outBuffer (when given).
        /// </summary>
        protected bool CopyReply( byte[] inReply, int inStart, int inLength, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            if( outBuffer != null ){
                if( outBuffer.Length < inLength ){
                    return this.Fail( ERROR_BUFFER_MISMATCH, ref ioErrorCode );
                }
                Array.Copy( inReply, inStart, outBuffer, 0, inLength );
            }
            outBufSize = inLength;
            return true;
        }
        #endregion // TOOLS
    }
}
