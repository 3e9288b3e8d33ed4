using System;
using System.Linq;
using System.Threading;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// This class provides COMMON implements about
    /// All communications have to do.
    /// *** ALL COMMUNICATION CLASS BASED ON THIS CLASS. ***
    /// </summary>
    public abstract class ACommunicateBase : ICommunicate
    {
        #region CONSTANT MEMBERS

        // The max possible size of buffers
        protected const int         DEFAULT_BUFFER_LENGTH       = 16384;

        // The min possible size returned by GCU-Reader
        public const int            GCU_MIN_READ_LENGTH         = 14;

        // The min possible size returned by NCU-Reader
        public const int            NCU_MIN_READ_LENGTH         = 12;

        // The min possible size returned by Reader
        public const int            MIN_READ_BUFFER_LENGTH      = 14;

        // The min possible size returned by Reader, for Fingerprint 24-Bytes-Mode
        public const int            MIN_READ_BUFFER_LENGTH24    = 13;

        #endregion // CONSTANT MEMBERS

        #region DEFINE MEMBERS
        /// <summary>
        /// Position.is Get the name of communicate class.
        /// </summary>
        public abstract string             Position { get; }

        /// <summary>
        /// Property - Timeout.is gets or sets read Timeout.
        /// </summary>
        public abstract int                Timeout { get; set; }

        /// <summary>
        /// Method - Equals.is compared resourece and object are the same.
        /// </summary>
        /// <param name="inTarget"></param>
        /// <returns></returns>
        public abstract bool               Equals( string inTarget );

        #endregion // DEFINE MEMBERS
        #region IMPLIMENT MEMBERS
        /// <summary>
        /// Method - Connect.is turn on Communicate channel. 
        /// Before Communicate must do this function.
        /// </summary>
        /// <returns>Connecting Status.</returns>
        public abstract bool               Connect();

        /// <summary>
        /// Method - Close is turn off Communicate channel.
        /// After Communicate must do this function.
        /// </summary>
        public abstract void               Close();

        /// <summary>
        /// Property - IsConnected is get channel status.
        /// </summary>
        public bool                     IsConnected{
            get{ return   this._IsConnected;    }
        }

        /// <summary>
        /// Property - IsTalking is get communication status.
        /// </summary>
        public bool                     IsTalking {
            get{ return   this._IsTalking;      }
        }
        #endregion // IMPLIMEMT MEMBERS
        #region PROTECTED MEMBERS
        /// <summary>
        /// Method - Initialize is do initialization variables.
        /// </summary>
        protected void                  Initialize( int inTimeout ){
            // Initial data
            this.Timeout                            = inTimeout;        // Set timeout value
            Array.Clear( this._WriteBuffer, 0, DEFAULT_BUFFER_LENGTH ); // Clear WRITE data buffer
            Array.Clear( this._ReadBuffer,  0, DEFAULT_BUFFER_LENGTH ); // Clear READ  data buffer
            this._Talking                           = this.RunTalking;  // Set talking memberfunction
            this._AsyncTalking                      = this.Talk;        // Set async talking memberfunction
        }

        /// <summary>
        /// Method - RunTalking is virtual function for 
        /// all kind of COMMUNICATE.
        /// RUN COMMUNICATE by different communicate class.
        /// </summary>
        /// <returns>RET DATA IF read if avaiable, the else NULL<returns>
        protected abstract byte[]       RunTalking();
        #endregion // PROTECTED MEMBERS

        #region INTERFACE MEMBERS

        /// <summary>
        /// Method - Talk.is Write/Read command to/from Device.
        /// </summary>
        /// <param name="buffer">The command buffer.</param>
        /// <param name="offset">The offset in command buffer.</param>
        /// <param name="size">Count of bytes.</param>
        /// <returns></returns>
        public byte[]                   Talk( byte[] buffer, int offset, int size ){
            // Return data
            byte [] ret_data	    = null;
            // A null or empty command returns null without taking the lock or touching the
            // buffers.
            if( null == buffer || 0 == buffer.Length )
            {
                return ret_data;
            }
            // A channel that is not connected also yields null, so callers cannot tell it apart
            // from a timeout.
            if( false == this._IsConnected )
            {
                return ret_data;
            }

            // Is locking or not
            bool bLocked            = false;

            // The lock covers copying into the shared write buffer and the whole exchange, so two
            // synchronous callers never interleave on one port.
            try
            {
                // ENTER
                // Locking
                Monitor.Enter( this._ThisLock, ref bLocked );

                // FORMU DATA BUFFER
                Array.Copy( buffer, offset, this._WriteBuffer, 0, size );
                // RunTalking sends exactly _WriteSize bytes from the start of _WriteBuffer, so
                // this must be set before the call.
                this._WriteSize     = size;

                // ON TALKING
                this._IsTalking	    = true;

                // START COMMUNICATION
                // TALKING ...
                ret_data            = this.RunTalking();
            }
            finally
            {
                // OFF TALKING MARK
                this._IsTalking     = false;

                // EXIT
                // Unlocking
                if( bLocked )
                {
                    Monitor.Exit( this._ThisLock );
                }
            }
            return ret_data;
        }

        /// <summary>
        /// Method - BeginTalk.is Write/Read command to/from Device.
        /// AsyncMode.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        /// <param name="callBack"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual IAsyncResult     BeginTalk( byte[] buffer, int offset, int size, AsyncCallback callBack , object state ){
            // The command is copied now and sent by Talk on a worker thread, under the same lock
            // as a synchronous Talk.
            try
            {
                // FORMU DATA BUFFER
                byte[] ltCommand        = new byte[ size ];
                Array.Copy( buffer, offset, ltCommand, 0, size );
                this._IsTalking	        = true;

                // START COMMUNICATION
                // TALKING ...
                // START TALKING
                return this._AsyncTalking.BeginInvoke( ltCommand, 0, size, callBack, state );
            }
            catch( Exception eexp ){
                // The talking mark is cleared only when starting fails; on success EndTalk clears
                // it.
                this._IsTalking         = false;
                throw eexp;
            }        
        }

        /// <summary>
        /// Method - EndTalk.is get Return value.
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public virtual byte[]           EndTalk( IAsyncResult asyncResult ){
            // CHECK ARGUMENT
            if( null == asyncResult ){
                throw new Exception( "Arggument asyncResult can't be NULL" );
            }

            // ON ENDING TALKING
            try
            {
                // OFF TALKING MARK
                this._IsTalking         = false;

                // GET RESULT
                return this._AsyncTalking.EndInvoke( asyncResult );
            }
            catch( Exception eexp ){
                throw eexp;
            }
        }
        #endregion // SYNC/ASYNC INTERFACE MEMBERS

        #region PRIVATE MEMBERS
        // IMPORTANT : ERROR CODE
        private int ERROR1	    = -1;		// ERR_READER_TIMEOUT
        private int ERROR2	    = -2;		// ERR_DIMENSION_MISMATCH
        private int ERROR3	    = -3;		// ERR_READER_COMM
        private int ERROR4	    = -4;		// ERR_CMD_TIMEOUT
        private int ERROR5	    = -5;		// ERR_READER_READ_TIMEOUT
        private int ERROR6	    = -6;		// ERR_CHECKSUM
        private int ERROR7	    = -7;		// ERR_CMD_NOT_EXEC
        private int ERROR8	    = -8;		// ERR_READ_WRITE
        private int ERROR9	    = -9;		// ERR_OPEN_FAILURE
        private int ERROR10	    = -10;	    // ERR_BUFFER_MISMATCH
        private int ERROR11	    = -11;	    // ERR_NO_MODULE
        private int ERROR12	    = -12;	    // ERR_MODULE_INIT
        private int ERROR13	    = -13;	    // !ERR_MODULE_START;
        private int ERROR14	    = -14;	    // ERR_SERIAL_PORT;
        private int ERROR15	    = -15;	    // ERR_SERIAL_PORT_OPEN;
        private int ERROR16	    = -16;	    // ERR_ILEGALREGION;
        private int ERROR17	    = -17;	    // ERR_MAXSERIALPORT;
        private int ERROR18	    = -18;	    // ERR_INITCOMPORT;
        private int ERROR19	    = -19;	    // ERR_OPENCOMPORT;
        private int ERROR20	    = -20;	    // ERR_OPENUSBPORT;
        private int ERROR21	    = -21;	    // ERR_STARTDIO;
        private int ERROR22	    = -22;	    // ERR_SENT_LENGTH;
        private int ERROR23	    = -23;	    // ERR_RECEIPT_LENGTH;
        private int ERROR24     = -24;      // _ERR_INVALID_INDEX_
        private int ERROR25     = -25;      // _ERR_INVALID_COMMAND_
        private int ERROR26     = -26;      // _ERR_INVALID_MEMORY_
        private int ERROR27     = -27;      // _ERR_INVALID_PARAMETER_
        #endregion // PRIVATE MEMBERS

		#region TOOLS
		/// <summary>
		/// Method - ISafeRange.is get safe value 
		/// between inRange-A and RangeB.
		/// </summary>
		public static int  GetSafeValueEx( int inValue, int inRangeA, int inRangeB )
		{
			// Bounds may come in either order; they are swapped so the lower one is always the
			// minimum.
			if( inRangeB < inRangeA ){
				return GetSafeValue( inValue, inRangeB, inRangeA );
			}
			return GetSafeValue( inValue, inRangeA, inRangeB );
		}

		private static int  GetSafeValue( int inValue, int inMin, int inMax )
		{
			// Values outside the range are clamped, not rejected; for example 12000 against
			// 2500..10000 gives 10000.
			if( inValue < inMin ){
                return inMin;
			}else if( inValue >= inMin && inValue <= inMax ){
				return inValue;
			}else{
				return inMax;
			}
		}

        /// <summary>
        /// Method - CheckReadBuffer is a important fuction.
        /// According raw data to communicate String(do command).
        /// </summary>
        /// <param name="ioStartIndex">Index of STX in buffer.</param>
        /// <param name="ioEndIndex">Index of ETX in buffer.</param>
        /// <returns>According the raw data is right return true, the else return false.</returns>
        protected bool                      CheckReadBuffer(
                                                      ref int       ioStartIndex,
                                                      ref int       ioEndIndex ){
            // CHECKSUM READ BUFFER
            bool	ret_bool	= false;
	        // Fewer than 14 bytes can never hold a whole frame, so no search is done.
	        if( this._ReadSize < MIN_READ_BUFFER_LENGTH ){
		        return ret_bool;
	        }

	        // Search Buffer
	        int i		    = -1;
	        // Only the first 0x91 byte is taken as a frame start; a stray 0x91 earlier in the data
	        // makes the later frame unreachable.
	        int start_index = -1;
	        // 1. Searching STX
	        for( i = 0; i < this._ReadSize; ++ i ){
		        if( STX == this._ReadBuffer[ i ] ){
			        start_index = i;
			        break;
		        }
	        }
	        // No STX
	        if( start_index < 0) {
		        return ret_bool;
            }
            // No ENOUGH bytes after STX
            if ( this._ReadSize - start_index < MIN_READ_BUFFER_LENGTH ){
                return ret_bool;
            }

            // find protocol length
            int length = this._ReadBuffer[start_index + 9] + NCU_MIN_READ_LENGTH;
            // Zero at offset 9 switches to a 16-bit little-endian length at offsets 10 and 11,
            // plus 14; for example 0x34, 0x12 gives 0x1234 + 14.
            if (this._ReadBuffer[start_index + 9] == 0x0)
            {
                int lent = this._ReadBuffer[start_index + 10];
                int lenh = this._ReadBuffer[start_index + 11];
                length = (lenh << 8 | lent) + MIN_READ_BUFFER_LENGTH; //length + 13+ 1
            }

            // Frame not completely received yet
            if( length >= this._ReadSize - start_index ){
                return ret_bool;
            }

	        // The frame is accepted only if an ETX sits exactly at the computed length; no
	        // checksum is checked here.
	        if( start_index != -1 && length != -1 
                && this._ReadBuffer[start_index]				== STX 
                && this._ReadBuffer[start_index + length]	== ETX ){
		        ioStartIndex	= start_index;
		        ioEndIndex	    = start_index+length;
		        ret_bool		= true;
	        }
            return ret_bool;
        }
        /// <summary>
        /// Method - Check read buffer for 24-Channel-Fingerprint Do Command
        /// </summary>
        /// <param name="ioStartIndex"></param>
        /// <param name="ioEndIndex"></param>
        /// <returns></returns>
        protected bool                      CheckReadBuffer24(
                                                      ref int       ioStartIndex,
                                                      ref int       ioEndIndex ){
            // A byte-by-byte state machine over the whole receive buffer; each state consumes one
            // byte, and a frame that passes its CRC sets the result.
            bool ret_bool = false;
            int n = 0;
            int len = 0;
            int header_index = 0;
            // Payload lengths above 1024 are refused, which keeps writes into the local buffer in
            // range.
            int max_len = 0x400;
            byte abyt = 0;
            int state = 0;
            int packet_id = 0;
            int len_check = 0;
            int tmp_byte = 0;
            int calc_check = 0;
            int start_index = 0;
            int len_chk = 0;
            int recv_crc = 0;
            int calc_crc = 0;
            byte[] buffer = new byte[max_len + 1];
            // header_index can grow with every byte, so the 20-byte header array bounds how long a
            // header may be.
            byte[] header = new byte[20];
            int n_chk_pos = 0;
            for (int i = 0; i < _ReadSize; i++)
            {
                abyt = header[header_index] = this._ReadBuffer[i];
                switch (state)
                {
                    case 0:
                        // 0x42 marks a frame start; other bytes are skipped while waiting in state
                        // 0.
                        if (abyt == 0x42)
                        {
                            state = 1;
                            header_index++;
                            start_index = i;
                        }
                        else
                        {
                            header_index = 0;
                        }
                        break;

                    case 1:
                        state = 2;
                        header_index++;
                        break;

                    case 2:
                        packet_id = abyt;
                        state = 3;
                        header_index++;
                        break;

                    // The packet id is little-endian across two bytes and is not used after this.
                    case 3:
                        packet_id += abyt * 0x100;
                        state = 4;
                        header_index++;
                        break;

                    case 4:
                        state = 5;
                        header_index++;
                        break;

                    case 5:
                        state = 6;
                        header_index++;
                        break;

                    case 6:
                        state = 7;
                        header_index++;
                        break;

                    case 7:
                        // This byte is a check on the length that follows, compared as its bitwise
                        // complement.
                        len_check = abyt;
                        state = 8;
                        header_index++;
                        break;

                    case 8:
                        // A non-zero byte is a one-byte length, accepted only when the check byte
                        // equals its complement; for example a length of 0x10 needs a check of
                        // 0xEF.
                        if (abyt != 0)
                        {
                            // If the check fails the state stays at 8, so the next byte is tried
                            // as a length.
                            tmp_byte = (abyt ^ 0xff) & 0xff;
                            if (len_check == tmp_byte)
                            {
                                len = abyt;
                                if (len <= max_len)
                                {
                                    state = 11;
                                    n = 0;
                                    len_chk = NCU_MIN_READ_LENGTH + len;
                                    header_index++;
                                }
                            }
                        }
                        else
                        {
                            // Zero selects a two-byte little-endian length read in states 9 and
                            // 10.
                            state = 9;
                            header_index++;
                        }
                        break;

                    case 9:
                        tmp_byte = abyt;
                        state = 10;
                        header_index++;
                        break;

                    case 10:
                        calc_check = 0;
                        // For two length bytes the check byte is the complement of their XOR; the
                        // length must be 1 to 1024.
                        calc_check = abyt ^ tmp_byte;
                        calc_check = (calc_check ^ 0xff) & 0xff;
                        if (len_check == calc_check)
                        {
                            len = abyt;
                            len <<= 8;
                            len |= tmp_byte;
                            if ((len > 0) && (len <= max_len))
                            {
                                state = 11;
                                n = 0;
                                // The frame is 12 + length bytes with a short length and 14 +
                                // length with a long one.
                                len_chk = MIN_READ_BUFFER_LENGTH + len;
                                header_index++;
                            }
                        }
                        break;

                    case 11:
                        buffer[n++] = abyt;
                        if (n >= len)
                        {
                            state = 12;
                        }
                        break;

                    case 12:
                        // Bytes are skipped until an ETX appears after the payload, so the ETX
                        // need not be adjacent.
                        if (abyt == ETX)
                        {
                            buffer[n] = abyt;
                            state = 13;
                            n_chk_pos = i;
                        }
                        break;

                    case 13:
                        tmp_byte = abyt;
                        state = 14;
                        break;

                    case 14:
                        recv_crc = abyt;
                        recv_crc = recv_crc << 8;
                        recv_crc += tmp_byte;
                        // The CRC covers the frame from its start up to and including the ETX.
                        calc_crc = CRC16.GenCRC16(this._ReadBuffer.Skip(start_index).ToArray(), n_chk_pos + 1 - start_index);
                        // The received CRC is little-endian: the low byte comes first, in state
                        // 13.
                        if (recv_crc == calc_crc)
                        {
                            ioStartIndex = start_index;
                            // The end index is just past the frame, start_index plus its length.
                            ioEndIndex = start_index + len_chk;
                            ret_bool = true;
                        }
                        // After state 14 the machine stays there, so any trailing byte rechecks
                        // the same CRC and can set the result again.
                        break;
                }
            }
            return ret_bool;
        }
        #endregion // TOOLS

        #region CONST MEMBERS
        // Start / end mark of a frame
        private const byte              STX = 0x91;
        private const byte              ETX = 0x03;
        #endregion CONST MEMBERS

        #region MEMBERS
        /// <summary>
        /// Received & Sent DATA BUFFER.
        /// </summary>
        protected byte[]	            _WriteBuffer = new byte[DEFAULT_BUFFER_LENGTH];		// Transport Buffer
        protected byte[]	            _ReadBuffer	 = new byte[DEFAULT_BUFFER_LENGTH];	    // Receive Buffer
        protected int		            _Timeout;					    // TIMEOUT 

        // Is open COM channel or not.
        protected bool		            _IsConnected = false;		    // Is Connected Com channal or not   

        // send buffer
        protected int                   _WriteSize = 0;				    // new size of Send buffer
        protected int		            _ReadSize = 0;				    // new Size of Receive buffer

        // ON TALKING STATUS.
        protected volatile bool         _IsTalking = false;
        /// <summary>
        /// Guards the shared read and write buffers in Talk, which the async path runs through too.
        /// </summary>
        protected object	            _ThisLock = new object();		// LOCK

        // TALKING MEMBERFUNCTION.
        protected TalkingJob	        _Talking;						// CODE BLOCK
        protected Func<byte[], int, int, byte[]> _AsyncTalking;         // CODE BLOCK of BeginTalk
        #endregion MEMBERS
    }
}
