/*
 * Device class for one node on a shared ICommunicate channel. Construction hands the channel and
 * node id to the base class, and the finalizer hands teardown back to it. The finger methods
 * forward to the base table read or write with a fixed table number.
 */
using System;

namespace SDKLibrary.CommunicateTools
{
    public class CDeivceFM800 : ADeviceBase2442
    {//裝置模組
        #region CONSTRUCT & DESTORY
        //
		// 建構及初始化
		//
		public CDeivceFM800( ICommunicate inCommunicate , int inNodeid )
		{
			this.Initialize( inCommunicate , inNodeid );
		}

		/// <summary>
		/// Runs only when the garbage collector finalizes the object, so base teardown happens at
		/// that point rather than at a fixed place in the caller's flow.
		/// </summary>
		~CDeivceFM800(){
			this.Terminate();
		}

        private void Initialize( ICommunicate inCommunicate , int inNodeid )
		{
			// INIT PORT/NODEID
            this.InitializeBase( inCommunicate , inNodeid );
		}

		private void Terminate( ){
			this.TerminateBase();
		}
        #endregion // CONSTRUCT & DESTORY

        #region PUBLIC METHODS

        public override bool DoGetDateTime(Byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return true;
        }

        public override bool DoSetDateTime(Byte[] inBuffer, ref int ioErrorCode)
        {
            return true;
        }

        public bool DoDelCaptureFinger(Byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            Byte[] outData = null;
            int outSize = 0;
            // A null out buffer and a local zero size are passed, so the caller sees only the bool
            // result and ioErrorCode, never reply data.
            return this.DoWriteTable(0x4A, inBuffer, inBufSize, outData, ref outSize, ref ioErrorCode);
        }

        public bool DoSetCaptureFinger1(Byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            Byte[] outData = null;
            int outSize = 0;
            return this.DoWriteTable(0x4B, inBuffer, inBufSize, outData, ref outSize, ref ioErrorCode);
        }

        public bool DoSetCaptureFinger2(Byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            Byte[] outData = null;
            int outSize = 0;
            return this.DoWriteTable(0x4C, inBuffer, inBufSize, outData, ref outSize, ref ioErrorCode);
        }

        /// <summary>
        /// Reads table 0x4A, the same table number that DoDelCaptureFinger writes. outBufSize
        /// passes through by reference.
        /// </summary>
        public bool DoGetFinger_Data(Byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return this.DoReadTable(0x4A, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        #endregion // PUBLIC METHODS
         
    }
}
