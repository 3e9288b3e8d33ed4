using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// HDE-200控制器相關函式，是依據 HDE-200控制器 v1.08 版本的通訊協定來實作。
    /// </summary>
    public static class CHDE200_DLL
    {
        #region === 其他常數 ===

        /// <summary>
        /// 縣市通卡號碼的長度。
        /// </summary>
        public static readonly int DEFAULT_CARD_LENGTH = 12;

        /// <summary>
        /// 允許通訊的閘道設備。
        /// 由於 SDK 的架構是為了讓多台閘道設備依不同通訊協定來實作，
        /// 這表示不同的閘道設備可能有不同的動作命令
        /// </summary>
        public static readonly string[] DEVICE_TYPE_LIST = {
            "HDE-200"
        };

        #endregion

        #region === 封包通訊，一般性的函式 ===

        /// <summary>
        /// 建立 TCP 連線通道。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="outHandle">輸出一個識別碼</param>
        /// <returns>函式回傳值為函式呼叫後的結果，
        ///  0：成功；
        /// 12：IP 為空值；
        /// 13：IP 格式錯誤；
        /// 14：裝置類型錯誤；
        /// 15：目錄空間不足，請刪除部份程式檔；
        /// 16：開啟磁碟失敗；
        /// 17：寫入磁碟失敗；
        /// 18：讀取磁碟失敗；
        /// 19：無法建立連結</returns>
        public static int OpenChannel(string inAddress, int inPort, ref uint outHandle)
        {
            return SYRANOR2400DLL.OpenChannel(inAddress, inPort, ref outHandle);
        }

        /// <summary>
        /// 關閉 TCP 連線通道。
        /// </summary>
        /// <param name="inHandle">欲關閉之 TCP 連線通道的 Handle</param>
        /// <returns></returns>
        public static int CloseChannel(uint inHandle)
        {
            return SYRANOR2400DLL.CloseChannel(inHandle);
        }

        /// <summary>
        /// 判斷指定的設備類型是否為允許通訊的閘道設備。
        /// </summary>
        /// <param name="inDeviceType">設備類型</param>
        /// <returns>允許則回傳 true</returns>
        public static bool IsAllowDevice(string inDeviceType)
        {
            bool bAllow = false;
            // Scans the list from the end and stops at the first match; the comparison is ordinal
            // and case-sensitive, and a null device type matches nothing and returns false.
            for (int i = DEVICE_TYPE_LIST.Length - 1; 0 <= i && !bAllow; i--)
            {
                bAllow = (inDeviceType == DEVICE_TYPE_LIST[i]);
            }
            return bAllow;
        }

        #endregion

        #region === 特殊功能 or 常用功能，的函式 ===

        /// <summary>
        /// 請求新增紀錄。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inPrevRecord">前次糾記錄筆數</param>
        /// <param name="outBuffer">存放紀錄資料的陣列</param>
        /// <param name="outRecord">輸出，來自實體硬體的記錄筆數</param>
        /// <param name="inHandle">TCP Channel 的 Handle</param>
        /// <param name="inTimeout">通訊的 timeout時間，單位ms</param>
        /// <returns></returns>
        public static int Polling(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            // Every call builds a new device object on the channel found by the handle, and sets
            // that channel's timeout to inTimeout before any command is sent.
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
            {
                // -1004 means the handle did not resolve to an open channel; nothing has been sent
                // to the controller at this point.
                return -1004;
            }

            int iErrorCode = 0;
            int iSizeGet = 0;  // 此變數實際上未被採用
            // The raw reply is written straight into the caller's buffer, so outBuffer must be
            // large enough for the whole reply, with its record count in byte 0.
            if (!MyDevice.DoPolling(inPrevRecord, outBuffer, ref iSizeGet, ref iErrorCode))
            {
                return iErrorCode;
            }
            // Byte 0 of the reply holds the record count, so at most 255 records are reported per
            // poll.
            outRecord = outBuffer[0];
            return 0;
        }

        /// <summary>
        /// 請求新增紀錄，並將紀錄轉換為每筆 72 bytes 的文字格式。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inPrevRecord">前次糾記錄筆數</param>
        /// <param name="outBuffer">存放紀錄資料的陣列</param>
        /// <param name="outRecord">輸出，來自實體硬體的記錄筆數</param>
        /// <param name="inHandle">TCP Channel 的 Event Handle</param>
        /// <param name="inTimeout">通訊的 timeout時間，單位ms</param>
        /// <returns></returns>
        public static int PollingEx(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
            {
                return -1004;
            }

            // 取得 Polling 鎖回傳的資料
            int iErrorCode = 0;
            int iSizeGet = 0;
            // Fixed 1024-byte scratch buffer; the bounds checks in the loop below keep parsing
            // inside it even if the count byte claims more records than arrived.
            byte[] byBuffer = new byte[1024];
            Array.Clear(byBuffer, 0, byBuffer.Length);
            if (!MyDevice.DoPolling(inPrevRecord, byBuffer, ref iSizeGet, ref iErrorCode))
            {
                return iErrorCode;
            }

            // 將收到的 Polling 鎖回傳的資料轉換成上層程式使用的格式
            int iRecord = byBuffer[0];
            int iConverted = 0;
            int iBufferIndex = 1;   // 注意，byBuffer 的 index=0 的 byte 不是鎖資料，而是鎖資料的筆數。 
            // outRecord counts only records actually converted, which may be fewer than the count
            // byte if either buffer runs out.
            for (int i = 0; i < iRecord; i++)
            {
                // 輸出陣列需容納完整的 72 bytes，且鎖資料需足以組成一筆紀錄
                if (outBuffer == null || (i + 1) * 72 > outBuffer.Length)
                    break;
                // The passing-method byte sits at offset 6 of the record, so it can be read only
                // after checking that 7 bytes remain.
                if (iBufferIndex + 7 > byBuffer.Length)
                    break;
                // Method 0 carries a 4-byte card number, giving an 11-byte record. For other
                // methods only 8 bytes are required here, because the ASCII card field length is
                // found while scanning.
                int iNeedSize = (byBuffer[iBufferIndex + 6] == 0) ? 11 : 8;
                if (iBufferIndex + iNeedSize > byBuffer.Length)
                    break;

                // [0]~[1]：記錄編號(2-byte unsigned integer)
                int iEvtRecNum = 0;
                // Little-endian: low byte first. For example, bytes 0x34 0x12 give 0x1234 = 4660.
                iEvtRecNum = byBuffer[iBufferIndex + 1];
                iEvtRecNum = (iEvtRecNum << 8) + byBuffer[iBufferIndex];
                iBufferIndex += sizeof(short);

                // [2]~[5]：通行時間 - 本度西元年 - 月 - 日 - 時 - 分 - 秒
                DateTime dtTime = SYRANOR2400DLL.GetTimeFrom4Bytes(byBuffer[iBufferIndex], byBuffer[iBufferIndex + 1],
                                                                byBuffer[iBufferIndex + 2], byBuffer[iBufferIndex + 3]);
                iBufferIndex += 4;

                // [6]：通行方式 
                int iPassingMethod = 0;
                iPassingMethod = byBuffer[iBufferIndex];
                iBufferIndex = iBufferIndex + sizeof(byte);

                // [7]~：卡號 - 通行方式為 0 時為 4 bytes 的數值；其他通行方式為最多 12 個 ASCII 字元，之後再接 1 byte
                string strCardID = "";
                int iCardID_8bytes = 0;
                int iCardID_4bytes = 0;
                int iMaxCardDataLength = -1;
                int iTempSize = -1;
                switch (iPassingMethod)
                {
                    case 0: // PASSING BY CARD
                        // Unlike the record number, the 4-byte card number is big-endian. For
                        // example, bytes 12 34 56 78 give 0x12345678, and a top byte of 0x80 or
                        // more makes the int negative.
                        iCardID_4bytes = ((byBuffer[iBufferIndex] & 0xff) << 24) |
                                         ((byBuffer[iBufferIndex + 1] & 0xff) << 16) |
                                         ((byBuffer[iBufferIndex + 2] & 0xff) << 8) |
                                         (byBuffer[iBufferIndex + 3] & 0xff);
                        iBufferIndex += 4;
                        break;

                    default:
                        // Up to 12 characters, one byte short of the buffer end so the trailing
                        // byte read after the loop stays in range.
                        iMaxCardDataLength = Math.Min(DEFAULT_CARD_LENGTH, byBuffer.Length - iBufferIndex - 1);
                        for (iTempSize = 0; iTempSize < iMaxCardDataLength; iTempSize++)
                        {
                            char chByte = Convert.ToChar(byBuffer[iBufferIndex + iTempSize]);

                            // A 0xff byte marks the end of a card ID shorter than 12 characters.
                            // The scan stops there; the padding runs to the end of the field.
                            if (0xff == (int)byBuffer[iBufferIndex + iTempSize])
                            {
                                // 因為 DLL 傳回來的字串不足12個字元時，後面剩下的字元都會被塞滿 0xff。
                                // 所以當判斷到 0xff 時，就可以直接跳過，以避免讀到無意義的卡號之記錄
                                break;
                            }
                            else
                            {
                                // 轉換十六進位數的數字為字元
                                strCardID += chByte;
                            }
                        }
                        // The index moves past the whole field, padding included, so it lands on
                        // the trailing byte.
                        iBufferIndex += iMaxCardDataLength;
                        // For non-zero methods, this trailing byte is what goes into the
                        // card-number field of the output, not the ASCII card ID.
                        iCardID_8bytes = ((int)byBuffer[iBufferIndex] & 0x000000ff);
                        iBufferIndex += sizeof(byte);
                        break;
                }

                // 先將資料清空再開始動作
                Array.Clear(outBuffer, (i * 72), 72);

                string strReturnData = "";
                byte[] byReturnBuffer;

                // 卡號數值：寫死在 Data array 的前12 bytes
                strReturnData = iPassingMethod == 0? iCardID_4bytes.ToString("X8"): iCardID_8bytes.ToString("X");
                byReturnBuffer = System.Text.Encoding.ASCII.GetBytes(strReturnData);
                Array.Copy(byReturnBuffer, 0, outBuffer, (i * 72), byReturnBuffer.Length);

                // 日期時間：寫死在 Data array 的 12~31 bytes
                strReturnData = dtTime.ToString("yyyy/MM/dd HH:mm:ss");
                byReturnBuffer = System.Text.Encoding.ASCII.GetBytes(strReturnData);
                Array.Copy(byReturnBuffer, 0, outBuffer, (i * 72 + 12), byReturnBuffer.Length);
                
                // 卡片號碼，寫死在 Data array 的 32~51 bytes
                strReturnData = strCardID;
                byReturnBuffer = System.Text.Encoding.ASCII.GetBytes(strReturnData);
                // The ASCII card ID is at most 12 bytes, so it stays within the 20-byte field at
                // 32 to 51.
                Array.Copy(byReturnBuffer, 0, outBuffer, (i * 72 + 32), byReturnBuffer.Length);                

                // 記錄編號：寫死在 Data array 的 52~61 bytes
                strReturnData = iEvtRecNum.ToString("D");
                byReturnBuffer = System.Text.Encoding.ASCII.GetBytes(strReturnData);
                Array.Copy(byReturnBuffer, 0, outBuffer, (i * 72 + 52), byReturnBuffer.Length);                

                // 通行方式：寫死在 Data array 的 62~70 bytes
                strReturnData = iPassingMethod.ToString("X2");
                byReturnBuffer = System.Text.Encoding.ASCII.GetBytes(strReturnData);
                Array.Copy(byReturnBuffer, 0, outBuffer, (i * 72 + 62), byReturnBuffer.Length);                

                iConverted++;
            }

            outRecord = iConverted;
            return 0;
        }

        /// <summary>
        /// 讀取 HDE-200 的RTC-時鐘
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="outDateTime">輸出探測器的時鐘</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetDateTime(int inNodeID, ref DateTime outDateTime, uint inHandle, int inTimeout)
        {
            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
            {
                return -1004;
            }

            // 開始進行 讀取時鐘
            int iErrorCode = 0;
            if (!MyDevice.DoGetDateTime(ref outDateTime, ref iErrorCode))
                return iErrorCode;

            return 0;
        }

        /// <summary>
        /// 讀取 HDE-200 的RTC-時鐘
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="outDateTime">輸出探測器的時鐘</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetDateTime(string inAddress, int inPort, int inNodeID, ref DateTime outDateTime, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            // Each address-based overload opens its own channel, runs a single command, then
            // closes it again.
            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = GetDateTime(inNodeID, ref outDateTime, uiHandle, inTimeout);

            // Called even when opening failed, with a handle that is then still 0. The close
            // result is ignored, so the command's error code is what gets returned.
            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// 設定 HDE-200 的RTC-時鐘
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inDateTime">欲設定的時間</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetDateTime(int inNodeID, DateTime inDateTime, uint inHandle, int inTimeout)
        {
            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 設定探測器
            int iErrorCode = 0;
            if (!MyDevice.DoSetDateTime(inDateTime, ref iErrorCode)) return iErrorCode;

            return 0;
        }

        /// <summary>
        /// 設定 HDE-200 的時鐘
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inDateTime">欲設定的時間</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetDateTime(string inAddress, int inPort, int inNodeID, DateTime inDateTime, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SetDateTime(inNodeID, inDateTime, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// 讀取 HDE-200 的版本
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="outVersion">前置版本</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetVersion(int inNodeID, ref string outVersion, uint inHandle, int inTimeout)
        {
            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // iMaxSize goes in as the buffer capacity and comes back as the number of version
            // bytes received.
            int iMaxSize = 16;
            byte[] byBuffer = new byte[iMaxSize];

            int iErrorCode = 0;
            
            if (!MyDevice.DoGetVersion(byBuffer, ref iMaxSize, ref iErrorCode))
            {
                return iErrorCode;
            }
            else
            {
                // The formatted string is built only when a full 16-byte reply arrives. Bytes 2,
                // 4, 5 and 6 are printed as hex digits, so BCD values read as decimal; for
                // example, 0x24 0x03 0x15 gives 2024/03/15.
                if (iMaxSize >= 16)
                    outVersion = String.Format("{0}.{1} , 20{2}/{3}/{4}", byBuffer[1].ToString(), 
                                                                          byBuffer[2].ToString("X2"),
                                                                          byBuffer[4].ToString("X2"), 
                                                                          byBuffer[5].ToString("X2"),
                                                                          byBuffer[6].ToString("X2"));
                else
                    outVersion = String.Format("Return Length of Version Data: {0}", iMaxSize);
            }

            return 0;
        }

        /// <summary>
        /// 讀取 HDE-200 的版本
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="outVersion">前置版本</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetVersion(string inAddress, int inPort, int inNodeID, ref string outVersion, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = GetVersion(inNodeID, ref outVersion, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// 設定 HDE-200送出 Polling 封包時，其封包封包中所有節點號碼。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inPollingList">Polling 的節點號碼（送出Polling的順序）</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetPollingID(int inNodeID, List<int> inPollingList, uint inHandle, int inTimeout)
        {
            // -4004 rejects a null or empty list before any channel lookup happens.
            if (inPollingList == null || inPollingList.Count <= 0)
                return -4004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            int iValidID = 0;
            int iOldPollingCount = inPollingList.Count;
            // The buffer is sized for every requested ID, with 2 bytes per entry plus a count
            // byte, even though out-of-range IDs are skipped.
            byte[] byPollingList = new byte[inPollingList.Count * 2 + 1];
            Array.Clear(byPollingList, 0, byPollingList.Length);
            for (int i = 0; i < iOldPollingCount; i++)
            {
                int iTempID = inPollingList[i];
                // Only node IDs 0 to 31 are kept, in the caller's order. Each kept ID takes the
                // first byte of its 2-byte slot, and the second byte stays zero.
                if (0 <= iTempID && iTempID <= 31)
                {
                    int iOffset = iValidID * 2 + 1;
                    byPollingList[iOffset] =  (byte)iTempID;
                    iValidID++;
                }
            }

            // 總共設定了多少個節點
            byPollingList[0] = (byte) iValidID;

            // 開始進行 設定探測器
            int iErrorCode = 0;
            // Only the filled part is sent. If every ID is out of range, the packet is just a
            // count byte of 0.
            if (!MyDevice.DoSetPollingID(byPollingList, iValidID * 2 + 1, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// 設定 HDE-200送出 Polling 封包時，其封包封包中所有節點號碼。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inPollingList">Polling 的節點號碼（送出Polling的順序）</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetPollingID(string inAddress, int inPort, int inNodeID, List<int> inPollingList, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SetPollingID(inNodeID, inPollingList, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        #endregion

        #region === SYRANOR2400/HDE-200 動作命令 ===

        /// <summary>
        /// SYRANOR2400/HDE-200 之控制器系統參數初始化。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inMode">控制器是否要做 Parity Factory reset 的記號。
        /// 警告：此行為可能導致封鎖資料庫的資料新處理，如需要的話，請先關閉 server 端資料處理功能
        /// </param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int Init(int inNodeID, int inMode, uint inHandle, int inTimeout)
        {
            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            int iErrorCode = 0;
            if (!MyDevice.DoInit(inMode, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 之控制器系統參數初始化。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inMode">控制器是否要做 Parity Factory reset 的記號。
        /// 警告：此行為可能導致封鎖資料庫的資料新處理，如需要的話，請先關閉 server 端資料處理功能
        /// </param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int Init(string inAddress, int inPort, int inNodeID, int inMode, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = Init(inNodeID, inMode, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 的一次新增大量資料動作。
        /// 警告：此函式傳送的封包適合於少量資料傳送，大量資料傳送最好使用 SetTable() 。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inBuffer">一次新增大量的資料</param>
        /// <param name="inBufSize">資料大小</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int MultiAddCard(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            int iErrorCode = 0;
            if (!MyDevice.DoMultiAddCard(inBuffer, inBufSize, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 的一次新增大量資料動作。
        /// 警告：此函式傳送的封包適合於少量資料傳送，大量資料傳送最好使用 SetTable() 。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inBuffer">一次新增大量的資料</param>
        /// <param name="inBufSize">資料大小</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int MultiAddCard(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = MultiAddCard(inNodeID, inBuffer, inBufSize, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 之單筆刪除縣市通卡資料。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inCardID">縣市通卡的實體號碼</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SingleDeleteCard(int inNodeID, byte[] inCardID, uint inHandle, int inTimeout)
        {
            // 防呆
            if (inCardID == null || inCardID.Length <= 0)
                return -9004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 確保要送出的封包資料不會超出指定的長度
            int iErrorCode = 0;
            // The card field is always 12 bytes. Shorter IDs are zero-padded and longer ones are
            // truncated to the first 12 bytes.
            byte[] byData = new byte[DEFAULT_CARD_LENGTH];
            Array.Clear(byData, 0, byData.Length);

            int iMaxLength = inCardID.Length;
            iMaxLength = (iMaxLength > DEFAULT_CARD_LENGTH) ? DEFAULT_CARD_LENGTH : iMaxLength;
            Array.Copy(inCardID, byData, iMaxLength);

            // 開始進行 SingleDelete 動作
            if (!MyDevice.DoSingleDeleteCard(byData, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 之單筆刪除縣市通卡資料。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inCardID">縣市通卡的實體號碼</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SingleDeleteCard(string inAddress, int inPort, int inNodeID, byte[] inCardID, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SingleDeleteCard(inNodeID, inCardID, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 之單筆刪除縣市通卡資料。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inCardID">縣市通卡的實體號碼</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SingleDeleteCard(int inNodeID, string inCardID, uint inHandle, int inTimeout)
        {
            // 防呆
            if (string.IsNullOrEmpty(inCardID))
                return -9004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 確保要送出的封包資料不會超出指定的長度
            int iErrorCode = 0;
            byte[] byData = new byte[DEFAULT_CARD_LENGTH];
            Array.Clear(byData, 0, byData.Length);

            int iMaxLength = inCardID.Length; 
            iMaxLength = (iMaxLength > DEFAULT_CARD_LENGTH) ? DEFAULT_CARD_LENGTH : iMaxLength;
            for (int iIndex = 0; iIndex < iMaxLength; iIndex++)
            {
                // Each character is cast to a byte, which keeps only the low 8 bits, so non-ASCII
                // characters lose information.
                byData[iIndex] = (byte)inCardID[iIndex];
            }

            // 開始進行 SingleDelete 動作
            if (!MyDevice.DoSingleDeleteCard(byData, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 之單筆刪除縣市通卡資料。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inCardID">縣市通卡的實體號碼</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SingleDeleteCard(string inAddress, int inPort, int inNodeID, string inCardID, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SingleDeleteCard(inNodeID, inCardID, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 的設定大量資料動作。
        /// 警告：回傳值不能保證寫入的正確性，請使用 GetTable() 來做 verify。
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。範圍：0x4000x~0x2BFFF</param>
        /// <param name="inBuffer">欲寫入的陣列。</param>
        /// <param name="inBufSize">解釋封包本身不包含此參數。表示欲寫入資料的大小。</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetTable(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            // 防呆
            if (inBuffer == null || inBuffer.Length <= 0 || inBufSize <= 0 || inBuffer.Length < inBufSize)
                return -4004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 設定表格
            int iErrorCode = 0;
            // The header is a 4-byte little-endian pair of offset then length. Only the low 16
            // bits of each are sent, so an offset of 0x12345 goes out as 0x2345.
            byte[] byData = new byte[inBufSize + 4];
            byData[0] = (byte)(inOffset & 0x000000ff);
            byData[1] = (byte)((inOffset & 0xff00) >> 8);
            byData[2] = (byte)(inBufSize & 0x000000ff);
            byData[3] = (byte)((inBufSize & 0xff00) >> 8);
            Array.Copy(inBuffer, 0, byData, 4, inBufSize);
            if (!MyDevice.DoSetTable(byData, byData.Length, ref iErrorCode)) return iErrorCode;
            return 0;
        }
     
        /// <summary>
        /// SYRANOR2400/HDE-200 的設定大量資料動作。
        /// 警告：回傳值不能保證寫入的正確性，請使用 GetTable() 來做 verify。
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。範圍：0x4000x~0x2BFFF</param>
        /// <param name="inBuffer">欲寫入的陣列。</param>
        /// <param name="inBufSize">解釋封包本身不包含此參數。表示欲寫入資料的大小。</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetTable(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer,
                                   int inBufSize, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SetTable(inNodeID, inOffset, inBuffer, inBufSize, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;            
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 GET－讀取表格(Read Table)
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。</param>
        /// <param name="outBuffer">存放 GET Table 資料的陣列</param>
        /// <param name="ioLength">輸入參數表示欲讀取資料的大小。</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetTable(int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, uint inHandle, int inTimeout)
        {
            // 防呆
            if (outBuffer == null || outBuffer.Length <= 0 || ioLength <= 0)
                return -4005;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            int iErrorCode = 0;
            // The request carries only offset and length, each as 16-bit little-endian; ioLength
            // is then updated with the size actually returned.
            byte[] byData = new byte[4];
            byData[0] = (byte)(inOffset & 0x000000ff);
            byData[1] = (byte)((inOffset & 0xff00) >> 8);
            byData[2] = (byte)(ioLength & 0x000000ff);
            byData[3] = (byte)((ioLength & 0xff00) >> 8);
            if (!MyDevice.DoGetTable(byData, outBuffer, ref ioLength, ref iErrorCode)) return iErrorCode;

            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 GET－讀取表格(Read Table)
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        ///  <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。</param>
        /// <param name="outBuffer">存放 GET Table 資料的陣列</param>
        /// <param name="ioLength">輸入參數表示欲讀取資料的大小。</param>
        /// <param name="inTimeout">timeout</param>        
        /// <returns></returns>
        public static int GetTable(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength,
                                   int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = GetTable(inNodeID, inOffset, outBuffer, ref ioLength, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 設定－參數(Set Parameter)
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。範圍：0x4000x~0x2BFFF</param>
        /// <param name="inBuffer">存放 SET parameter 值的陣列</param>
        /// <param name="inBufSize">解釋封包本身不含此參數。表示欲寫入資料的大小。</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetParameter(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            // 防呆
            if (inBuffer == null || inBuffer.Length <= 0 || inBufSize <= 0 || inBuffer.Length < inBufSize)
                return -4004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 SET Parameter
            int iErrorCode = 0;
            byte[] byData = new byte[inBufSize + 4];
            byData[0] = (byte)(inOffset & 0x000000ff);
            byData[1] = (byte)((inOffset & 0xff00) >> 8);
            byData[2] = (byte)(inBufSize & 0x000000ff);
            byData[3] = (byte)((inBufSize & 0xff00) >> 8);
            Array.Copy(inBuffer, 0, byData, 4, inBufSize);
            if (!MyDevice.DoSetParameter(byData, ref iErrorCode)) return iErrorCode;
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 設定－參數(Set Parameter)
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址。範圍：0x4000x~0x2BFFF</param>
        /// <param name="inBuffer">存放 SET parameter 值的陣列</param>
        /// <param name="inBufSize">解釋封包本身不含此參數。表示欲寫入資料的大小。</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetParameter(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer,
                                       int inBufSize, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SetParameter(inNodeID, inOffset, inBuffer, inBufSize, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 參數 GET－讀取參數(Get Parameter)
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址</param>
        /// <param name="outBuffer">存放輸出讀取資料的緩衝區</param>
        /// <param name="ioLength">函式執行成功後，此參數將被寫入輸出的緩衝區大小</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetParameter(int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength,
                                       uint inHandle, int inTimeout)
        {
            // 防呆
            if (outBuffer == null || outBuffer.Length <= 0 || ioLength <= 0)
                return -4005;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 Get Parameter
            int iErrorCode = 0;
            byte[] byData = new byte[4];
            byData[0] = (byte)(inOffset & 0x000000ff);
            byData[1] = (byte)((inOffset & 0xff00) >> 8);
            byData[2] = (byte)(ioLength & 0x000000ff);
            byData[3] = (byte)((ioLength & 0xff00) >> 8);
            if (!MyDevice.DoGetParameter(byData, outBuffer, ref ioLength, ref iErrorCode)) return iErrorCode;
            
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 參數 GET－讀取參數(Get Parameter)
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inOffset">資料起始 Offset 的地址</param>
        /// <param name="outBuffer">存放輸出讀取資料的緩衝區</param>
        /// <param name="ioLength">函式執行成功後，此參數將被寫入輸出的緩衝區大小</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetParameter(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength,
                                       int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = GetParameter(inNodeID, inOffset, outBuffer, ref ioLength, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 從設備表格設定通卡機/站長機資料
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inReaderID">從設備的編號</param>
        /// <param name="inTable">表格編號</param>
        /// <param name="inBuffer">欲寫入的資料</param>
        /// <param name="inBufSize">欲寫入資料的大小</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetSlaveDevice(int inNodeID, int inReaderID, int inTable, byte[] inBuffer, int inBufSize,
                                         uint inHandle, int inTimeout)
        {
            // 防呆
            if (inBuffer == null || inBuffer.Length <= 0 || inBufSize <= 0 || inBuffer.Length < inBufSize)
                return -4004;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 
            int iErrorCode = 0;
            // The 7-byte header is reader ID (16-bit LE), half the timeout (16-bit LE), a table
            // byte, and data length (16-bit LE). For example, a timeout of 3000 is sent as 1500
            // (0x05DC).
            byte[] byData = new byte[inBufSize + 7];

            byData[0] = (byte)(inReaderID & 0x000000ff);
            byData[1] = (byte)((inReaderID & 0xff00) >> 8);
            // The timeout is halved and sent in the packet, separate from the channel timeout that
            // was set to the full inTimeout.
            byData[2] = (byte)(((inTimeout / 2) & 0x000000ff));
            byData[3] = (byte)(((inTimeout / 2) & 0xff00) >> 8);
            byData[4] = (byte)inTable;
            byData[5] = (byte)(inBufSize & 0x000000ff);
            byData[6] = (byte)((inBufSize & 0xff00) >> 8);            
            Array.Copy(inBuffer, 0, byData, 7, inBufSize);

            if (!MyDevice.DoSetSlaveDevice(byData, ref iErrorCode)) return iErrorCode;            
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 從設備表格設定通卡機/站長機資料
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inReaderID">從設備的編號</param>
        /// <param name="inTable">表格編號</param>
        /// <param name="inBuffer">欲寫入的資料</param>
        /// <param name="inBufSize">欲寫入資料的大小</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int SetSlaveDevice(string inAddress, int inPort, int inNodeID, int inReaderID, int inTable, byte[] inBuffer, 
                                         int inBufSize, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = SetSlaveDevice(inNodeID, inReaderID, inTable, inBuffer, inBufSize, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 從設備表格取得通卡機/站長機資料
        /// </summary>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inReaderID">從設備的編號</param>
        /// <param name="inTable">表格編號</param>
        /// <param name="outBuffer">存放讀取資料的陣列</param>
        /// <param name="ioLength">輸入緩衝區大小，輸出讀取資料的大小</param>
        /// <param name="inHandle">Handle of TCP Channle</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetSlaveDevice(int inNodeID, int inReaderID, int inTable, byte[] outBuffer, ref int ioLength,
                                         uint inHandle, int inTimeout)
        {
            // 防呆
            if (outBuffer == null || outBuffer.Length <= 0 || ioLength <= 0)
                return -4005;

            // 由handle找出設備
            CDeviceHDE200 MyDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (MyDevice == null)
                return -1004;

            // 開始進行 
            int iErrorCode = 0;
            // Same header as SetSlaveDevice but without the length field; the reply size comes
            // back through ioLength.
            byte[] byData = new byte[5];
    
            byData[0] = (byte)(inReaderID & 0x000000ff);
            byData[1] = (byte)((inReaderID & 0xff00) >> 8);
            byData[2] = (byte)(((inTimeout / 2) & 0x000000ff));
            byData[3] = (byte)(((inTimeout / 2) & 0xff00) >> 8);
            byData[4] = (byte)inTable;

            if (!MyDevice.DoGetSlaveDevice(byData, outBuffer, ref ioLength, ref iErrorCode)) return iErrorCode;                                
            return 0;
        }

        /// <summary>
        /// SYRANOR2400/HDE-200 從設備表格取得通卡機/站長機資料
        /// </summary>
        /// <param name="inAddress">指定HDE-200 的工作站之網域名稱</param>
        /// <param name="inPort">指定HDE-200 的工作站的工作端號</param>
        /// <param name="inNodeID">節點號碼</param>
        /// <param name="inReaderID">從設備的編號</param>
        /// <param name="inTable">表格編號</param>
        /// <param name="outBuffer">存放讀取資料的陣列</param>
        /// <param name="ioLength">輸入緩衝區大小，輸出讀取資料的大小</param>
        /// <param name="inTimeout">timeout</param>
        /// <returns></returns>
        public static int GetSlaveDevice(string inAddress, int inPort, int inNodeID, int inReaderID, int inTable, 
                                         byte[] outBuffer, ref int ioLength, int inTimeout)
        {
            int iErrorCode = 0;
            uint uiHandle = 0;

            iErrorCode = OpenChannel(inAddress, inPort, ref uiHandle);

            if (iErrorCode == 0)
                iErrorCode = GetSlaveDevice(inNodeID, inReaderID, inTable, outBuffer, ref ioLength, uiHandle, inTimeout);

            CloseChannel(uiHandle);
            return iErrorCode;
        }

        #endregion

        #region === 內部程式 ===

        // 若成功，會回傳 CDeviceHDE200；反之，回傳 null
        private static CDeviceHDE200 GetDeviceObjectByHandle(uint inHandle, int inNodeID, int inTimeout)
        {
            // The handle registry is shared with the SYRANOR2400 functions, so a handle opened
            // through either class resolves here.
            ICommunicate MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(inHandle);
            if (MyCommunicate == null)
                return null;

            // Setting the timeout changes the shared channel, so it also affects later calls on
            // the same handle.
            MyCommunicate.Timeout = inTimeout;
            CDeviceHDE200 MyDevice = new CDeviceHDE200(MyCommunicate, inNodeID);
            return MyDevice;
        }

        #endregion
    }
}
