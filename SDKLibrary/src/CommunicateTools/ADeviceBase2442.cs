using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Devices of the 24-byte mode: 0x24 requests answered by 0x42 frames, handed back whole.
    /// </summary>
    public abstract class ADeviceBase2442 : ADeviceBase
    {
        // Offsets in a 0x42 reply frame
        private const int REPLY_STATUS_OFFSET  = 6;

        /// <summary>
        /// Reads table inTable; outBuffer gets the whole reply frame.
        /// </summary>
        public bool DoReadTable( int inTable, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            byte[] ltFrame = CAGC1991.sReadEncode24( this._Nodeid, this.NextPacketNo(), inTable );
            return this.TalkFrame24( ltFrame, outBuffer, ref outBufSize, ref ioErrorCode );
        }

        /// <summary>
        /// Writes inBufSize bytes of inBuffer to table inTable; outBuffer (when given) gets the
        /// whole reply frame.
        /// </summary>
        public bool DoWriteTable( int inTable, byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            if( inBufSize < 0 || inBufSize > 254 || ( inBufSize > 0 && ( inBuffer == null || inBuffer.Length < inBufSize ) ) ){
                return this.Fail( NULL_IN_BUFFER, ref ioErrorCode );
            }
            byte[] ltData = new byte[ inBufSize + 1 ];
            ltData[0] = (byte)inTable;
            if( inBufSize > 0 ){
                Array.Copy( inBuffer, 0, ltData, 1, inBufSize );
            }
            byte[] ltFrame = CAGC1991.sWriteEncode24( this._Nodeid, this.NextPacketNo(), ltData );
            return this.TalkFrame24( ltFrame, outBuffer, ref outBufSize, ref ioErrorCode );
        }

        private bool TalkFrame24( byte[] inFrame, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            byte[] ltReply = this.TalkReply( inFrame, 0x42, ACommunicateBase.MIN_READ_BUFFER_LENGTH24, REPLY_STATUS_OFFSET, ref ioErrorCode );
            return ltReply != null && this.CopyReply( ltReply, 0, ltReply.Length, outBuffer, ref outBufSize, ref ioErrorCode );
        }
    }
}
