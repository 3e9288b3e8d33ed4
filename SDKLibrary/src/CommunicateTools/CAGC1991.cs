using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// AGC1991電文編譯
    /// </summary>
    public class CAGC1991 : IAGC1991
    {
        /// <summary>
        /// Header Offset 0
        /// </summary>
        const byte COMMAND_STX24 = 0x24;
        /// <summary>
        /// Header Offset 0
        /// </summary>
        const byte COMMAND_STX = 0x19;
        /// <summary>
        /// Command Offset 6 or 4 ; Read Mode
        /// </summary>
        const byte COMMAND_READ = 0x00;
        /// <summary>
        /// Command Offset 6 or 4 ; Write Mode
        /// </summary>
        const byte COMMAND_WRITE = 0x01;
        /// <summary>
        /// Command Offset 6 or 4 ; Read and Write Mode ; Master Mode Only
        /// </summary>
        const byte COMMAND_RW = 0x02;
        /// <summary>
        /// Command Offset 6 or 4 ; Polling用起始碼 ;
        /// </summary>
        const byte COMMAND_POLLING_0X10 = 0x10;
        /// <summary>
        /// Command Offset 6 or 4 ; Polling用起始碼 ;
        /// </summary>
        const byte COMMAND_POLLING_0X1F = 0x1F;
        /// <summary>
        /// Command Offset 31; B => 0x03 + Pos3 + Pos4
        /// </summary>
        const byte COMMAND_ETX = 0x03;

        /// <summary>
        /// Command Offset 6 or 4 ; Dump卡用
        /// </summary>
        const byte COMMAND_DUMP = 0x14;

        /// <summary>
        /// 一次指令電文固定長度
        /// </summary>
        public const int BASE_COMMAND_LENGTH = 13;

        /// <summary>
        /// 一次指令電文固定長度
        /// </summary>
        public const int BASE_COMMAND_LENGTH24 = 11;

        /// <summary>
        /// 商用機房認證用參數長度
        /// </summary>
        public const int DEFAULT_AGC_LENGTH = 3;

        #region -- 實現 IAGC1991 --
        /// <summary>
        /// 讀取編碼(0x00)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public byte[] ReadEncode(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            if (hexData == null || hexData.Length == 0)
            {
                return null;
            }
            return CAGC1991.sReadEncode(node, packNun, hexData[0], sAGC);
        }

        /// <summary>
        /// 讀取編碼(0x00)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="rTable">接收資料用的table</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public byte[] ReadEncodeEx(int node, int packNun, int rTable, byte[] sAGC)
        {
            return CAGC1991.sReadEncode(node, packNun, rTable, sAGC);
        }

        /// <summary>
        /// 寫入編碼(0x01)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public byte[] WriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            return CAGC1991.sWriteEncode(node, packNun, hexData, sAGC);
        }

        /// <summary>
        /// 讀取寫入編碼(0x02)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">傳送封包</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public byte[] ReadWriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            return CAGC1991.sReadWriteEncode(node, packNun, hexData, sAGC);
        }

        /// <summary>
        /// Polling Encode
        /// </summary>
        /// <param name="node"></param>
        /// <param name="packNun"></param>
        /// <param name="dataIndex"></param>
        /// <param name="hexData"></param>
        /// <param name="sAGC"></param>
        /// <returns></returns>
        public byte[] PollingEncode(int node, int packNun, int dataIndex, byte[] hexData, byte[] sAGC)
        {
            return CAGC1991.sPollingEncode(node, packNun, dataIndex, sAGC);
        }

        /// <summary>
        /// Polling Encode
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="lastIndex">最後讀取到記錄</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public byte[] PollingEncodeEx(int node, int packNun, int lastIndex, byte[] sAGC)
        {
            return CAGC1991.sPollingEncode(node, packNun, lastIndex, sAGC);
        }
        #endregion

        /// <summary>
        /// 讀取編碼(0x00)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="rTable">hexData 裡的元素，要讀取的table</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sReadEncode(int node, int packNun, int rTable, byte[] sAGC)
        {
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_READ, 1, sAGC);
            // With one data byte the frame is 13 bytes and the data sits at 9, before the two CRC
            // bytes and the end byte.
            encodeArray[CAGC1991.BASE_COMMAND_LENGTH - 4] = (byte)rTable;
            // The CRC has to be set before the agent code, because the scrambled code is worked
            // out from the CRC bytes and the packet number.
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// 寫入編碼(0x01)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sWriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            if (hexData == null || hexData.Length == 0)
            {
                return null;
            }
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_WRITE, hexData.Length, sAGC);
            // Data over 255 bytes starts at 11, after the two extra length bytes that
            // CreateBaseArray writes at 9 and 10.
            int posCopy = hexData.Length <= 255 ? BASE_COMMAND_LENGTH - 4 : BASE_COMMAND_LENGTH24;
            Array.Copy(hexData, 0, encodeArray, posCopy, hexData.Length);
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// 讀取寫入編碼(0x02)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">傳送封包</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sReadWriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            if (hexData == null || hexData.Length == 0)
            {
                return null;
            }
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_RW, hexData.Length, sAGC);
            int posCopy = hexData.Length <= 255 ? BASE_COMMAND_LENGTH - 4 : BASE_COMMAND_LENGTH24;
            Array.Copy(hexData, 0, encodeArray, posCopy, hexData.Length);
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// Polling Encode
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="lastIndex">最後讀取到記錄</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sPollingEncode(int node, int packNun, int lastIndex, byte[] sAGC)
        {
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_POLLING_0X10, 1, sAGC);
            encodeArray[CAGC1991.BASE_COMMAND_LENGTH - 4] = (byte)lastIndex;
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// Dump卡用開始Encode
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sBeginDumpCardEncode(int node, int packNun, byte[] sAGC)
        {
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_DUMP, 2, sAGC);
            // The begin-dump frame carries two data bytes, both 0x01.
            encodeArray[9] = 0x01;
            encodeArray[10] = 0x01;
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// Dump卡用Keep Encode
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="sAGC">"agc認證密碼" (3 bytes)</param>
        /// <returns></returns>
        public static byte[] sKeepDumpCardEncode(int node, int packNun, byte[] sAGC)
        {
            byte[] encodeArray = CreateBaseArray(node, packNun, CAGC1991.COMMAND_DUMP, 1, sAGC);
            encodeArray[9] = 0x02;
            SetCRC16(encodeArray);
            SetAGC(encodeArray, sAGC);
            return encodeArray;
        }

        /// <summary>
        /// 電文基本配置
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="commandNun"></param>
        /// <param name="dataLength"></param>
        /// <param name="inData"></param>
        /// <returns></returns>
        public static byte[] CreateBaseArray24(int node, int packNun, byte commandNun, int dataLength, byte[] inData)
        {
            int arrayLength = CAGC1991.BASE_COMMAND_LENGTH24;
            // The frame grows by the data length beyond one byte; above 255 bytes two more bytes
            // are counted, and the length is capped at 65535.
            if (dataLength > 1)
            {
                if (dataLength <= 0xFF)
                {
                    arrayLength = arrayLength + dataLength - 1;
                }
                else
                {
                    if (dataLength > 65535)
                    {
                        dataLength = 65535;
                    }
                    arrayLength = arrayLength + dataLength + 1;
                }
            }
            else
            {
                // A length of zero or less is treated as one data byte, so an empty frame still
                // has one.
                dataLength = 1;
            }
            byte[] encodeArray = new byte[arrayLength];
            encodeArray[0] = CAGC1991.COMMAND_STX24;
            encodeArray[1] = (byte)packNun;
            encodeArray[2] = (byte)node;
            encodeArray[3] = 0x00;
            encodeArray[4] = commandNun;

            int dataOff = dataLength;
            // The length check byte is the inverse of the length; for a long length the two bytes
            // are XORed first, so 300 (0x012C) gives 0x2D and then 0xD2.
            if (dataOff >= 0x100) dataOff = ((dataOff & 0xFF) ^ ((dataOff & 0xFF00) >> 8));
            dataOff = (dataOff ^ 0xFF) & 0xFF;

            encodeArray[5] = (byte)dataOff;
            // Zero here marks a long frame whose real length follows at 7 and 8, low byte first,
            // and whose data then starts at 9.
            encodeArray[6] = (byte)(dataLength <= 0xFF ? dataLength : 0);
            int dataStart = 7;
            if (dataLength >= 0x100)
            {
                encodeArray[7] = (byte)(dataLength & 0xFF);
                encodeArray[8] = (byte)((dataLength & 0xFF00) >> 8);
                dataStart = 9;
            }
            Array.ConstrainedCopy(inData, 0, encodeArray, dataStart, dataLength);
            encodeArray[arrayLength - 3] = CAGC1991.COMMAND_ETX;
            // Here the CRC covers everything up to the end byte and is stored low byte first in
            // the last two bytes.
            int crcValue = CRC16.GenCRC16(encodeArray, arrayLength - 2);
            encodeArray[arrayLength - 2] = (byte)(crcValue & 0xFF);
            encodeArray[arrayLength - 1] = (byte)((crcValue & 0xFF00) >> 8);
            return encodeArray;
        }

        /// <summary>
        /// 電文基本配置
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="commandNun"></param>
        /// <param name="dataLength"></param>
        /// <param name="sAGC"></param>
        /// <returns></returns>
        public static byte[] CreateBaseArray(int node, int packNun, byte commandNun, int dataLength, byte[] sAGC)
        {
            int arrayLength = CAGC1991.BASE_COMMAND_LENGTH;
            if (dataLength > 1)
            {
                if (dataLength <= 0xFF)
                {
                    arrayLength = arrayLength + dataLength - 1;
                }
                else
                {
                    if (dataLength > 65535)
                    {
                        dataLength = 65535;
                    }
                    arrayLength = arrayLength + dataLength + 1;
                }
            }
            else
            {
                dataLength = 1;
            }
            byte[] encodeArray = new byte[arrayLength];
            encodeArray[0] = CAGC1991.COMMAND_STX;   //stx
            encodeArray[1] = (byte)packNun;
            encodeArray[2] = (byte)node;
            // Without a 3-byte agent code the code bytes stay zero; otherwise they are placed in
            // reverse order.
            if (sAGC != null && sAGC.Length >= CAGC1991.DEFAULT_AGC_LENGTH)
            {
                encodeArray[3] = sAGC[2];
                encodeArray[4] = sAGC[1];
                encodeArray[5] = sAGC[0];
            }
            encodeArray[6] = commandNun;

            int dataOff = dataLength;
            if (dataOff >= 0x100) dataOff = (dataOff & 0xFF) ^ ((dataOff & 0xFF00) >> 8);
            dataOff = (dataOff ^ 0xFF) & 0xFF;

            encodeArray[7] = (byte)dataOff;
            // Zero here marks a long frame whose real length follows at 9 and 10, low byte first.
            encodeArray[8] = (byte)(dataLength <= 0xFF ? dataLength : 0);
            if (dataLength >= 0x100)
            {
                encodeArray[9] = (byte)(dataLength & 0xFF);
                encodeArray[10] = (byte)((dataLength & 0xFF00) >> 8);
            }
            encodeArray[arrayLength - 1] = CAGC1991.COMMAND_ETX;
            return encodeArray;
        }

        /// <summary>
        /// 電文填入CRC16校驗
        /// </summary>
        /// <param name="ioArray"></param>
        /// <returns></returns>
        private static void SetCRC16(byte[] ioArray)
        {
            // The CRC covers everything before itself and is stored low byte first in the three
            // bytes before the end byte.
            int crcValue = CRC16.GenCRC16(ioArray, ioArray.Length - 3);
            ioArray[ioArray.Length - 2] = (byte)((crcValue & 0xFF00) >> 8);
            ioArray[ioArray.Length - 3] = (byte)(crcValue & 0xFF);
        }

        /// <summary>
        /// 設定電文認證碼
        /// </summary>
        /// <param name="ioArray"></param>
        /// <returns></returns>
        private static void SetAGC(byte[] ioArray, byte[] sAGC)
        {
            // The packet number and CRC both go into the scramble, so any change to the frame
            // content after this call leaves a stale agent code.
            byte[] _ret = EncryptionAgentCode(sAGC, ioArray[1], ioArray[ioArray.Length - 3], ioArray[ioArray.Length - 2]);
            Array.Copy(_ret, 0, ioArray, 3, 3);
        }

        /// <summary>
        /// 加密Agent Code
        /// </summary>
        /// <param name="inSAGC">agent code (3 bytes)</param>
        /// <param name="inPackNo">offset 1</param>
        /// <param name="inCRC16_0">offset Length-3</param>
        /// <param name="inCRC16_1">offset Length-2</param>
        /// <returns></returns>
        public static byte[] EncryptionAgentCode(byte[] inSAGC, byte inPackNo, byte inCRC16_0, byte inCRC16_1)
        {
            byte[] sEAGC = new byte[CAGC1991.DEFAULT_AGC_LENGTH];
            Array.Clear(sEAGC, 0, CAGC1991.DEFAULT_AGC_LENGTH);

            // A missing, short or all-zero code yields three zero bytes, so such frames carry no
            // scrambled code.
            if (inSAGC == null || inSAGC.Length < CAGC1991.DEFAULT_AGC_LENGTH || (inSAGC[0] == 0 && inSAGC[1] == 0 && inSAGC[2] == 0))
            {
                return sEAGC;
            }

            // The three masks are byte rotations of the packet number and the two CRC bytes; the
            // second one is also inverted.
            int tX1 = CAGC1991.GetInt32From3Bytes(inCRC16_0, inPackNo, inCRC16_1);
            int tX2 = GetInt32From3Bytes(inPackNo, inCRC16_1, inCRC16_0);
            tX2 ^= 0x00FFFFFF;
            int tX3 = GetInt32From3Bytes(inCRC16_1, inCRC16_0, inPackNo);

            // The agent code is XORed with each mask in turn, with a 4-bit rotation within 24 bits
            // between steps.
            int nSAGC = CAGC1991.GetInt32From3Bytes(inSAGC[2], inSAGC[1], inSAGC[0]);
            nSAGC ^= tX1;
            nSAGC = CAGC1991.RightRotate4BitInInt24(nSAGC);
            nSAGC ^= tX2;
            nSAGC = CAGC1991.RightRotate4BitInInt24(nSAGC);
            nSAGC ^= tX3;
            sEAGC[2] = (byte)(nSAGC & 0xFF);
            sEAGC[1] = (byte)((nSAGC & 0xFF00) >> 8);
            sEAGC[0] = (byte)((nSAGC & 0xFF0000) >> 16);

            return sEAGC;
        }
        
        /// <summary>
        /// 解密Agent Code
        /// </summary>
        /// <param name="inAGC">agent code (3 bytes)</param>
        /// <param name="inPackNo">offset 1</param>
        /// <param name="inCRC16_0">offset Length-3</param>
        /// <param name="inCRC16_1">offset Length-2</param>
        /// <returns></returns>
        public static byte[] DecryptionAgentCode(byte[] inAGC, byte inPackNo, byte inCRC16_0, byte inCRC16_1)
        {
            byte[] sDAGC = new byte[CAGC1991.DEFAULT_AGC_LENGTH];
            Array.Clear(sDAGC, 0, CAGC1991.DEFAULT_AGC_LENGTH);

            if (inAGC == null || inAGC.Length < CAGC1991.DEFAULT_AGC_LENGTH || (inAGC[0] == 0 && inAGC[1] == 0 && inAGC[2] == 0))
            {
                return sDAGC;
            }

            // These steps undo the encryption in reverse order, with left rotations and the masks
            // swapped.
            int tX1 = GetInt32From3Bytes(inCRC16_1, inCRC16_0, inPackNo);
            int tX2 = GetInt32From3Bytes(inPackNo, inCRC16_1, inCRC16_0);
            tX2 ^= 0x00FFFFFF;
            int tX3 = GetInt32From3Bytes(inCRC16_0, inPackNo, inCRC16_1);

            int nAGC = GetInt32From3Bytes(inAGC[0], inAGC[1], inAGC[2]);
            nAGC ^= tX1;
            nAGC = CAGC1991.LeftRotate4BitInInt24(nAGC);
            nAGC ^= tX2;
            nAGC = CAGC1991.LeftRotate4BitInInt24(nAGC);
            nAGC ^= tX3;
            sDAGC[0] = (byte)(nAGC & 0xFF);
            sDAGC[1] = (byte)((nAGC & 0xFF00) >> 8);
            sDAGC[2] = (byte)((nAGC & 0xFF0000) >> 16);

            return sDAGC;
        }

        /// <summary>
        /// 將Byte轉為Int32(只使用後三個Byte)
        /// </summary>
        /// <param name="inByte2"></param>
        /// <param name="inByte1"></param>
        /// <param name="inByte0"></param>
        /// <returns></returns>
        private static int GetInt32From3Bytes(byte inByte2, byte inByte1, byte inByte0)
        {
            Int32 nByte2 = inByte2;
            Int32 nByte1 = inByte1;
            Int32 nByte0 = inByte0;
           
            return ((nByte2) << 16) | ((nByte1) << 8) | nByte0;
        }

        /// <summary>
        /// 將Int32向右旋轉4 Bit(只是用後面24bit)
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        private static int RightRotate4BitInInt24(int inValue)
        {
            // Only the low 24 bits take part; 0x123456 rotates right to 0x612345.
            return (inValue & 0xFFFFF0) >> 4 | ((inValue & 0x0F) << 20);
        }

        /// <summary>
        /// 將Int32向左旋轉4 Bit(只是用後面24bit)
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        private static int LeftRotate4BitInInt24(int inValue)
        {
            // 0x123456 rotates left to 0x234561, the inverse of the right rotation.
            return (inValue & 0x0FFFFF) << 4 | ((inValue & 0xF00000) >> 20);
        }

        #region -- New Device --

        /// <summary>
        /// sFn1讀取編碼(0x00)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="inFunction"></param>
        /// <returns></returns>
        public static byte[] sReadEncode24(int node, int packNun, int inFunction)
        {
            byte[] hexData = new byte[1];
            hexData[0] = (byte)inFunction;
            byte[] encodeArray = CreateBaseArray24(node, packNun, CAGC1991.COMMAND_READ, hexData.Length, hexData);
            return encodeArray;
        }

        /// <summary>
        /// sFn1寫入編碼(0x01)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <returns></returns>
        public static byte[] sWriteEncode24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, CAGC1991.COMMAND_WRITE, hexData.Length, hexData);
            return encodeArray;
        }

        /// <summary>
        /// sFn2讀取編碼(0x02)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <returns></returns>
        public static byte[] sMultiReadEncode24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, CAGC1991.COMMAND_RW, hexData.Length, hexData);
            return encodeArray;
        }

        /// <summary>
        /// sFn2寫入編碼(0x03)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <returns></returns>
        public static byte[] sMultiWriteEncode24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x03, hexData.Length, hexData);
            return encodeArray;
        }

        /// <summary>
        /// SFn1 sWriteEncodeEx24(0x04)
        /// </summary>
        /// <param name="node">agent code</param>
        /// <param name="packNun">封包流水號</param>
        /// <param name="hexData">欲輸入的16進位陣列,需分段傳送</param>
        /// <returns></returns>
        public static byte[] sWriteEncodeEx24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x04, hexData.Length, hexData);
            return encodeArray;
        }

        public static byte[] sInfoRead24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x05, hexData.Length, hexData);
            return encodeArray;
        }

        public static byte[] sInfoWrite24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x06, hexData.Length, hexData);
            return encodeArray;
        }

        public static byte[] sStatusRequest24(int node, int packNun, byte[] hexData)
        {
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x07, hexData.Length, hexData);
            return encodeArray;
        }

        public static byte[] sStatusReset24(int node, int packNun, byte[] hexData, byte[] sAGC)
        {
            // The agent code argument is not used; frames of this kind carry no code.
            byte[] encodeArray = CreateBaseArray24(node, packNun, 0x08, hexData.Length, hexData);
            return encodeArray;
        }
        #endregion
    }
}
