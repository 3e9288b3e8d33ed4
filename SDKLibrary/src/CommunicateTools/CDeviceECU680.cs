/*
 * Gives one device node typed access to numbered tables, and each public method maps to a fixed
 * table number. Read calls go through the base class's DoReadTable, which fills outBuffer and
 * updates outBufSize. Write calls build or pass a byte payload to DoWriteTable. Every method
 * returns a bool and reports failure through ioErrorCode. The constructor binds the object to a
 * communicator and node id through InitializeBase, and the finalizer calls TerminateBase.
 */
using System;

using CommLibrary;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Summary description for CDeviceECU680
    /// </summary>
    public class CDeviceECU680 : ADeviceBaseTB
    {
        #region Constructors and Destructors

        /// <summary>
        /// Constructor of CDeviceECU680
        /// </summary>
        public CDeviceECU680(ICommunicate inCommunicate, int inNodeid)
        {
            // The communicator and node id are handed to the base class once, so every later table
            // call from this instance targets that one node.
            Initialize(inCommunicate, inNodeid);
        }

        /// <summary>
        /// Destructor of CDeviceECU680
        /// </summary>
        ~CDeviceECU680()
        {
            // This runs only when the garbage collector finalizes the object, so the timing of the
            // base teardown is not deterministic.
            Terminate();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize(ICommunicate inCommunicate, int inNodeid)
        {
            InitializeBase(inCommunicate, inNodeid);
        }

        /// <summary>
        /// Terminate
        /// </summary>
        private void Terminate()
        {
            TerminateBase();
        }

        #endregion Constructors and Destructors

        #region Function for Communicate

        /// <summary>
        /// Get DateTime Information
        /// </summary>
        public override bool DoGetDateTime(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Reads table 1 as the override of the base date-time read, and the returned bytes are
            // left unparsed for the caller.
            return DoReadTable(1, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Get Relay Status
        /// </summary>
        public bool DoGetRelayStatus(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Reads table 4, and the raw relay bytes land in outBuffer with their count in
            // outBufSize.
            return DoReadTable(4, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Get Version Information
        /// </summary>
        public bool DoGetVersion(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(5, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// DoReadMemoryData
        /// </summary>
        public bool DoReadMemoryData(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // Reads table 13, the same number DoSetReadMemory writes its address and length
            // request to.
            return DoReadTable(13, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// GetParameter
        /// </summary>
        public bool DoGetParameter(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(18, outBuffer,ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Get Power Status
        /// </summary>
        public bool DoGetPowerStatus(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(21, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Get Mifare Parameter
        /// </summary>
        public bool DoGetMifareParameter(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(54, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Set DateTime Information
        /// </summary>
        public override bool DoSetDateTime(byte[] inBuffer, ref int ioErrorCode)
        {
            // The whole array length is used as the payload size, so a null inBuffer throws
            // NullReferenceException here instead of setting ioErrorCode.
            return DoSetDateTime(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Set DateTime Information
        /// </summary>
        public bool DoSetDateTime(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // Writes table 1, which is the same number the date-time read uses.
            return DoWriteTable(1, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Set Relay Status
        /// </summary>
        public bool DoSetRelayStatus(int inRelay, int inMask, ref int ioErrorCode)
        {
            byte[] buffer = new byte[2];
            // Each cast keeps only the low 8 bits, so an inRelay of 0x1FF is sent as 0xFF, and the
            // payload is relay first, then mask.
            buffer[0] = (byte)inRelay;
            buffer[1] = (byte)inMask;
            return DoWriteTable(2, buffer, buffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Add Card
        /// </summary>
        public bool DoSingleAddCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoSingleAddCard(inBuffer, inBuffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Add Card
        /// </summary>
        public bool DoSingleAddCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // Writes table 5, the same number DoGetVersion reads, but on the write path.
            return DoWriteTable(5, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Delete Card
        /// </summary>
        public bool DoSingleDeleteCard(byte[] inBuffer, ref int ioErrorCode)
        {
            return DoSingleDeleteCard(inBuffer, inBuffer.Length, ref ioErrorCode);

        }

        /// <summary>
        /// Delete Card
        /// </summary>
        public bool DoSingleDeleteCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // Writes table 6, and the payload is passed through without any checks.
            return DoWriteTable(6, inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Init
        /// </summary>
        public bool DoInit(int inMode, ref int ioErrorCode)
        {
            byte[] buffer = new byte[1];
            // The mode is truncated to a single byte before it is written to table 9.
            buffer[0] = (byte)inMode;
            return DoWriteTable(9, buffer, buffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Set Read Memory
        /// </summary>
        public bool DoSetReadMemory(int inAdderss, int inLength, ref int ioErrorCode)
        {
            // The address is checked before the length, so a call with both values out of range
            // reports only the address error.
            if ((inAdderss < 0) || (inAdderss > 0xFFF))
            {
                ioErrorCode = (int)ERROR_READ_MEMORY_ADDRESS;
                return false;
            }
            if ((inLength <= 0) || (inLength > 0x40))
            {
                ioErrorCode = (int)ERROR_READ_MEMORY_LENGTH;
                return false;
            }

            // The header layout is address low byte, address high byte, a zero byte, then the
            // length. For example, address 0x123 with length 16 gives {0x23, 0x01, 0x00, 0x10}.
            // Because the address is at most 0xFFF, the high byte never exceeds 0x0F.
            byte[] buffer = new byte[4];
            buffer[2] = 0;
            buffer[1] = (byte)((inAdderss & 0xFF00) >> 8);
            buffer[0] = (byte)((inAdderss & 0xFF));
            buffer[3] = (byte)(inLength);
            return DoWriteTable(13, buffer, buffer.Length, ref ioErrorCode);
        }

        /// <summary>
        /// Set Memory Data
        /// </summary>
        public bool DoSetMemoryData(int inAdderss, byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // This check runs first and reports NULL_IN_BUFFER for a null or empty array, a
            // non-positive size, or a size larger than the array. Because of that, a size of zero
            // never reaches the length check below.
            if ((inBuffer == null) || (inBuffer.Length <= 0) || (inBufSize <= 0) || (inBuffer.Length < inBufSize))
            {
                ioErrorCode = (int)NULL_IN_BUFFER;
                return false;
            }

            if ((inAdderss < 0) || (inAdderss > 0xFFF))
            {
                ioErrorCode = (int)ERROR_WRITE_MEMORY_ADDRESS;
                return false;
            }
            // Only the upper bound of 64 bytes can fail here, since sizes of zero or less were
            // already rejected above.
            if ((inBufSize <= 0) || (inBufSize > 0x40))
            {
                ioErrorCode = (int)ERROR_WRITE_MEMORY_LENGTH;
                return false;
            }

            // The packet is a 4-byte header followed by the data. For example, address 0x0A0 with
            // 5 bytes gives 9 bytes: {0xA0, 0x00, 0x00, 0x05, then the data}. Only the first
            // inBufSize bytes of inBuffer are copied.
            byte[] buffer = new byte[inBufSize + 4];
            buffer[2] = 0;
            buffer[1] = (byte)((inAdderss & 0xFF00) >> 8);
            buffer[0] = (byte)((inAdderss & 0xFF));
            buffer[3] = (byte)(inBufSize);
            System.Array.Copy(inBuffer, 0, buffer, 4, inBufSize);

            return DoWriteTable(14, buffer, buffer.Length, ref ioErrorCode);
        }


        /// <summary>
        /// Set Mifare Parameter
        /// </summary>
        public bool DoSetMifareParameter(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // Writes table 54 with no checks on the buffer or its size.
            return DoWriteTable(54, inBuffer, inBufSize, ref ioErrorCode);
        }

        #endregion Function for Communicate
    }
}
