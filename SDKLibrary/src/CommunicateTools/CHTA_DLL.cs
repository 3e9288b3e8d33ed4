/*
 * Static facade that turns a channel handle and a node ID into calls on a CDeviceHTA device
 * object, and reports each result as an integer status where 0 means success. Channels are opened
 * and closed through SYRANOR2400DLL. Each device operation resolves its handle with
 * GetDeviceObjectByHandle, either directly or through another overload, and returns -1004 when
 * that lookup yields nothing; otherwise it returns the error code the device object reports. Most
 * operations also have an address-based overload that opens a channel, runs the handle-based
 * version once and closes the channel again. A caller can therefore either keep one handle across
 * many calls or pay for an open and a close on every call. PollingEx reshapes polled event data
 * into fixed 72-byte text records, DumpCardOnly extracts digit-only card IDs from a legal-card
 * dump, and IsAllowDevice and GetDeviceSQL match model names against DEVICE_TYPE_LIST.
 */
using SDKLibrary.CommunicateTools;
using System;
using System.Collections.Generic;
using System.Text;

namespace SDKLibrary.CommunicateTools
{
    public static class CHTA_DLL
    {
        /// <summary>
        /// Card-number width used by SingleDeleteCard: longer IDs are cut to this many characters
        /// and shorter ones are zero-padded up to it.
        /// </summary>
        public static readonly int DEFAULT_CARD_LENGTH = 16;
        /// <summary>
        /// Model names checked by IsAllowDevice as substrings and by GetDeviceSQL as prefixes; both
        /// scan from the last entry to the first, so the order only affects the order of the
        /// generated SQL terms.
        /// </summary>
        public static readonly string[] DEVICE_TYPE_LIST = { "HTA-860PE", "HTA-860PM", "HTA-860PEF", "HTA-860PMF", "HTA-856PE", "HTA-856PM", "HTA-852", "HTA-850" };

        /// <summary>
        /// Open communication channel to HTA.
        /// </summary>
        /// <param name="inAddress">IP or COM name of HTA device, we suggest use IP easy to change address.</param>
        /// <param name="inPort">port number for IP(TCP_Client) or baud rate for COM port.</param>
        /// <param name="outHandle">handle for communicate channel</param>
        /// <returns></returns>
        public static int OpenChannel(string inAddress, int inPort, ref uint outHandle)
        {
            // Handles come from the shared SYRANOR2400DLL channel table, so every
            // GetDeviceObjectByHandle lookup depends on this call having succeeded.
            return SYRANOR2400DLL.OpenChannel(inAddress, inPort, ref outHandle);
        }
        /// <summary>
        /// 關閉通訊頻道
        /// </summary>
        /// <param name="inHandle">通訊頻道,由OpenChannel()取得</param>
        /// <returns>成功,回傳 0</returns>
        /// <returns>失敗,回傳值請參考下列錯誤訊息之<B>錯誤碼</B></returns>
        public static int CloseChannel(uint inHandle)
        {
            // Every address-based overload calls this even when OpenChannel failed, passing
            // whatever handle value OpenChannel left (initially 0), and those overloads discard
            // this return value.
            return SYRANOR2400DLL.CloseChannel(inHandle);
        }
        /// <summary>
        /// Get one record from HTA device.
        /// </summary>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="inPrevRecord">get previous record.</param>
        /// <param name="outBuffer">[option] data contain one record.</param>
        /// <param name="outRecord">[option] record of offset or ring buffer offset value.</param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int Polling(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            // GetDeviceObjectByHandle applies inTimeout to the channel and builds a fresh device
            // object for inNodeID; a null result means SYRANOR2400DLL does not know the handle.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                // -1004 is the code every method here returns when the handle cannot be resolved.
                return -1004;
            }
            int rtnError = 0;
            int outLength = 0;
            // Without a buffer from the caller the reply goes to a scratch buffer.
            if (outBuffer == null) outBuffer = new byte[1024];
            // On failure the device object's error code is passed through unchanged, and outRecord
            // keeps its incoming value.
            if (!obj.DoPolling(inPrevRecord, outBuffer, ref outLength, ref rtnError))
            {
                return rtnError;
            }
            // The first byte of the polled data is copied out as the record value.
            outRecord = outBuffer[0];
            // The record value set above comes from the scratch buffer when the caller passed
            // null, so outRecord is still filled in that case.
            return 0;
        }
        /// <summary>
        /// outBuffer, 72 bytes for each record
        /// Position     0 ~ 11   0x00
        /// Position    12 ~ 31   Date Time in format  yyyy/MM/dd HH:mm:ss
        /// Position    32 ~ 51   The name of person
        /// Position    52 ~ 61   for the card ID
        /// Position    62 ~ 71   Special code in 4 hex digits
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
            // An unresolvable handle gives -1004, as in the other methods, before any buffer work
            // is done.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            // The device always writes into this private 1 KB buffer, so the caller's outBuffer
            // only needs room for the converted 72-byte records, not for the raw reply bytes.
            byte[] tmpBuffer = new Byte[1024];
            Array.Clear(tmpBuffer, 0, tmpBuffer.Length);
            int outLength = 0;
            int rtnError = 0;
            // On failure nothing is written to outBuffer and outRecord is left unchanged.
            if (!obj.DoPolling(inPrevRecord, tmpBuffer, ref outLength, ref rtnError))
            {
                return rtnError;
            }
            // The reply starts with a record-count byte, followed by packed 22-byte records: 4
            // time bytes, a 2-byte detail word and 16 name bytes, which is the layout the loop
            // below walks.
            int nextCount = tmpBuffer[0];
            // The count is clamped three ways: by the reply's count byte, by how many 22-byte
            // records fit after that byte ((1024 - 1) / 22 = 46), and by how many 72-byte slots
            // outBuffer holds. Example: a count byte of 5 with a 200-byte outBuffer gives min(5,
            // min(46, 2)) = 2 records. A null outBuffer gives 0, so the loop never touches it.
            int maxByInput = (tmpBuffer.Length - 1) / 22;
            int maxByOutput = (outBuffer == null) ? 0 : outBuffer.Length / 72;
            nextCount = Math.Min(nextCount, Math.Min(maxByInput, maxByOutput));
            // Offset 1 skips the count byte; each iteration then advances it by 4 + 2 + 16 = 22.
            int initialOffset = 1;
            for (int i = 0; i < nextCount; i++)
            {
                // The card-ID field of every record is filled from the node ID argument, not from
                // the reply bytes.
                int CardId = inNodeID;
                // SYRANOR2400DLL.GetTimeFrom4Bytes turns the record's first four bytes into the
                // event time.
                DateTime outDate = SYRANOR2400DLL.GetTimeFrom4Bytes(tmpBuffer[initialOffset], tmpBuffer[initialOffset + 1], tmpBuffer[initialOffset + 2], tmpBuffer[initialOffset + 3]);
                initialOffset += 4;
                // The detail word is little-endian: byte 1 is the high byte and byte 0 the low
                // byte. The mask then clears bit 7 of the low byte. Example: bytes 0x85, 0x12 give
                // 0x1285 & 0xFF7F = 0x1205.
                int regus_detail = tmpBuffer[initialOffset + 1];
                regus_detail <<= 8;
                regus_detail += tmpBuffer[initialOffset];
                regus_detail &= 0xFF7F; //1111 1111 0111 1111
                initialOffset += 2;
                string personName = "";
                // Each of the 16 name bytes becomes one char with the same code, zero bytes
                // included, so the name is always 16 chars long and any padding stays in it.
                for (int j = 0; j < 16; j++)
                {
                    personName += Convert.ToChar(tmpBuffer[initialOffset + j]);
                }
                initialOffset += 16;
                //Fill to buffer
                Array.Clear(outBuffer, i * 72, 72);
                //Date Time
                string outDateStr = outDate.ToString("yyyy/MM/dd HH:mm:ss");
                // The format yields 19 chars, so the date fills bytes 12 to 30 of the slot and
                // byte 31 stays zero. In .NET custom formats, '/' and ':' are replaced by the
                // current culture's date and time separators.
                byte[] outDateStrBytes = Encoding.ASCII.GetBytes(outDateStr);
                // All offsets are relative to the slot start i * 72; for example, the second
                // record's date starts at 72 + 12 = 84.
                Array.Copy(outDateStrBytes, 0, outBuffer, i * 72 + 12, outDateStrBytes.Length);
                //Name
                byte[] nameStrBytes = Encoding.ASCII.GetBytes(personName);
                // ASCII encoding turns any name char above 0x7F into '?'. The 16 name bytes land
                // at 32 to 47, and bytes 48 to 51 stay zero from the clear.
                Array.Copy(nameStrBytes, 0, outBuffer, i * 72 + 32, nameStrBytes.Length);
                //Card Id
                string cardId = CardId.ToString("D");
                // Plain decimal text of the node ID; for example, node 12 puts '1' and '2' at
                // bytes 52 and 53, and the rest of the field stays zero.
                byte[] cardIdStrBytes = Encoding.ASCII.GetBytes(cardId);
                Array.Copy(cardIdStrBytes, 0, outBuffer, i * 72 + 52, cardIdStrBytes.Length);
                //Regus Detail
                string regusDetail = regus_detail.ToString("X4");
                // "X4" gives four uppercase hex digits for any value up to 0xFFFF, filling bytes
                // 62 to 65; the 0x1205 example becomes "1205".
                byte[] regusDetailBytes = Encoding.ASCII.GetBytes(regusDetail);
                Array.Copy(regusDetailBytes, 0, outBuffer, i * 72 + 62, regusDetailBytes.Length);
            }
            // outRecord reports the number of records actually written after clamping, not the raw
            // count byte.
            outRecord = nextCount;
            return 0;
        }
        /// <summary>
        /// Read Date/Time from HTA device
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outDateTime"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetDateTime(int inNodeID, ref DateTime outDateTime, uint inHandle, int inTimeout)
        {
            // Unknown handle gives -1004; otherwise the device object reads the time for inNodeID.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // outDateTime is passed straight to the device object, and this method does not set it
            // itself on either path.
            if (!obj.DoGetDateTime(ref outDateTime, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        /// <summary>
        /// 讀取 HTA裝置時間
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outDateTime"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetDateTime(string inAddress, int inPort, int inNodeID, ref DateTime outDateTime, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            // Pattern shared by every address-based overload: open a channel, run the handle-based
            // overload only if the open returned 0, then close the handle in every case. The
            // result is the open error or the operation's own result; the close result is
            // discarded.
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                // The handle-based overload does its own lookup, so a successful open can still
                // end in -1004 or a device error.
                rtnError = GetDateTime(inNodeID, ref outDateTime, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 設定 HTA裝置時間
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inDateTime"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetDateTime(int inNodeID, DateTime inDateTime, uint inHandle, int inTimeout)
        {
            // Same lookup and -1004 rule as the other handle-based methods.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // inDateTime is forwarded as given; this method does no rounding or validation.
            if (!obj.DoSetDateTime(inDateTime, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        /// <summary>
        /// 設定 HTA裝置時間 
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inDateTime"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetDateTime(string inAddress, int inPort, int inNodeID, DateTime inDateTime, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            // Same open, run, close sequence as the address-based GetDateTime.
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SetDateTime(inNodeID, inDateTime, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 讀取 HTA版本訊息
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outVersion"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetVersion(int inNodeID, ref string outVersion, uint inHandle, int inTimeout)
        {
            // The device object is resolved before any reply buffer is prepared.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            // The request allows 16 bytes, and DoGetVersion reports the real reply length back
            // through outLength.
            int outLength = 16;
            byte[] outData = new byte[16];
            int rtnError = 0;
            if (!obj.DoGetVersion(outData, ref outLength, ref rtnError))
            {
                return rtnError;
            }
            // Only a full 16-byte reply is formatted. A shorter reply still returns 0, but
            // outVersion then holds a length message instead of a version, so callers cannot tell
            // the two apart by the return code.
            if (outLength >= 16)
            {
                // outData[1] prints in decimal; bytes 2, 4, 5 and 6 print as two hex digits each,
                // with "20" placed before byte 4. For example, outData[1] = 2 and outData[2] =
                // 0x05 give "2.05" as the version part. Bytes 0 and 3 are not shown.
                outVersion = string.Format("{0}.{1} , 20{2}/{3}/{4}",
                    outData[1].ToString(), outData[2].ToString("X2"),
                    outData[4].ToString("X2"), outData[5].ToString("X2"), outData[6].ToString("X2"));
            }
            else
            {
                outVersion = string.Format("Return Length of Version Data: {0}", outLength);
            }
            return 0;
        }
        /// <summary>
        /// 讀取 HTA版本訊息
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outVersion"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetVersion(string inAddress, int inPort, int inNodeID, ref string outVersion, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            // Same open, run, close sequence; outVersion is untouched when the open fails.
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = GetVersion(inNodeID, ref outVersion, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 將bin file寫入 HTA快閃記憶體
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetFlashMemory(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            // Checked before the handle lookup, so an empty or null buffer gives -4004 even for an
            // unknown handle.
            if ((inBuffer == null) || (inBuffer.Length <= 0))
            {
                return -4004;
            }
            // inBufSize is capped at the buffer length.
            inBufSize = (inBufSize > inBuffer.Length) ? inBuffer.Length : inBufSize;
            // The lookup happens after inBufSize has been capped to the buffer length.
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // The image is written in 512-byte chunks at device offset inOffset + i. For example,
            // 1300 bytes go out as 512 at inOffset, 512 at inOffset + 512 and 276 at inOffset +
            // 1024. A zero or negative inBufSize writes nothing and returns 0.
            for (int i = 0; i < inBufSize; i += 512)
            {
                int tmpLen = ((inBufSize - i) > 512) ? 512 : (inBufSize - i);
                byte[] tmpData = new byte[tmpLen];
                Array.Copy(inBuffer, i, tmpData, 0, tmpLen);
                int tmprtnError = 0;
                // The first failing chunk stops the loop and its error is returned. Chunks written
                // before it stay written, so the device may hold only part of the image.
                if ((tmpLen <= 0) || (!obj.DoSetFlash(inOffset + i, tmpData, tmpLen, ref tmprtnError)))
                {
                    rtnError = tmprtnError;
                    break;
                }
            }
            // 0 when every chunk succeeded.
            return rtnError;
        }
        public static int SetFlashMemory(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            // Same open, run, close sequence as the other address-based overloads.
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SetFlashMemory(inNodeID, inOffset, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        public static int SetEEPROM_Memory(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Unlike SetFlashMemory, the whole buffer goes to the device object in one call, with
            // no chunking or size check here.
            if (!obj.DoSetEEPROM(inOffset, inBuffer, inBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int SetEEPROM_Memory(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SetEEPROM_Memory(inNodeID, inOffset, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 讀取 HTA快閃記憶體內容
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="outBuffer"></param>
        /// <param name="ioLength"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetFlashMemory(int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, uint inHandle, int inTimeout)
        {
            // A missing or empty buffer, or a non-positive requested length, gives -4005 before
            // the handle lookup.
            if ((outBuffer == null) || (outBuffer.Length <= 0) || (ioLength <= 0))
            {
                return -4005;
            }
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int outDataLen = 0;
            int outBufferLen = outBuffer.Length;
            int rtnError = 0;
            // Reads in 512-byte requests; ioLength is the total requested, and outBuffer.Length is
            // the hard limit on what is copied.
            for (int i = 0; i < ioLength; i += 512)
            {
                int tmpLen = ((ioLength - i) > 512) ? 512 : (ioLength - i);
                byte[] inData = new byte[tmpLen];
                int tmpError = 0;
                // DoGetFlash receives the requested length and writes the length actually returned
                // back into the same tmpLen variable.
                if ((tmpLen <= 0) || (!obj.DoGetFlash(inOffset + i, tmpLen, inData, ref tmpLen, ref tmpError)))
                {
                    rtnError = tmpError;
                    break;
                }
                // The chunk is clamped to the room left in outBuffer. Example: ioLength 1100 with
                // a 600-byte buffer copies 512 bytes, then 88 bytes of the second chunk; the third
                // request then finds no room and ends the loop with -5004.
                tmpLen = (tmpLen <= (outBufferLen - outDataLen)) ? tmpLen : (outBufferLen - outDataLen);
                if (tmpLen <= 0)
                {
                    rtnError = -5004;
                    break;
                }
                Array.Copy(inData, 0, outBuffer, outDataLen, tmpLen);
                outDataLen += tmpLen;
            }
            // ioLength always reports the bytes actually copied, even when an error code is
            // returned.
            ioLength = outDataLen;
            return rtnError;
        }
        public static int GetFlashMemory(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = GetFlashMemory(inNodeID, inOffset, outBuffer, ref ioLength, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 取得 HTA裝置EEPROM資料
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inOffset"></param>
        /// <param name="outBuffer"></param>
        /// <param name="ioLength"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetEEPROM_Memory(int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // ioLength serves both as the requested length and, by reference, as the returned
            // length; no argument check is made here.
            if (!obj.DoGetEEPROM(inOffset, ioLength, outBuffer, ref ioLength, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int GetEEPROM_Memory(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = GetEEPROM_Memory(inNodeID, inOffset, outBuffer, ref ioLength, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// HTA初始化裝置，依 inMode指令判斷初始化內容
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inMode"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int Init(int inNodeID, int inMode, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // inMode is forwarded unchanged, and its values are interpreted by the device object.
            if (!obj.DoInit(inMode, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        /// <summary>
        /// HTA初始化裝置
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inMode"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int Init(string inAddress, int inPort, int inNodeID, int inMode, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = Init(inNodeID, inMode, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 取得 HTA系統參數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int GetSystemParameter(int inNodeID, byte[] outBuffer, ref int outBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // outBufSize goes in by reference, so its value after the call is whatever
            // DoGetSystemParameter set.
            if (!obj.DoGetSystemParameter(outBuffer, ref outBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int GetSystemParameter(string inAddress, int inPort, int inNodeID, byte[] outBuffer, ref int outBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = GetSystemParameter(inNodeID, outBuffer, ref outBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 設定 HTA系統參數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetSystemParameter(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // The buffer and size are passed through without any check here.
            if (!obj.DoSetSystemParameter(inBuffer, inBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int SetSystemParameter(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SetSystemParameter(inNodeID, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 新增合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int MultiAddCard(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Buffer and size go to the device object unchanged; the layout of the card entries is
            // handled there.
            if (!obj.DoMultiAddCard(inBuffer, inBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int MultiAddCard(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = MultiAddCard(inNodeID, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 刪除合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inCardID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SingleDeleteCard(int inNodeID, string inCardID, uint inHandle, int inTimeout)
        {
            // A null or empty ID gives -9004 before the handle lookup.
            if (string.IsNullOrEmpty(inCardID))
            {
                return -9004;
            }
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            //處理卡號
            byte[] cardBuffer = new byte[DEFAULT_CARD_LENGTH];
            Array.Clear(cardBuffer, 0, cardBuffer.Length);
            // The ID is cut to DEFAULT_CARD_LENGTH characters. For example, "12345" gives len 5,
            // with bytes '1' to '5' followed by 11 zeros.
            int len = inCardID.Length;
            len = (len > DEFAULT_CARD_LENGTH) ? DEFAULT_CARD_LENGTH : len;
            for (int i = 0; i < len; i++)
            {
                // Each char keeps only its low 8 bits, so characters above 0xFF change value.
                cardBuffer[i] = (byte)(inCardID[i]);
            }
            // len, not the padded buffer size, is passed, so the device object receives the real
            // ID length along with the zero-padded buffer.
            if (!obj.DoSingleDeleteCard(cardBuffer, len, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }

        public static int SingleDeleteCard(string inAddress, int inPort, int inNodeID, string inCardID, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SingleDeleteCard(inNodeID, inCardID, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 查詢合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inCardID"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SingleQueryCard(int inNodeID, string inCardID, byte[] outBuffer, ref int outBufSize, uint inHandle, int inTimeout)
        {
            if (string.IsNullOrEmpty(inCardID))
            {
                return -9004;
            }
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            //處理卡號
            byte[] cardBuffer = new byte[16];
            // Same ID preparation as SingleDeleteCard, but with a literal 16 instead of
            // DEFAULT_CARD_LENGTH, so changing that field does not affect queries.
            Array.Clear(cardBuffer, 0, 16);
            int len = inCardID.Length;
            len = (len > 16) ? 16 : len;
            for (int i = 0; i < len; i++)
            {
                cardBuffer[i] = (byte)(inCardID[i]);
            }
            // outBufSize goes in by reference and comes back as set by DoSingleQueryCard.
            if (!obj.DoSingleQueryCard(cardBuffer, len, outBuffer, ref outBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int SingleQueryCard(string inAddress, int inPort, int inNodeID, string inCardID, byte[] outBuffer, ref int outBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SingleQueryCard(inNodeID, inCardID, outBuffer, ref outBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 刪除所有合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int AllDeleteCard(int inNodeID, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // A single device call with no further argument; the error code is passed through on
            // failure.
            if (!obj.DoAllDeleteCard(ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int AllDeleteCard(string inAddress, int inPort, int inNodeID, uint inHandle, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = AllDeleteCard(inNodeID, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// (舊版指令)新增合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int PxF_AddCard(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Buffer and size are forwarded unchanged to the device object's older add-card
            // command.
            if (!obj.DoPxF_AddCard(inBuffer, inBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        /// <summary>
        /// (舊版指令)新增合法卡片
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int PxF_AddCard(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = PxF_AddCard(inNodeID, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// (舊版指令)查詢合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inCardID"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int PxF_QueryCard(int inNodeID, string inCardID, byte[] outBuffer, ref int outBufSize, uint inHandle, int inTimeout)
        {
            if (string.IsNullOrEmpty(inCardID))
            {
                return -9004;
            }
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            //處理卡號
            byte[] cardBuffer = new byte[16];
            // Same 16-byte truncation and zero padding as SingleQueryCard.
            Array.Clear(cardBuffer, 0, 16);
            int len = inCardID.Length;
            len = (len > 16) ? 16 : len;
            for (int i = 0; i < len; i++)
            {
                cardBuffer[i] = (byte)(inCardID[i]);
            }
            if (!obj.DoPxF_QueryCard(cardBuffer, len, outBuffer, ref outBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        /// <summary>
        /// (舊版指令)查詢合法卡片
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inCardID"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufSize"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int PxF_QueryCard(string inAddress, int inPort, int inNodeID, string inCardID, byte[] outBuffer, ref int outBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = PxF_QueryCard(inNodeID, inCardID, outBuffer, ref outBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 修正 M/C 指紋編碼彩蛋函數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inFP1"></param>
        /// <param name="inFP2"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int ModifiedMC_FP(int inNodeID, byte[] inFP1, byte[] inFP2, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Both fingerprint buffers are passed as given; no null or length check is made here.
            if (!obj.DoModifiedMC_FP(inFP1, inFP2, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }

        public static int ModifiedMC_FP(string inAddress, int inPort, int inNodeID, byte[] inFP1, byte[] inFP2, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = ModifiedMC_FP(inNodeID, inFP1, inFP2, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 刪除 M/C 指紋編碼彩蛋函數 
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int DeleteMC_FP(int inNodeID, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Only the node and handle are needed; the error code is passed through on failure.
            if (!obj.DoDeleteMC_FP(ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        public static int DeleteMC_FP(string inAddress, int inPort, int inNodeID, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = DeleteMC_FP(inNodeID, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 備份第一個合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufSize"></param>
        /// <param name="outItems"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int DumpLegalCard(int inNodeID, byte[] outBuffer, ref int outBufSize, ref int outItems, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            // SAGC is set to three zero bytes on the new device object before DoDumpLegalCard
            // runs. Each call builds its own object, so this value does not carry over between
            // calls.
            obj.SAGC = new Byte[] { 0x00, 0x00, 0x00 };
            int rtnError = 0;
            // outBufSize and outItems come back by reference, and DumpCardOnly relies on both.
            if (!obj.DoDumpLegalCard(outBuffer, ref outBufSize, ref outItems, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }

        public static int DumpLegalCard(string inAddress, int inPort, int inNodeID, byte[] outBuffer, ref int outBufSize, ref int outItems, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = DumpLegalCard(inNodeID, outBuffer, ref outBufSize, ref outItems, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }
        /// <summary>
        /// 將合法卡片ID取出放入vector陣列中
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inIsFilter"></param>
        /// <param name="outCardList"></param>
        /// <returns></returns>
        public static int DumpCardOnly(string inAddress, int inPort, int inNodeID, bool inIsFilter, List<string> outCardList)
        {
            // bufSize is passed by reference, so after the dump it holds the value DoDumpLegalCard
            // reported, and that value bounds the loop below.
            int bufSize = 1024 * 1024 * 2;
            byte[] bufData = new byte[bufSize];
            int outItems = 0;
            // Uses the address-based overload with a fixed timeout of 3000, so this method opens
            // and closes its own channel.
            int retI = DumpLegalCard(inAddress, inPort, inNodeID, bufData, ref bufSize, ref outItems, 3000);
            if (retI != 0)
            {
                return retI;
            }
            for (int i = 0; i < outItems; i++)
            {
                // Records are CDeviceHTA.CARD_LENGTH bytes apart, and the card ID is taken from
                // the first 16 bytes of each.
                int start = i * CDeviceHTA.CARD_LENGTH;
                int end = start + 16;
                // The loop stops once the reported size is not larger than start + 16, so a short
                // final record is dropped along with everything after it.
                if (bufSize <= end)
                {
                    break;
                }
                //當只過濾合法卡片時
                if (!inIsFilter || ((bufData[start + 17] & 0x01) == 0x01))
                {
                    // With the filter on, only records whose byte 17 has bit 0 set are kept; with
                    // it off, every record within the size limit is kept.
                    StringBuilder cardId = new StringBuilder();
                    for (int j = start; j < end; j++)
                    {
                        // Only ASCII digits '0' to '9' (48 to 57) are kept, so padding, separators
                        // and letters are dropped, and an ID with no digits adds an empty string.
                        if ((bufData[j] >= 48) && (bufData[j] <= 57))
                        {
                            cardId.Append((char)(bufData[j]));
                        }
                    }
                    // Appends to the caller's list without clearing it first.
                    outCardList.Add(cardId.ToString());
                }
            }
            return 0;
        }
        /// <summary>
        /// 將合法卡片ID取出放入vector陣列中
        /// </summary>
        /// <param name="inAddress"></param>
        /// <param name="inPort"></param>
        /// <param name="inNodeID"></param>
        /// <param name="outCardList">因檢查機制受限,員卡不會出現於結果.</param>
        /// <returns></returns>
        public static int DumpCardOnly(string inAddress, int inPort, int inNodeID, List<string> outCardList)
        {
            // Passes false, so no record is filtered out by its flag byte.
            return DumpCardOnly(inAddress, inPort, inNodeID, false, outCardList);
        }
        /// <summary>
        /// 設定 Mifare 閱讀器參數
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufSize"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static int SetMifareReader(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            if (!obj.DoSetMifareReader(inBuffer, inBufSize, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }

        public static int SetMifareReader(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int rtnError = 0;
            uint handles = 0;
            rtnError = OpenChannel(inAddress, inPort, ref handles);
            if (rtnError == 0)
            {
                rtnError = SetMifareReader(inNodeID, inBuffer, inBufSize, handles, inTimeout);
            }
            CloseChannel(handles);
            return rtnError;
        }

        /// <summary>
        /// 取得通訊物件
        /// </summary>
        /// <param name="inHandle"></param>
        /// <param name="inNodeID"></param>
        /// <param name="inTimeout"></param>
        /// <returns></returns>
        public static CDeviceHTA GetDeviceObjectByHandle(uint inHandle,
                                                          int inNodeID,
                                                          int inTimeout)
        {
            // A handle unknown to SYRANOR2400DLL yields null, which every caller turns into -1004.
            ICommunicate comObj = SYRANOR2400DLL.GetCommunicateTool_ByHandle(inHandle);
            if (comObj == null)
            {
                return null;
            }
            // The timeout is set on the communication object the lookup returns, before the device
            // object wraps it.
            comObj.Timeout = inTimeout;
            // A new CDeviceHTA is built on every call, so settings made on one, such as SAGC in
            // DumpLegalCard, apply only to that call.
            return new CDeviceHTA(comObj, inNodeID);
        }
        #region 6F 系列指令固定Timeout Time
        /// <summary>
        /// HTA初始化裝置，依 inMode指令判斷初始化內容
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <param name="inMode"></param>
        /// <returns></returns>
        public static int Init(int inNodeID, uint inHandle, int inTimeout, int inMode)
        {
            // Same operation as Init(inNodeID, inMode, inHandle, inTimeout), with the mode moved
            // to the last position.
            return Init(inNodeID, inMode, inHandle, inTimeout);
        }
        /// <summary>
        /// 新增合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <param name="inBuffer"></param>        
        /// <returns></returns>
        public static int DoMultiAddCard(int inNodeID, uint inHandle, int inTimeout, byte[] inBuffer)
        {
            // The size comes from the array itself, so the whole array is sent.
            return MultiAddCard(inNodeID, inBuffer, inBuffer.Length, inHandle, inTimeout);
        }
        /// <summary>
        /// 刪除合法卡片
        /// </summary>
        /// <param name="inNodeID"></param>
        /// <param name="inHandle"></param>
        /// <param name="inTimeout"></param>
        /// <param name="inBuffer"></param>        
        /// <returns></returns>
        public static int DoSingleDeleteCard(int inNodeID, uint inHandle, int inTimeout, byte[] inBuffer)
        {
            CDeviceHTA obj = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (obj == null)
            {
                return -1004;
            }
            int rtnError = 0;
            // Unlike SingleDeleteCard with a string ID, the buffer is passed as given, without
            // truncation or 16-byte zero padding.
            if (!obj.DoSingleDeleteCard(inBuffer, inBuffer.Length, ref rtnError))
            {
                return rtnError;
            }
            return 0;
        }
        #endregion
        /// <summary>
        /// test function is allow device
        /// </summary>
        /// <param name="inDevice">device name</param>
        /// <returns></returns>
        public static bool IsAllowDevice(string inDevice)
        {
            bool rtn = false;
            // Scans from the last entry and stops at the first model name contained anywhere in
            // inDevice. For example, "HTA-860PEF" matches, and so would "X-HTA-852-Y". Because
            // "HTA-860PE" is a substring of "HTA-860PEF", either entry would match that name.
            for (int i = DEVICE_TYPE_LIST.Length - 1; (0 <= i) && !(rtn); --i)
            {
                rtn = inDevice.IndexOf(DEVICE_TYPE_LIST[i]) >= 0;
            }
            return rtn;
        }
        /// <summary>
        /// return SQL string
        /// </summary>
        /// <param name="inTarget">Database Column Name</param>
        /// <returns></returns>
        public static string GetDeviceSQL(string inTarget)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" ( ");
            for (int i = DEVICE_TYPE_LIST.Length - 1; 0 <= i; --i)
            {
                // Each model becomes a LIKE prefix test on the given column ({1} is the column,
                // {0} the model), in reverse list order. For example, inTarget "Model" yields " (
                // Model like 'HTA-850%'  OR  Model like 'HTA-852%'  OR ... ) ".
                sb.Append(String.Format(" {1} like '{0}%' ", DEVICE_TYPE_LIST[i], inTarget));
                // No OR follows the last term, which is index 0.
                if (0 < i)
                {
                    sb.Append(" OR ");
                }
            }
            sb.Append(" ) ");
            return sb.ToString();
        }
    }
}
