using System;
using System.Threading;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// TCP channel for devices that answer in raw bytes, not frames (the FV-100's Camellia
    /// blocks): a reply is what arrived once the line falls quiet.
    /// </summary>
    public class CRawTcpCommunicate : CTcpCommunicate
    {
        #region CONST MEMBERS
        // The line counts as quiet after this long without a byte
        private const int        QUIET_TIME             = 100;                      // UNIT - ms
        private const int        MIN_SLEEP_TIME         = 10;                       // UNIT - ms
        #endregion // CONST MEMBERS

        public CRawTcpCommunicate( string inHost, int inPort )
            : base( inHost, inPort ){
        }

        public CRawTcpCommunicate( string inHost, int inPort, int inTimeout )
            : base( inHost, inPort, inTimeout ){
        }

        #region PROTECTED MEMBERS
        /// <summary>
        /// Sends the request; returns the bytes that arrived before the line fell quiet, or null
        /// when none came within the timeout.
        /// </summary>
        protected override byte[]           RunTalking(){
            this._ReadSize                  = 0;
            try{
                this._Stream.Write( this._WriteBuffer, 0, this._WriteSize );
                DateTime dtEnd              = DateTime.Now.AddMilliseconds( this._Timeout );
                DateTime dtQuiet            = DateTime.MaxValue;
                while( DateTime.Now < ( this._ReadSize == 0 ? dtEnd : dtQuiet ) && this._ReadSize < DEFAULT_BUFFER_LENGTH ){
                    if( this._Client.Available == 0 ){
                        Thread.Sleep( MIN_SLEEP_TIME );
                        continue;
                    }
                    this._ReadSize         += this._Stream.Read( this._ReadBuffer, this._ReadSize, DEFAULT_BUFFER_LENGTH - this._ReadSize );
                    dtQuiet                 = DateTime.Now.AddMilliseconds( QUIET_TIME );
                }
            }
            catch( Exception ){
                this._IsConnected           = false;
            }
            if( this._ReadSize == 0 ){
                return null;
            }
            byte[] ret_bytes                = new byte[ this._ReadSize ];
            Array.Copy( this._ReadBuffer, ret_bytes, this._ReadSize );
            return ret_bytes;
        }
        #endregion // PROTECTED MEMBERS
    }
}
