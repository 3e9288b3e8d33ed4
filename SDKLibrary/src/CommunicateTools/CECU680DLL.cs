/*
 * Offers a static, handle-based API for the ECU-680 controller. Each call looks up the communicate
 * object for a channel handle, wraps it in a new CDeviceECU680 for the given node, runs the device
 * operation and turns the outcome into an int: 0 for success, -1004 when the handle has no
 * communicate object, -9004 for an empty card ID, otherwise the device's error code. Channels are
 * opened, closed and looked up through SYRANOR2400DLL. Address-based overloads open a channel,
 * call the handle overload and close it in one step. Polling records, version bytes and card data
 * are packed or unpacked here.
 */
using System;

using SDKLibrary.CommunicateTools;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Class to provide provide an interface for application to access to ECU-680
    /// </summary>
    public static class CECU680DLL
    {
        #region Public Function
        /// <summary>
        /// Channel handling is delegated to SYRANOR2400DLL, so handles from either class share the
        /// same lookup.
        /// </summary>
        public static int OpenChannel(string inAddress, int inPort, ref uint outHandle)
        {
            // The handle written to outHandle is what every handle-based method here expects as
            // inHandle.
            return SYRANOR2400DLL.OpenChannel(inAddress, inPort, ref outHandle);
        }

        public static int CloseChannel(uint inHandle)
        {
            return SYRANOR2400DLL.CloseChannel(inHandle);
        }

        /// <summary>
        /// Get polling data from controller.
        /// 
        /// </summary>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="inPrevRecord">Polling Record Before: unsigned char (0~255)</param>
        /// <param name="outBuffer">Return Polling Data: max size is 13 bytes</param>
        /// <param name="outRecord">Return Polling Record</param>
        /// <param name="inHandle">Handle returned by OpenEthernetChannel()</param>
        /// <param name="inTimeout">Timeout value in milli-seconds</param>
        /// <param name="outBuffer[0]">Polling Record Now: unsigned char</param>
        /// <param name="outBuffer[1~]">Polling Record Data: (1~12bytes) + (Marker Code)</param>
        /// <returns>0 : No Error</returns>
        public static int Polling(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            // A handle with no communicate object gives null and so -1004, before anything is sent
            // to the device.
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;
            int ltOutBufSize = 0;
            if (!ltDevice.DoPolling(inPrevRecord, outBuffer, ref ltOutBufSize, ref ltErrorCode))
            {
                return ltErrorCode;
            }
            // Runs only after a successful poll, and takes the record number from the first byte
            // of outBuffer, so outBuffer must have at least one element.
            outRecord = outBuffer[0];

            return 0;
        }

        /// <summary>
        /// For Net data record.
        /// </summary>
        public static int PollingEx(int inNodeID, int inPrevRecord, byte[] outBuffer, ref int outRecord, uint inHandle, int inTimeout)
        {
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            // Polls into a private 256-byte buffer and then expands each 16-byte device record
            // into a 72-byte text slot of outBuffer.
            byte[] ltBuffer = new byte[256];
            int ltErrorCode = 0;
            int ltOutBufSize = 0;
            if (!ltDevice.DoPolling(inPrevRecord, ltBuffer, ref ltOutBufSize, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            // The first byte is the record count the device reports; records start at index 1.
            int ltDataCount = ltBuffer[0];
            // Caps the count by what both buffers can hold: (256 - 1) / 16 = 15 records from the
            // device, and outBuffer.Length / 72 slots; for example a 360-byte outBuffer allows 5,
            // so a reported count of 20 is cut to 5.
            int ltMaxCount = Math.Min((ltBuffer.Length - 1) / 16, outBuffer.Length / 72);
            if (ltDataCount > ltMaxCount)
            {
                ltDataCount = ltMaxCount;
            }
            int ltStartIndex = 1;
            for (int i = 0; i < ltDataCount; i++)
            {
                // The node ID, not a value from the record, is what is later written into the
                // field at offset 52.
                int ltTemp = inNodeID;

                // The top bit of the record's first byte is dropped, so 0x85 becomes 5; the index
                // then skips both bytes of this field.
                int ltTemp2 = ltBuffer[ltStartIndex] & 0x7F; // 2 Byte Door in Queitue
                ltStartIndex += 2;
                // Bytes 2 to 5 of the record are decoded into a DateTime by
                // SYRANOR2400DLL.GetTimeFrom4Bytes.
                DateTime ltTime = SYRANOR2400DLL.GetTimeFrom4Bytes(ltBuffer[ltStartIndex + 0], ltBuffer[ltStartIndex + 1],
                                                                ltBuffer[ltStartIndex + 2], ltBuffer[ltStartIndex + 3]);
                ltStartIndex += 4;

                string ltStr = "";
                // Each of the 10 ID bytes becomes the char with the same code; ASCII.GetBytes
                // later turns any code above 127 into '?'.
                for (int j = 0; j < 10; j++) // Total 10 Bytes
                {
                    ltStr += Convert.ToChar(ltBuffer[ltStartIndex + j]);
                }
                ltStartIndex += 10;

                // Zeroes the whole slot first, so bytes not covered by a field are 0 rather than
                // left from earlier contents of outBuffer.
                Array.Clear(outBuffer, i * 72, 72);
                
                // Fill Time
                string ltTS = ltTime.ToString("yyyy/MM/dd HH:mm:ss");
                byte[] ltTBuf = System.Text.Encoding.ASCII.GetBytes(ltTS);
                Array.Copy(ltTBuf, 0, outBuffer, i * 72 + 12, ltTBuf.Length);

                // Fill UID
                byte[] ltBytes = System.Text.Encoding.ASCII.GetBytes(ltStr);
                Array.Copy(ltBytes, 0, outBuffer, i * 72 + 32, ltBytes.Length);
                
                // Fill Door Number
                string ltDoorStr = ltTemp.ToString("D");
                // The node ID as plain decimal digits, for example 3 becomes "3", starting at
                // offset 52.
                byte[] ltDoorBytes = System.Text.Encoding.ASCII.GetBytes(ltDoorStr);
                Array.Copy(ltDoorBytes, 0, outBuffer, i * 72 + 52, ltDoorBytes.Length);

                // Fill Reader Number (Middle Reader #) 
                string ltEventStr = ltTemp2.ToString("X2");
                byte[] ltEventBytes = System.Text.Encoding.ASCII.GetBytes(ltEventStr);
                Array.Copy(ltEventBytes, 0, outBuffer, i * 72 + 62, ltEventBytes.Length);
            }
            
            // Reports how many slots were filled, after the cap above, not the count the device
            // sent.
            outRecord = ltDataCount;

            return 0;
        }

        /// <summary>
        /// 取得時間 (For wiser 231)
        /// </summary>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="outDateTime">Return Time Data</param>
        /// <param name="inHandle">Handle returned by OpenEthernetChannel()</param>
        /// <param name="inTimeout">Timeout value in milli-seconds</param>
        /// <returns>0 : No Error</returns>
        public static int GetDateTime(int inNodeID, ref DateTime outDateTime, uint inHandle, int inTimeout)
        {
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;
            // The device object converts its reply to a DateTime itself; outDateTime is only valid
            // when 0 is returned.
            if (!ltDevice.DoGetDateTime(ref outDateTime, ref ltErrorCode))
            {
                return ltErrorCode;
            }
            return 0;
        }

        public static int GetDateTime(string inAddress, int inPort, int inNodeID, ref DateTime outDateTime, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            // CloseChannel is called on both paths, whether or not the open succeeded, so this
            // overload never leaves its own channel open on return.
            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = GetDateTime(inNodeID, ref outDateTime, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }
        /// <summary>
        /// 設定時間 (For wiser 231)
        /// </summary>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="inDateTime">System Time</param>
        /// <param name="inHandle">Handle returned by OpenEthernetChannel()</param>
        /// <param name="inTimeout">Timeout value in milli-seconds</param>
        /// <returns>0 : No Error</returns>
        public static int SetDateTime(int inNodeID, DateTime inDateTime, uint inHandle, int inTimeout)
        {
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;
            // The DateTime is handed to the device object as is; any encoding to bytes happens
            // inside DoSetDateTime.
            if (!ltDevice.DoSetDateTime(inDateTime, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            return 0;
        }

        /// <summary>
        /// 設定時間 (For wiser 231)
        /// </summary>
        /// <param name="inAddress">Device address</param>
        /// <param name="inPort">Device port</param>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="inDateTime">System Time</param>
        /// <param name="inTimeout">Timeout value in milli-seconds</param>
        /// <returns>0 : No Error</returns>
        public static int SetDateTime(string inAddress, int inPort, int inNodeID, DateTime inDateTime, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = SetDateTime(inNodeID, inDateTime, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        /// <summary>
        /// 取得韌體版本 (For wiser 231)
        /// </summary>
        /// <param name="inAddress">Device address</param>
        /// <param name="inPort">Device port</param>
        /// <param name="inNodeID">Node ID</param>
        /// <param name="outVersion">Return Version String</param>
        /// <param name="inTimeout">Timeout value in milli-seconds</param>
        /// <returns>0 : No Error</returns>
        public static int GetVersion(string inAddress, int inPort, int inNodeID, ref string outVersion, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                CDeviceECU680 ltDevice = GetDeviceObjectByHandle(ltHandle, inNodeID, inTimeout);
                if (ltDevice != null)
                {
                    int ltErrorCode = 0;
                    // ltBufSize goes in as the buffer capacity of 8 and comes back as the length
                    // the device returned.
                    int ltBufSize = 8;
                    byte[] ltBuffer = new byte[ltBufSize];
                    if (ltDevice.DoGetVersion(ltBuffer, ref ltBufSize, ref ltErrorCode))
                    {
                        // Fewer than 8 bytes still counts as success: outVersion then carries a
                        // message with the length instead of a version.
                        if (ltBufSize >= 8)
                        {
                            // Byte 3 is printed in decimal and bytes 4 to 7 in hex, so a byte 0x12
                            // prints as "12", not "18"; the last three are joined after a literal
                            // "20" prefix.
                            outVersion = String.Format("{0}.{1} , 20{2}/{3}/{4}", ltBuffer[3].ToString(),
                                                                              ltBuffer[4].ToString("X2"),
                                                                              ltBuffer[5].ToString("X2"),
                                                                              ltBuffer[6].ToString("X2"),
                                                                              ltBuffer[7].ToString("X2")
                                                                              );                            
                        }
                        else
                        {
                            outVersion = String.Format("Return Length of Version Data: {0}", ltBufSize);
                        }
                        ltRet = 0;
                    }
                    else
                    {
                        ltRet = ltErrorCode;
                    }
                }
                else
                {
                    ltRet = -1004;
                }
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        /// <summary>
        /// Non-batch, for R8
        /// Batch yes, for R7
        /// 
        /// </summary>
        public static int SetMemoryData(int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            // The device lookup comes first, so a bad handle returns -1004 even when inBufSize is
            // 0; a zero size then sends nothing and returns 0.
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrCode = 0;
            const int ltAvailSize = 64;

            // Sends the data in pieces of at most 64 bytes, each at inOffset plus its position:
            // 150 bytes go as 64 at inOffset, 64 at inOffset + 64 and 22 at inOffset + 128.
            for (int i = 0; i < inBufSize; i += ltAvailSize)
            {
                int ltLength = (inBufSize - i > ltAvailSize) ? ltAvailSize : (inBufSize - i);
                byte[] ltBuffer = new byte[ltLength];

                Array.Copy(inBuffer, i, ltBuffer, 0, ltLength);

                int ltErrorCode = 0;
                if (!ltDevice.DoSetMemoryData(inOffset + i, ltBuffer, ltLength, ref ltErrorCode))
                {
                    // Stops at the first failed piece and returns its error; pieces already sent
                    // stay written on the device.
                    ltErrCode = ltErrorCode;
                    break;
                }
            }

            return ltErrCode;
        }

        public static int SetMemoryData(string inAddress, int inPort, int inNodeID, int inOffset, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = SetMemoryData(inNodeID, inOffset, inBuffer, inBufSize, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        public static int GetMemoryData(string inAddress, int inPort, int inNodeID, int inOffset, byte[] outBuffer, ref int ioLength, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                CDeviceECU680 ltDevice = GetDeviceObjectByHandle(ltHandle, inNodeID, inTimeout);
                if (ltDevice != null)
                {
                    int ltErrorCode = 0;
                    // Two steps: DoSetReadMemory first sets the start offset and length, then
                    // DoReadMemoryData fetches the data into a 256-byte buffer.
                    if (ltDevice.DoSetReadMemory(inOffset, ioLength, ref ltErrorCode))
                    {
                        int ltBufSize = 256;
                        byte[] ltBuffer = new byte[ltBufSize];
                        if (ltDevice.DoReadMemoryData(ltBuffer, ref ltBufSize, ref ltErrorCode))
                        {
                            // The reply's first byte is skipped and the rest copied to the start
                            // of outBuffer, so ioLength becomes one less than the reply size; the
                            // reply must have at least one byte, and outBuffer must hold ltBufSize
                            // - 1 bytes, or Array.Copy throws.
                            Array.Copy(ltBuffer, 1, outBuffer, 0, ltBufSize - 1);
                            ioLength = ltBufSize - 1;
                            ltRet = 0;
                        }
                        else
                        {
                            ltRet = ltErrorCode;
                        }
                    }
                    else
                    {
                        ltRet = ltErrorCode;
                    }
                }
                else
                {
                    ltRet = -1004;
                }
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        public static int SingleAddCard(int inNodeID, string inCardID, int inTimeZone, DateTime inValidPeriod, uint inHandle, int inTimeout)
        {
            // Checked before the handle lookup, so an empty or null ID gives -9004 even for a bad
            // handle.
            if (String.IsNullOrEmpty(inCardID))
            {
                return -9004;
            }

            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;

            // Layout: bytes 0 to 9 hold the card ID, byte 10 the time zone, bytes 11 to 14 the
            // validity period, and byte 15 stays zero.
            byte[] ltBuffer = new byte[16];  // Expand the size to 16 bytes will help the value of mask.
            Array.Clear(ltBuffer, 0, 16);  // Clear first

            int ltLength = inCardID.Length;
            // IDs longer than 10 characters are cut to the first 10; shorter ones leave the
            // remaining bytes zero. Each char keeps only its low 8 bits.
            ltLength = (ltLength > 10) ? 10 : ltLength;  // Max: 10 Bytes
            for (int i = 0; i < ltLength; i++)
            {
                ltBuffer[i] = (byte)inCardID[i];
            }

            // Only the low 8 bits of inTimeZone survive the cast.
            ltBuffer[10] = (byte)inTimeZone;   //TimeZone

            // Period
            int ltMask = 0x07FFFFFF;
            long ltVP = 0;

            // Packs the period into 27 bits: year minus 2000 in bits 20 to 26, month in 16 to 19,
            // day in 11 to 15, hour in 6 to 10 and minute in 0 to 5. For hour 10 and minute 30 the
            // low bits are (10 << 6) | 30 = 670 = 0x29E.
            ltVP |= (((inValidPeriod.Year - 2000) & 0x7F) << 20);
            ltVP |= ((inValidPeriod.Month & 0x0F) << 16);
            ltVP |= ((inValidPeriod.Day & 0x1F) << 11);
            ltVP |= ((inValidPeriod.Hour & 0x1F) << 6);
            ltVP |= (inValidPeriod.Minute & 0x3F);
            ltVP &= ltMask; // 5 bit mask: 0x07FFFFFF

            if (ltMask == 0x07FFFFFF)
            {
                // With ltMask set to 0x07FFFFFF above, this branch is taken: the packed value goes
                // out big-endian in bytes 11 to 14, and byte 11 can only be 0 to 7.
                ltBuffer[11] = (byte)((ltVP & 0xFF000000) >> 24); // VP                
                ltBuffer[12] = (byte)((ltVP & 0x00FF0000) >> 16); // VP
                ltBuffer[13] = (byte)((ltVP & 0x0000FF00) >> 8);  // VP               
                ltBuffer[14] = (byte)(ltVP & 0x000000FF);         // VP  
            }
            else
            {
                ltBuffer[11] = (byte)((ltVP & 0x000F0000) >> 16); // VP                
                ltBuffer[12] = (byte)((ltVP & 0x0000FF00) >> 8);  // VP
                ltBuffer[13] = (byte)(ltVP & 0x000000FF);         // VP               
            }

            if (!ltDevice.DoSingleAddCard(ltBuffer, ltBuffer.Length, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            return 0;
        }

        public static int SingleAddCard(string inAddress, int inPort, int inNodeID, string inCardID, int inTimeZone, DateTime inValidPeriod, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = SingleAddCard(inNodeID, inCardID, inTimeZone, inValidPeriod, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        public static int SingleDeleteCard(int inNodeID, string inCardID, uint inHandle, int inTimeout)
        {
            if (String.IsNullOrEmpty(inCardID))
            {
                return -9004;
            }

            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;

            // The delete command carries only the 10-byte ID field, with no time zone or period.
            byte[] ltBuffer = new byte[10];  
            Array.Clear(ltBuffer, 0, 10);  // Clear first

            int ltLength = inCardID.Length;
            ltLength = (ltLength > 10) ? 10 : ltLength;  // Max: 10 Bytes
            for (int i = 0; i < ltLength; i++)
            {
                ltBuffer[i] = (byte)inCardID[i];
            }         

            if (!ltDevice.DoSingleDeleteCard(ltBuffer, ltBuffer.Length, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            return 0;
        }

        public static int SingleDeleteCard(string inAddress, int inPort, int inNodeID, string inCardID, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = SingleDeleteCard(inNodeID, inCardID, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        #region Public Function for MIFARE reader setting
        /// <summary>
        /// Initial Function for reset the generic network module of the Waiser231.
        /// </summary>
        public static int Init(int inNodeID, int inMode, uint inHandle, int inTimeout)
        {
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;

            // inMode is passed to the device unchanged; its meaning is defined by DoInit and the
            // device.
            if (!ltDevice.DoInit(inMode, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            return 0;
        }


        public static int SetMifareParameter(string inAddress, int inPort, int inNodeID, byte[] inBuffer, int inBufSize, int inTimeout)
        {
            int ltRet = 0;
            uint ltHandle = 0;

            ltRet = OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltRet == 0)
            {
                ltRet = SetMifareParameter(inNodeID, inBuffer, inBufSize, ltHandle, inTimeout);
            }
            CloseChannel(ltHandle);

            return ltRet;
        }

        /// <summary>
        /// [1] Mifare Style EM read sectors
        /// [2] Mifare Style Password 
        /// [3] Sectors for polling
        /// [4] Mifare Style Type: Block A to Block A or Block A to Block B
        /// </summary>
        public static int SetMifareParameter(int inNodeID, byte[] inBuffer, int inBufSize, uint inHandle, int inTimeout)
        {
            CDeviceECU680 ltDevice = GetDeviceObjectByHandle(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }

            int ltErrorCode = 0;

            // inBuffer and inBufSize go to the device unchanged; the layout listed in the summary
            // is not checked here.
            if (!ltDevice.DoSetMifareParameter(inBuffer, inBufSize, ref ltErrorCode))
            {
                return ltErrorCode;
            }

            return 0;
        }
		#endregion  // End Public Function for MIFARE reader setting
        #endregion  // End Public Function

        #region Private Function
        /// <summary>
        /// Every public call builds a new CDeviceECU680 around the looked-up communicate object, so
        /// no device-object state carries over from one call to the next.
        /// </summary>
        private static CDeviceECU680 GetDeviceObjectByHandle(uint inHandle, int inNodeID, int inTimeout)
        {
            ICommunicate ltCom = SYRANOR2400DLL.GetCommunicateTool_ByHandle(inHandle);

            if (ltCom == null)
            {
                return null;
            }

            // The caller's timeout is set on the communicate object before the device object is
            // built, so it applies to the operation that follows.
            ltCom.Timeout = inTimeout;

            return new CDeviceECU680(ltCom, inNodeID);
        }
        #endregion  // End Private Function
    }
}
