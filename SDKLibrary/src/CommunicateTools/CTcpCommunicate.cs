/*
 * Carries request/reply exchanges with a device over one TCP connection. Connect opens the shared
 * _Client and _Stream within the timeout, and CRawTcpCommunicate reuses both. RunTalking sends the
 * bytes staged in _WriteBuffer and collects the reply in _ReadBuffer. It polls until a reply frame
 * is complete, the timeout passes or the buffer fills. Any socket exception clears _IsConnected,
 * so the next Connect builds a new client.
 */
using System;
using System.Net.Sockets;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Channel to a device over TCP (an IP address or host name and a port).
    /// </summary>
    public class CTcpCommunicate : ACommunicateBase
    {
        #region CONST MEMBERS
        private const int        MIN_SLEEP_TIME         = 10;                       // UNIT - ms
        /// <summary>
        /// The Timeout setter keeps values between MIN_TIMEOUT_TICK and this bound.
        /// </summary>
        private const int        MAX_TIMEOUT_TICK       = 60000;                    // UNIT - ms
        private const int        MIN_TIMEOUT_TICK       =   100;                    // UNIT - ms
        /// <summary>
        /// Used by the constructor that takes no timeout.
        /// </summary>
        private const int        DEFAULE_TIMEOUT_TICK   =  5000;                    // UNIT - ms
        #endregion // CONST MEMBERS

        #region MEMBERS
        private string           _Host;                                             // IP or host name
        private int              _Port;                                             // TCP port
        /// <summary>
        /// Created anew by each Connect that is not already connected.
        /// </summary>
        protected TcpClient      _Client;
        protected NetworkStream  _Stream;
        #endregion MEMBERS

        #region CONTRUCT & DESTORY
        public CTcpCommunicate( string inHost, int inPort ){
            Initialize( inHost, inPort, DEFAULE_TIMEOUT_TICK );
        }

        public CTcpCommunicate( string inHost, int inPort, int inTimeout ){
            Initialize( inHost, inPort, inTimeout );
        }

        /// <summary>
        /// Closes the socket if the object is dropped without Close.
        /// </summary>
        ~CTcpCommunicate(){
            this.Close();
        }

        private void            Initialize( string inHost, int inPort, int inTimeout ){
            base.Initialize( inTimeout );
            this._Host          = inHost;
            this._Port          = inPort;
        }
        #endregion // CONSTRUCT & DESTORY

        #region IMPLIMENT MEMBERS
        /// <summary>
        /// Method - Position.is get "host:port".
        /// </summary>
        public override string              Position {
            get{ return (this._Host + ":" + this._Port.ToString( )); }
        }

        /// <summary>
        /// Method - Timeout.is get and set time out value; out-of-range values are clamped.
        /// </summary>
        public override int                 Timeout {
            get{ return this._Timeout;        }
            set{ this._Timeout  = GetSafeValueEx(
                                        value, MIN_TIMEOUT_TICK, MAX_TIMEOUT_TICK );
            }
        }

        public override bool                Equals( string inTarget ){
            // Matching ignores case, so "HOST:4001" equals a channel to "host:4001".
            return string.Compare( this.Position, inTarget, StringComparison.OrdinalIgnoreCase ) == 0;
        }

        /// <summary>
        /// Method - Connect.is open the TCP connection within the timeout.
        /// </summary>
        public override bool                Connect() {
            // An open channel is reused as it is; no second socket is made.
            if( false != this._IsConnected ){
                return true;
            }
            try{
                this._Client                = new TcpClient();
                // Wait returns false when the timeout ends first, and closing the client drops the
                // pending attempt.
                if( !this._Client.ConnectAsync( this._Host, this._Port ).Wait( this._Timeout ) ){
                    this._Client.Close();
                    return false;
                }
                // Sends short request frames at once rather than holding them back to batch them.
                this._Client.NoDelay        = true;
                this._Stream                = this._Client.GetStream();
                this._IsConnected           = true;
            }
            catch( Exception ){
                // Refused connections and failed host lookups end here and give false.
                this._IsConnected           = false;
            }
            return this._IsConnected;
        }

        public override void                Close(){
            // The flag is cleared first, so even if closing throws, the next Connect starts
            // afresh.
            this._IsConnected   = false;
            try
            {
                if( this._Client != null ){
                    this._Client.Close();
                }
            }
            catch( Exception ){
            }
        }
        #endregion // IMPLIMENT MEMBERS

        #region PROTECTED MEMBERS
        /// <summary>
        /// Sends the request and reads until a whole reply frame of either family has come, or
        /// returns null when the timeout passes first.
        /// </summary>
        protected override byte[]           RunTalking(){
            byte[]  ret_bytes	            = null;
            try{
                // Bytes left over from an earlier exchange are dropped.
                while( this._Client.Available > 0 ){
                    this._Stream.Read( this._ReadBuffer, 0, DEFAULT_BUFFER_LENGTH );
                }
                this._Stream.Write( this._WriteBuffer, 0, this._WriteSize );
            }
            catch( Exception ){
                // A failed send gives null without waiting for a reply.
                this._IsConnected           = false;
                return ret_bytes;
            }
            // Without this, the 0x42 test below could see a first byte left behind by the drain.
            Array.Clear( this._ReadBuffer, 0, DEFAULT_BUFFER_LENGTH );
            this._ReadSize		            = 0;

            int     n_head                  = -1;
            int     n_tail                  = -1;
            int     n_count                 = 0;
            DateTime dtEnd                  = DateTime.Now.AddMilliseconds( this._Timeout );
            // Stops when a frame is found, on timeout, or once DEFAULT_BUFFER_LENGTH bytes are
            // held.
            while( n_count == 0 && DateTime.Now < dtEnd && this._ReadSize < DEFAULT_BUFFER_LENGTH ){
                try{
                    if( this._Client.Available == 0 ){
                        System.Threading.Thread.Sleep( MIN_SLEEP_TIME );
                        continue;
                    }
                    this._ReadSize         += this._Stream.Read( this._ReadBuffer, this._ReadSize, DEFAULT_BUFFER_LENGTH - this._ReadSize );
                }
                catch( Exception ){
                    this._IsConnected       = false;
                    break;
                }
                // A 0x42 frame is CRC-checked by CheckReadBuffer24, whose tail is just past the frame.
                if( this.CheckReadBuffer24( ref n_head, ref n_tail ) && n_head < n_tail ){
                    // For example, head 0 and tail 30 give 30 bytes.
                    n_count                 = n_tail - n_head;
                }
                else if( this._ReadBuffer[0] != 0x42 && this.CheckReadBuffer( ref n_head, ref n_tail ) ){
                    // This check's tail is the frame's last byte, hence the +1: head 0 and tail 9
                    // give 10 bytes.
                    n_count                 = n_tail - n_head + 1;
                }
            }
            // No frame means timeout, a full buffer or a read error, and the caller gets null.
            if( n_count > 0 ){
                ret_bytes                   = new byte[ n_count ];
                Array.Copy( this._ReadBuffer, n_head, ret_bytes, 0, n_count );
            }
            return ret_bytes;
        }
        #endregion // PROTECTED MEMBERS
    }
}
