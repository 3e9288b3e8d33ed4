using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Devices that read and write numbered tables in 0x19 frames, answered by 0x91 frames.
    /// </summary>
    public abstract class ADeviceBaseTB : ADeviceBase
    {
        /// <summary>
        /// Reads table inTable; outBuffer gets the reply data.
        /// </summary>
        public bool DoReadTable( int inTable, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode )
        {
            byte[] ltFrame = CAGC1991.sReadEncode( this._Nodeid, this.NextPacketNo(), inTable, this._SAGC );
            return this.TalkFrame( ltFrame, outBuffer, ref outBufSize, ref ioErrorCode );
        }

        /// <summary>
        /// Writes inBufSize bytes of inBuffer to table inTable.
        /// </summary>
        public bool DoWriteTable( int inTable, byte[] inBuffer, int inBufSize, ref int ioErrorCode )
        {
            int ltOutBufSize = 0;
            return this.DoWriteTableEx( inTable, inBuffer, inBufSize, null, ref ltOutBufSize, ref ioErrorCode, false );
        }

        /// <summary>
        /// Writes table inTable (inBuffer may be null when inBufSize is 0); with inReadBack the
        /// frame is a read-write one and outBuffer gets the reply data.
        /// </summary>
        public bool DoWriteTableEx( int inTable, byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode, bool inReadBack )
        {
            if( inBufSize < 0 || ( inBufSize > 0 && ( inBuffer == null || inBuffer.Length < inBufSize ) ) ){
                return this.Fail( NULL_IN_BUFFER, ref ioErrorCode );
            }
            byte[] ltData = new byte[ inBufSize + 1 ];
            ltData[0] = (byte)inTable;
            if( inBufSize > 0 ){
                Array.Copy( inBuffer, 0, ltData, 1, inBufSize );
            }
            byte[] ltFrame = inReadBack ? CAGC1991.sReadWriteEncode( this._Nodeid, this.NextPacketNo(), ltData, this._SAGC )
                                        : CAGC1991.sWriteEncode( this._Nodeid, this.NextPacketNo(), ltData, this._SAGC );
            return this.TalkFrame( ltFrame, inReadBack ? outBuffer : null, ref outBufSize, ref ioErrorCode );
        }
    }
}
