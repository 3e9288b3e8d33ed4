using System;
using SDKLibrary;     // 因為在 SDK中，要能夠在函式中讓  SDK 內的 object 被其他來自 SDK 的其他 object 取用。

using SDKLibrary.CommunicateTools;    // for CHDE200_DLL, IDeviceAGC

namespace SDKLibrary
{
	/// <summary>
	/// Writes a large block in pieces of at most 512 bytes. The constructor used decides which
	/// members are set: the IDeviceAGC one is needed for SetTable, and the handle/node one for the
	/// Hde200 variants.
	/// </summary>
	public class GcuMakeSetTableData
	{
		#region "Variable"

        private uint _handle;
		private IDeviceAGC _MyDeviceAGC;
        /// <summary>
        /// -1 until the handle/node constructor sets it, so the Hde200 methods need that
        /// constructor.
        /// </summary>
        private int _noid = -1;

		#endregion
	
		#region "Method"

		/// <summary>
		/// 根據TDeviceAGC類別物件來初使化
		/// </summary>

        public GcuMakeSetTableData(IDeviceAGC inMyDeviceAGC)
		{
			this._MyDeviceAGC = inMyDeviceAGC;

        }

        /// <summary>
        /// 根據事先regist.open過的handle，和其device的loop來初使化
        /// </summary>

        public GcuMakeSetTableData(uint inhandle, int inNoid)
        {
            this._handle = inhandle;
            this._noid = inNoid;
        }

        /// <summary>
		/// GcuMakeSetTableData類別物件中的函數屬性，實作Set table的功能
		/// </summary>
		/// <param name="MemPos" type="System.Int32">
		///     <para>
		/// The number of start position you want to write.
		///     </para>
		/// </param>
		/// <param name="WriteLen" type="System.Int32">
		///     <para>
		/// The number of byte you want to write.
		///     </para>
		/// </param>
		/// <param name="AData" type="System.Byte[]">
		///     <para>
		/// The data byte array.
		///     </para>
		/// </param>
		/// <returns>
		/// 每次寫入是否都成功
		/// </returns>

        public bool SetTableHde200(int MemPos, int WriteLen, byte[] AData, ref int ErrorCode)
        {
           
            int AErrorCode = -1;
            bool ret = false;


            int slice = 512;
            // The scratch buffer is reused for every piece. The final short piece passes upCount,
            // so leftover bytes from the previous piece are not sent.
            byte[] ASet = new byte[slice];
            // For example, 1300 bytes give 2 full pieces of 512 and a last piece of 276, written
            // at MemPos, MemPos+512 and MemPos+1024.
            int div = WriteLen / slice;
            int start_pos = MemPos;                         //剩餘的IN進來的start_pos

            for (int j = 0; j < div; j++)
            {
                Array.ConstrainedCopy(AData, j * slice, ASet, 0, slice);
               
                AErrorCode = CHDE200_DLL.SetTable(_noid, start_pos, ASet, ASet.Length, _handle, 3000);
                // The first failed piece stops the write, with its error code.
                ret = (AErrorCode==0)?true:false;
                if (!ret)
                {
                    ErrorCode = AErrorCode;
                    return ret;
                }

                start_pos += slice;
            }

            int upCount = WriteLen - div * slice;
            // When WriteLen is 0, nothing is sent and the method returns false with ErrorCode -1.
            if (upCount > 0)
            {
                Array.ConstrainedCopy(AData, div * slice, ASet, 0, upCount);
                AErrorCode = CHDE200_DLL.SetTable(_noid, start_pos, ASet, upCount, _handle, 3000);
                ret = (AErrorCode == 0) ? true : false;
            }
            ErrorCode = AErrorCode;
           return ret;
        }
        
        
        public bool SetTableHde200N(int MemPos, int WriteLen, byte[] AData, ref int ErrorCode)
        {
            int AErrorCode = -1;
            bool ret = false;


            int slice = 512;
            byte[] ASet = new byte[slice];
            int div = WriteLen / slice;
            int start_pos = MemPos;                         //剩餘的IN進來的start_pos

            for (int j = 0; j < div; j++)
            {
                Array.ConstrainedCopy(AData, j * slice, ASet, 0, slice);

                AErrorCode = CHDE200_DLL.SetTable(_noid, start_pos, ASet, ASet.Length, _handle, 3000);
                // Same chunking as SetTableHde200, sent through the same CHDE200_DLL.SetTable; the
                // first failed piece stops the write.
                ret = (AErrorCode == 0) ? true : false;
                if (!ret)
                {
                    ErrorCode = AErrorCode;
                    return ret;
                }

                start_pos += slice;
            }

            int upCount = WriteLen - div * slice;
            if (upCount > 0)
            {
                Array.ConstrainedCopy(AData, div * slice, ASet, 0, upCount);
                AErrorCode = CHDE200_DLL.SetTable(_noid, start_pos, ASet, upCount, _handle, 3000);
                ret = (AErrorCode == 0) ? true : false;
            }
            ErrorCode = AErrorCode;
            return ret;
        }
		#endregion

        public bool SetTable(int MemPos,int WriteLen,byte[] AData, ref int ErrorCode)
        {
            bool ret = false;
            // The 4-byte header (offset LE, then length LE) is followed by up to 512 data bytes.
            // The whole 516 bytes are passed each time, even for a short last piece.
            byte[] ASet = new byte[516]; // 512 + 2 + 2 = 516
            int div = WriteLen / 512;
				int start_pos = MemPos;//剩餘的IN進來的start_pos

				for (int j = 0; j < div; j++)
				{
					ASet[0]=(byte) (start_pos & 0xFF);
					ASet[1]=(byte) (start_pos >> 8);
					ASet[2]=0;
					// A length of 0x0200 little-endian means 512 bytes for each full piece.
					ASet[3]=0x02;
					Array.ConstrainedCopy(AData,j*512,ASet,4,512); // 每次複製 512 bytes，起點依 j 遞移
                    // The first failed piece stops the write, leaving its error code.
                    ret = _MyDeviceAGC.DoSetTable(ASet, ref ErrorCode);
                    if (!ret) return ret;
					start_pos += 512;
				}

				int upCount = WriteLen - div*512;//最後一個packet有幾byte
				if(upCount > 0)
				{
					ASet[0]=(byte) (start_pos & 0xFF);
					ASet[1]=(byte) (start_pos >> 8);
					ASet[2]=(byte) (upCount & 0xFF);
					ASet[3]=(byte) (upCount >> 8);
					// Bytes after upCount in ASet still hold data from the previous piece; the
					// length field tells the device how many bytes are valid.
					Array.ConstrainedCopy(AData,div*512,ASet,4,upCount);
					ret = _MyDeviceAGC.DoSetTable(ASet,ref ErrorCode);
				}
            return ret;
        }
    }
}
