/*
 * Exposes operations on a RAC-340 family controller as static calls that return an integer status:
 * 0 on success, a fixed negative code for local failures, or the error code the device object
 * reports. Each operation has two overloads. The handle overload resolves the communication tool
 * registered for that handle, sets its timeout, and wraps it in a new CDeviceRAC340 for the node
 * on every call. The address overload opens a channel, runs the handle overload only if opening
 * returned 0, and then closes the channel. Parameter memory is read and written in bounded chunks,
 * and the two string tables turn device type bytes into model names and decide which models are
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommLibrary;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// RAC340相關溝通
    /// </summary>
    public static class SYRANOR340DLL
    {
        /// <summary>
        /// (RAC340)Device Type List
        /// </summary>
        public static readonly string[] DEVICE_LIST = new string[] { 
            "RAC-340PM", 
            "RAC-340PE", 
            "RAC-520PM", 
            "RAC-520PE", 
            "Undefined",
            "SHR-100",
            "RAC-920PM",
            "RAC-920PE",
            "RAC-820PM",
            "RAC-820PE",
            "Unknow"
        };
        /// <summary>
        /// (RAC340)Allow Device Type List
        /// </summary>
        public static readonly string[] DEVICE_TYPE_LIST = new string[] { 
            "RAC-340", 
            "RAC-520", 
            "RAC-820",
            "RAC-920",
            "SHR-100"
        };

        /// <summary>
		/// 開啟連線
		/// </summary>
		/// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="outHandle"></param>
        /// <returns></returns>
        public static int OpenChannel(string inAddress, int inPort, ref uint outHandle)
        {
            // Channels are opened and closed through SYRANOR2400DLL, so the handle returned here
            // is the one GetDeviceObjectByHandle later resolves through
            // SYRANOR2400DLL.GetCommunicateTool_ByHandle.
            return SYRANOR2400DLL.OpenChannel(inAddress, inPort, ref outHandle);
        }

        /// <summary>
		/// 關閉連線
		/// </summary>
		/// <param name="inHandle"></param>
        /// <returns></returns>
        public static int CloseChannel(uint inHandle)
        {
            return SYRANOR2400DLL.CloseChannel(inHandle);
        }

        /// <summary>
        /// Polling
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inPrevRecord"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outRecord"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int Polling(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                // -1004 means no communication tool could be found for inHandle, and every handle
                // overload in this class returns this same code for that case.
                return -1004;
            }

            int tErrorCode = 0;
            int tRetLen = 0;
            // DoPolling writes the reply straight into the caller's outBuffer, and on failure the
            // device's own error code is passed back unchanged.
            if (tRAC340.DoPolling(inPrevRecord, outBuffer, ref tRetLen, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                // The first byte of the reply is reported as outRecord, the same byte that
                // PollingEx reads as the event count.
                outRecord = outBuffer[0];
                return 0;
            }
        }

        /// <summary>
        /// Polling Event;
        /// outBuffer每筆事件佔72位元組,以索引值作為識別方式
        /// 索引12 : 時間字串(yyyy/MM/dd HH:mm:ss)
        /// 索引32 : 感應卡號
        /// 索引52 : 節點編號(十進位)
        /// 索引62 : 事件(十六進位)
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inPrevRecord"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outRecord"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int PollingEx(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            // The reply is read into a private 256-byte buffer so it can be parsed into fixed
            // 72-byte text records in outBuffer.
            byte[] _temp = new byte[256];
            Array.Clear(_temp, 0, _temp.Length);
            int tErrorCode = 0;
            int tRetLen = 0;
            if (tRAC340.DoPolling(inPrevRecord, _temp, ref tRetLen, ref tErrorCode) == false)
            {
                return tErrorCode;
            }

            // Layout as parsed: byte 0 holds the event count, and each event then begins with its
            // own length byte, followed by a length/event pair of bytes, six time bytes, and the
            // card characters.
            int nEventCount = _temp[0];
            int nDataNowIndex = 1;
            int nParsedCount = 0;
            for (int i = 0; i < nEventCount; ++i)
            {
                //事件長度、鎖號、事件及時間需完整位於接收緩衝內,且輸出緩衝需容納整筆72位元組
                if (nDataNowIndex + 9 > _temp.Length || outBuffer == null || (i * 72) + 72 > outBuffer.Length)
                {
                    // Stopping here leaves outRecord equal to the number of records actually
                    // written, which may be fewer than the count in byte 0.
                    break;
                }

                // The event length counts from the byte after the length byte, because
                // nDataNowIndex has already moved past it when it is added at the end; for example
                // 1+1+6+2 card bytes gives a length of 10.
                int nEventTotalLen = _temp[nDataNowIndex];
                nDataNowIndex += 1;

                long nAddr = inNodeID;
                int nOffset = 0;
                // The high nibble of the first event byte is used as the number of card
                // characters; for example 0x35 gives 3.
                int nLockID = (_temp[nDataNowIndex + nOffset] & 0xF0) >> 4;
                nOffset += 1;
                // Only the low nibble of the second byte is kept as the event code, so 0x4A
                // becomes 10.
                int nEvent = (_temp[nDataNowIndex + nOffset] & 0x0F);
                nOffset += 1;
                int nTMIndex = nDataNowIndex + nOffset;
                // The six bytes starting just after the two header bytes are turned into a
                // DateTime by ADeviceBase.GetTimeFrom6Bytes.
                DateTime RecDT = ADeviceBase.GetTimeFrom6Bytes(_temp[nTMIndex], _temp[nTMIndex + 1], _temp[nTMIndex + 2], _temp[nTMIndex + 3], _temp[nTMIndex + 4], _temp[nTMIndex + 5]);
                nOffset += 6;//輸迄時間長度六個位元
                // The card length is clipped to what the event's declared length leaves after its
                // 8 header bytes; a length of 9 with a nibble of 3 gives 1 character, and a
                // negative result leaves the card ID empty.
                nLockID = ((nEventTotalLen - nOffset) < nLockID)? (nEventTotalLen - nOffset) : nLockID;
                int nCardIndex = nDataNowIndex + nOffset;
                // The card length is also clipped to the end of the 256-byte buffer, so a large
                // declared length cannot read past it.
                nLockID = ((_temp.Length - nCardIndex) < nLockID) ? (_temp.Length - nCardIndex) : nLockID;
                string strCardID = "";
                for (int kk = 0; kk < nLockID; kk++)
                {
                    // Each byte becomes one char. ASCII encoding at the copy below turns any byte
                    // above 0x7F into '?'.
                    strCardID += Convert.ToChar(_temp[nCardIndex + kk]);
                }
                nOffset += nLockID;

                // The next event is found from the declared length, not from nOffset, so clipping
                // the card text does not shift where the next event starts.
                nDataNowIndex += nEventTotalLen;

                // The record is zeroed first, so shorter strings leave zero padding before the
                // next field.
                Array.Clear(outBuffer, i * 72, 72);

                // The 19-character timestamp at record offset 12 ends before the card field at 32.
                string strRecDT = RecDT.ToString("yyyy/MM/dd HH:mm:ss");
                byte[] byRecDT = System.Text.Encoding.ASCII.GetBytes(strRecDT);
                Array.Copy(byRecDT, 0, outBuffer, (i * 72) + 12, byRecDT.Length);
                
                byte[] byCardID = System.Text.Encoding.ASCII.GetBytes(strCardID);
                // The card text is at most 15 characters, because it comes from a nibble, so it
                // stays before the node field at 52.
                Array.Copy(byCardID, 0, outBuffer, (i * 72) + 32, byCardID.Length);

                // The node field is written as decimal text from inNodeID, not from the reply; for
                // example node 12 becomes "12".
                string strAddrDecimal = nAddr.ToString("D"); //Decimal
                byte[] byAddrDecimal = System.Text.Encoding.ASCII.GetBytes(strAddrDecimal);
                Array.Copy(byAddrDecimal, 0, outBuffer, (i * 72) + 52, byAddrDecimal.Length);

                // The event code is written as two uppercase hex digits, for example 10 becomes
                // "0A", at record offset 62.
                string strEvent = nEvent.ToString("X2");
                byte[] byEvent = System.Text.Encoding.ASCII.GetBytes(strEvent);
                Array.Copy(byEvent, 0, outBuffer, (i * 72) + 62, byEvent.Length);

                ++nParsedCount;
            }
            // outRecord is the number of 72-byte records filled, counted during parsing.
            outRecord = nParsedCount;
            return 0;
        }

        /// <summary>
        /// 取得時間
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outDateTime"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetDateTime(int inNodeID, ref DateTime outDateTime, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }


            int tErrorCode = 0;
            // DoGetDateTime fills outDateTime only through the device object, and a false result
            // returns the device's error code.
            if (tRAC340.DoGetDateTime(ref outDateTime, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得時間
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outDateTime"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetDateTime(string inAddress, int inPort, int inNodeID, ref DateTime outDateTime, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            // A nonzero open result skips the operation and becomes the return value.
            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = GetDateTime(inNodeID, ref outDateTime, tHandle, inTimeout);
            }

            // CloseChannel runs whether or not OpenChannel succeeded, and its result is ignored,
            // so the caller sees the open result or the operation result.
            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 設定時間
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inDateTime"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetDateTime(int inNodeID, DateTime inDateTime, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            int tErrorCode = 0;
            // The DateTime is handed to the device object as is, and any range or format handling
            // happens there.
            if (tRAC340.DoSetDateTime(inDateTime, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 設定時間
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inDateTime"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetDateTime(string inAddress, int inPort, int inNodeID, DateTime inDateTime, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = SetDateTime(inNodeID, inDateTime, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 讀取參數_緩存
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="outBuffer"></param>
        /// <param name="ioLength"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int ReadParameterSeep(int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, uint inHandle, int inTimeout)
        {
            // -4005 is returned before any device lookup when there is nowhere to copy into or no
            // byte count was asked for.
            if (outBuffer == null || outBuffer.Length <= 0 || ioLength <= 0)
            {
                return -4005;
            }

            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);

            if (tRAC340 == null)
            {
                return -1004;
            }

            int tErrorCode = 0;

            // ioLength is both input and output: on entry it is the requested count, then it is
            // reset to 0 and grows with each copied chunk, so on error it holds the bytes read so
            // far.
            int tTargetLength = ioLength;
            int tBufferLength = outBuffer.Length;
            int tStartIndex = inOffset;
            int tEndIndex = inOffset + tTargetLength;
            ioLength = 0;
            int tLoopCount = 0;

            // The loop ends on error, when the requested range is covered, when outBuffer is full,
            // or after 128 chunks, which caps one call at 128 × 64 = 8192 bytes.
            while (tErrorCode == 0 && tStartIndex < tEndIndex && ioLength < tBufferLength && tLoopCount < 128)
            {
                int tNowLen = tStartIndex - inOffset;
                // Chunks are at most 64 bytes; a request of 150 bytes gives chunks of 64, 64 and
                // 22.
                int nLen = (tTargetLength - tNowLen) > 64 ? 64 : (tTargetLength - tNowLen);
                //0x01-Read SEEPROM 1024 Bytes , 0x00-Offset
                byte[] tCommand = new byte[] { 0x01, (byte)(nLen), (byte)(tStartIndex & 0xFF), (byte)((tStartIndex & 0xFF00) >> 8) };

                int tRetLen = 0;
                // The 68-byte reply buffer holds a full 64-byte chunk plus the header bytes, and
                // data is taken from index 2 onward.
                byte[] tRetBuffer = new byte[64 + 4];
                int tReadError = 0;
                if (nLen <= 0 || tRAC340.DoReadSeep(tCommand, tRetBuffer, ref tRetLen, ref tReadError) == false)
                {
                    tErrorCode = tReadError;
                    break;
                }
                else
                {
                    // The payload is the reply length minus 2 header bytes, capped at the room
                    // left in outBuffer; a 66-byte reply with 40 bytes of room copies 40.
                    int nCopyLen = (tRetLen - 2) < (tBufferLength - tNowLen) ? (tRetLen - 2) : (tBufferLength - tNowLen);
                    if (nCopyLen <= 0)
                    {
                        // -5004 covers a reply with no payload or a full outBuffer, and it ends
                        // the loop instead of asking for the same offset again.
                        tErrorCode = -5004;
                        break;
                    }

                    Array.Copy(tRetBuffer, 0x02, outBuffer, tNowLen, nCopyLen);
                    ioLength = tNowLen + nCopyLen;
                    // The offset moves by the bytes actually received, so after a short reply the
                    // next request continues where the data stopped.
                    tStartIndex += nCopyLen;
                }

                ++tLoopCount;
            }

            return tErrorCode;
        }

        /// <summary>
        /// 讀取參數_緩存
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="outBuffer"></param>
        /// <param name="ioLength"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int ReadParameterSeep(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = ReadParameterSeep(inNodeID, inOffset, outBuffer, ref ioLength, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 取得版本
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outVersion"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetVersion(int inNodeID, ref string outVersion, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            //0x01-Read SEEPROM 1024 Bytes , 0x00-Offset
            byte[] tCommand = new byte[] { 0x01, 0x04, 0x00, 0x00 };

            int tRetLen = 0;
            // The version is read as 4 bytes of parameter memory at offset 0, with a 6-byte reply
            // where byte 2 is the device type, byte 3 the major version and byte 4 the minor
            // version.
            byte[] tRetBuffer = new byte[6];
            int tErrorCode = 0;
            if (tRAC340.DoReadSeep(tCommand, tRetBuffer, ref tRetLen, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                int nDeviceTypeIndex = tRetBuffer[2];
                // Type bytes up to the second-to-last index map directly; any other value maps to
                // the final "Unknow" entry. So 5 gives "SHR-100" and 12 gives "Unknow".
                nDeviceTypeIndex = (0 <= nDeviceTypeIndex && nDeviceTypeIndex <= DEVICE_LIST.Length - 2) ? nDeviceTypeIndex : (DEVICE_LIST.Length - 1);
                if (tRetLen >= 6)
                {
                    // The major version is shown in decimal and the minor in two hex digits; bytes
                    // 2=0, 3=2 and 4=0x15 give "2.15 , RAC-340PM".
                    outVersion = string.Format("{0}.{1} , {2}", new Object[] { tRetBuffer[3].ToString(), tRetBuffer[4].ToString("X2"), DEVICE_LIST[nDeviceTypeIndex] });
                }
                else
                {
                    // A short reply still returns 0, and the text reports the reply length instead
                    // of a version.
                    outVersion = string.Format("Return Length of Version Data: {0}", new Object[] { tRetLen });
                }
                return 0;
            }
        }

        /// <summary>
        /// 取得版本
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outVersion"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetVersion(string inAddress, int inPort, int inNodeID, ref string outVersion, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = GetVersion(inNodeID, ref outVersion, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 初始化防折線
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int InitAntiMark(int inNodeID, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            int tErrorCode = 0;
            if (tRAC340.DoInitAntiMark(ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 初始化防折線
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int InitAntiMark(string inAddress, int inPort, int inNodeID, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = InitAntiMark(inNodeID, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 取得記憶體統計資訊
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outCardAmount"></param>
        /// <param name="outRecAmount"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int MeM_Stat(int inNodeID, ref int outCardAmount, ref int outRecAmount, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            int tRetCount = 0;
            byte[] tRetBuffer = new byte[8];

            int tErrorCode = 0;
            if (tRAC340.DoMeM_Stat(tRetBuffer, ref tRetCount, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                // Both counters need reply bytes 1 to 4, so fewer than 5 bytes returns -1103.
                if (tRetCount < 5)
                {
                    return -1103;
                }

                // Both counts are little-endian 16-bit values: bytes 1–2 hold the card count and
                // bytes 3–4 the record count, so 0x10, 0x02 gives 528.
                outCardAmount = (tRetBuffer[2] << 8) | (tRetBuffer[1]);
                outRecAmount = (tRetBuffer[4] << 8) | (tRetBuffer[3]);

                return 0;
            }
        }

        /// <summary>
        /// 取得記憶體統計資訊
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outCardAmount"></param>
        /// <param name="outRecAmount"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int MeM_Stat(string inAddress, int inPort, int inNodeID, ref int outCardAmount, ref int outRecAmount, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = MeM_Stat(inNodeID, ref outCardAmount, ref outRecAmount, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 寫入參數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int WriteParameterSeep(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            if (inBuffer == null || inBuffer.Length <= 0)
            {
                // -4004 is returned for a null or empty buffer, before any device lookup.
                return -4004;
            }

            // inBufSize is capped at the array length.
            inBufSize = (inBufSize > inBuffer.Length) ? inBuffer.Length : inBufSize;

            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);

            if (tRAC340 == null)
            {
                return -1004;
            }

            int tErrorCode = 0;
            //1024byte分多次寫入
            int tStartIndex = inOffset;
            // A zero or negative inBufSize makes the end not greater than the start, so nothing is
            // written and 0 is returned.
            int tEndIndex = inOffset + inBufSize;
            int tLoopCount = 0;

            // At most 128 chunks are sent; a chunk is never more than 32 bytes, so one call covers
            // at most 4096 bytes.
            while (tErrorCode == 0 && tStartIndex < tEndIndex && tLoopCount < 128)
            {
                // Each chunk stops at the next 32-byte boundary of the device address. A write of
                // 40 bytes at offset 20 is sent as 12 bytes, then 28.
                int nWriteLen = (32 - (tStartIndex % 32));
                int tNowLen = tStartIndex - inOffset;
                int nLen = (inBufSize - tNowLen) > nWriteLen ? nWriteLen : (inBufSize - tNowLen);

                // The command is 4 header bytes (0x01, length, offset low, offset high) followed
                // by the chunk's data.
                byte[] tCommand = new byte[nLen + 4];
                tCommand[0] = 0x01;
                tCommand[1] = (byte)nLen;
                tCommand[2] = (byte)(tStartIndex & 0xFF);
                tCommand[3] = (byte)((tStartIndex & 0xFF00) >> 8);
                Array.Copy(inBuffer, tNowLen, tCommand, 0x04, nLen);


                int tWriteError = 0;
                if (nLen <= 0 || tRAC340.DoWriteSeep(tCommand, ref tWriteError) == false)
                {
                    tErrorCode = tWriteError;
                    break;
                }

                // The offset advances only after DoWriteSeep succeeds, so an error leaves
                // tStartIndex at the first chunk that was not written.
                tStartIndex += nLen;
                ++tLoopCount;
            }

            return tErrorCode;
        }

        /// <summary>
        /// 寫入參數
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int WriteParameterSeep(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = WriteParameterSeep(inNodeID, inOffset, inBuffer, inBufSize, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 寫入連線保持狀態時間
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inMinute"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int WriteKeepOpenTime(string inAddress, int inPort, int inNodeID, int inMinute, int inTimeout)
        {
            // Minutes are converted to seconds and written as a little-endian 16-bit value at
            // parameter offset 75; 5 minutes gives 300, which is sent as 0x2C, 0x01. Bits above 16
            // are dropped.
            int nData = inMinute * 60;
            byte[] nBuff = new byte[2] { (byte)(nData & 0xFF), (byte)((nData & 0xFF00) >> 8) };
            return WriteParameterSeep(inAddress, inPort, inNodeID, 75, nBuff, 2, inTimeout);
        }

        /// <summary>
        /// 取得外部輸入及開鎖裝置狀態
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outStatus"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int IO_Status(int inNodeID, ref int outStatus, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            int tRetCount = 0;
            byte[] tRetBuffer = new byte[4];

            int tErrorCode = 0;
            if (tRAC340.DoIO_Status(tRetBuffer, ref tRetCount, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                // The status needs reply bytes 1 and 2, so fewer than 3 bytes returns -1103.
                if (tRetCount < 3)
                {
                    return -1103;
                }
                // The status is reply byte 2 as the high byte and byte 1 as the low byte.
                outStatus = (tRetBuffer[2] << 8) | (tRetBuffer[1]);

                return 0;
            }
        }

        /// <summary>
        /// 取得外部輸入及開鎖裝置狀態
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outStatus"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int IO_Status(string inAddress, int inPort, int inNodeID, ref int outStatus, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = IO_Status(inNodeID, ref outStatus, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 設置MIFARE卡參數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetMifareParameter(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceRAC340 tRAC340 = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (tRAC340 == null)
            {
                return -1004;
            }

            int tErrorCode = 0;
            // inBuffer and inBufSize are passed to the device object unchanged, without the null
            // or size checks the parameter write does.
            if (tRAC340.DoSetMifareParameter(inBuffer, inBufSize, ref tErrorCode) == false)
            {
                return tErrorCode;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 設置MIFARE卡參數
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetMifareParameter(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int tResult = 0;
            uint tHandle = 0;

            tResult = SYRANOR340DLL.OpenChannel(inAddress, inPort, ref tHandle);

            if (0 == tResult)
            {
                tResult = SetMifareParameter(inNodeID, inBuffer, inBufSize, tHandle, inTimeout);
            }

            SYRANOR340DLL.CloseChannel(tHandle);
            return tResult;
        }

        /// <summary>
        /// 檢查物件是否為可支援的型號
        /// </summary>
        /// <param name="inDeviceType"></param>
        /// <returns></returns>
        public static bool IsAllowDevice(string inDeviceType)
        {
            bool nResult = false;

            // A type is accepted if any entry of DEVICE_TYPE_LIST occurs anywhere in it, so
            // "RAC-340PE" matches "RAC-340". The scan runs from the last entry and stops at the
            // first hit.
            for (int i = DEVICE_TYPE_LIST.Length - 1; 0 <= i && nResult == false; --i)
            {
                nResult = inDeviceType.IndexOf(DEVICE_TYPE_LIST[i]) >= 0;
            }

            return nResult;
        }

        /// <summary>
        /// 取得支援的物件字串
        /// </summary>
        /// <param name="inTarget"></param>
        /// <returns></returns>
        public static string GetDeviceSQL(string inTarget)
        {
            StringBuilder tObjBuilder = new StringBuilder();

            tObjBuilder.Append(" ( ");
            for (int i = DEVICE_TYPE_LIST.Length - 1; 0 <= i; i--)
            {
                // Each entry becomes a prefix LIKE test on the column text in inTarget, joined by
                // OR in reverse list order. With "Model" the first clause is " Model like
                // 'SHR-100%' ".
                tObjBuilder.Append(string.Format(" {1} like '{0}%' ", DEVICE_TYPE_LIST[i], inTarget));
                if (0 < i)
                {
                    tObjBuilder.Append(" OR ");
                }
            }
            tObjBuilder.Append(" ) ");

            return tObjBuilder.ToString();
        }

        /// <summary>
        /// 取得記憶體內裝置物件
        /// </summary>
        /// <param name="inHandle"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        private static CDeviceRAC340 GetDeviceObjectByHandle(uint inHandle, int inNodeID, int inTimeout)
        {
            // A null tool, meaning no tool is known for the handle, makes every caller return
            // -1004.
            ICommunicate tobjCommunicateTool = SYRANOR2400DLL.GetCommunicateTool_ByHandle(inHandle);

            if (null == tobjCommunicateTool)
            {
                return null;
            }

            // The timeout is set on the communication tool object returned for the handle, not on
            // the device wrapper, before each operation.
            tobjCommunicateTool.Timeout = inTimeout;
            // This class keeps no cache: a new device wrapper is built for the node on every call.
            CDeviceRAC340 tobjDevice = new CDeviceRAC340(tobjCommunicateTool, inNodeID);

            return tobjDevice;
        }
    }
}
