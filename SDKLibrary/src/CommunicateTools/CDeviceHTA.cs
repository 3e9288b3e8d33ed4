/*
 * Extends the inherited HTA-8x0 command set with version, init, system-parameter, flash and
 * EEPROM, card query and dump, fingerprint and Mifare commands. Each is sent as a numbered table
 * through the inherited DoReadTable, DoWriteTable and DoWriteTableEx. Memory access puts a 6-byte
 * address and length header, built by MemoryRequest, ahead of the data. DoDumpLegalCard drives a
 * multi-frame exchange itself: it sends dump frames through TalkFrame and collects the fixed-size
 * card records until the device reports none left.
 */
using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Device class for the HTA controllers of CHTA_DLL: the HTA-8x0 tables and the commands
    /// CHTA_DLL adds on them.
    /// </summary>
    public class CDeviceHTA : CDeviceHTA_8x0
    {
        #region CONSTANT MEMBERS
        /// <summary>
        /// A card record: 16-byte card ID, door, flags (bit 0: legal), 2 reserved.
        /// </summary>
        public const int CARD_LENGTH        = 20;

        // Tables beyond the HTA-8x0 ones
        private const int TABLE_VERSION     = 3;
        private const int TABLE_INIT        = 10;
        private const int TABLE_SYSTEM      = 13;
        private const int TABLE_QUERY_CARD  = 14;
        private const int TABLE_PXF_ADD     = 17;
        private const int TABLE_PXF_QUERY   = 18;
        private const int TABLE_FLASH       = 20;
        private const int TABLE_EEPROM      = 21;
        private const int TABLE_MC_FP       = 22;
        private const int TABLE_MC_FP_DEL   = 23;
        private const int TABLE_MIFARE      = 54;
        #endregion // CONSTANT MEMBERS

        public CDeviceHTA(ICommunicate inCommunicate, int inNodeid)
            : base(inCommunicate, inNodeid)
        {
        }

        #region Version and init
        public bool DoGetVersion(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_VERSION, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// inMode is cast to a byte, so only its low 8 bits reach the init table.
        /// </summary>
        public bool DoInit(int inMode, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_INIT, new byte[] { (byte)inMode }, 1, ref ioErrorCode);
        }
        #endregion

        #region Flash and EEPROM memory
        public bool DoSetFlash(int inOffset, byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoSetMemory(TABLE_FLASH, inOffset, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoGetFlash(int inOffset, int inLength, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoGetMemory(TABLE_FLASH, inOffset, inLength, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoSetEEPROM(int inOffset, byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoSetMemory(TABLE_EEPROM, inOffset, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoGetEEPROM(int inOffset, int inLength, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoGetMemory(TABLE_EEPROM, inOffset, inLength, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// Request: address (4 bytes, low first), length (2 bytes, low first), data.
        /// </summary>
        private bool DoSetMemory(int inTable, int inOffset, byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            // A zero-length write is refused, and a null, short or empty buffer all report
            // NULL_IN_BUFFER before anything is sent.
            if (inBuffer == null || inBufSize <= 0 || inBuffer.Length < inBufSize)
            {
                return Fail(NULL_IN_BUFFER, ref ioErrorCode);
            }
            // The length field and the data size are both inBufSize. Example: offset 0x1234 with 3
            // bytes gives 34 12 00 00 03 00 followed by the 3 data bytes, 9 bytes in all.
            byte[] ltData = MemoryRequest(inOffset, inBufSize, inBufSize);
            Array.Copy(inBuffer, 0, ltData, 6, inBufSize);
            return DoWriteTable(inTable, ltData, ltData.Length, ref ioErrorCode);
        }

        private bool DoGetMemory(int inTable, int inOffset, int inLength, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // A null outBuffer and a length of 0 or less both give ERROR_READ_MEMORY_LENGTH before
            // anything is sent.
            if (outBuffer == null || inLength <= 0)
            {
                return Fail(ERROR_READ_MEMORY_LENGTH, ref ioErrorCode);
            }
            // The read request is the 6-byte header alone, with a data size of 0, and the reply
            // data goes to outBuffer.
            byte[] ltData = MemoryRequest(inOffset, inLength, 0);
            return DoWriteTableEx(inTable, ltData, ltData.Length, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }

        private static byte[] MemoryRequest(int inOffset, int inLength, int inDataSize)
        {
            byte[] ltData = new byte[6 + inDataSize];
            // BitConverter writes in the host's byte order, which gives the low-first address on
            // little-endian hosts. A negative offset goes out as its two's-complement bytes.
            BitConverter.GetBytes(inOffset).CopyTo(ltData, 0);
            // Only the low 16 bits of inLength fit, so 70000 is sent as 4464 (70000 - 65536).
            ltData[4] = (byte)(inLength & 0xFF);
            ltData[5] = (byte)((inLength >> 8) & 0xFF);
            return ltData;
        }
        #endregion

        #region System parameters
        public bool DoGetSystemParameter(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoReadTable(TABLE_SYSTEM, outBuffer, ref outBufSize, ref ioErrorCode);
        }

        public bool DoSetSystemParameter(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_SYSTEM, inBuffer, inBufSize, ref ioErrorCode);
        }
        #endregion

        #region Cards
        /// <summary>
        /// inBuffer holds whole CARD_LENGTH records.
        /// </summary>
        public bool DoMultiAddCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoAddCard(inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoSingleDeleteCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoDelCard(inBuffer, inBufSize, ref ioErrorCode);
        }

        /// <summary>
        /// outBuffer gets the card's CARD_LENGTH record.
        /// </summary>
        public bool DoSingleQueryCard(byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            // inBufSize bytes of inBuffer go out as the query, and the reply data goes to
            // outBuffer.
            return DoWriteTableEx(TABLE_QUERY_CARD, inBuffer, inBufSize, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }

        public bool DoAllDeleteCard(ref int ioErrorCode)
        {
            return DoDelAllCard(ref ioErrorCode);
        }

        /// <summary>
        /// (Old command) one card record followed by its fingerprint templates.
        /// </summary>
        public bool DoPxF_AddCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_PXF_ADD, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoPxF_QueryCard(byte[] inBuffer, int inBufSize, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode)
        {
            return DoWriteTableEx(TABLE_PXF_QUERY, inBuffer, inBufSize, outBuffer, ref outBufSize, ref ioErrorCode, true);
        }

        /// <summary>
        /// Reads every card record: a begin-dump frame, then keep-dump frames, each answered by a
        /// count and that many CARD_LENGTH records, until a count of 0.
        /// </summary>
        public bool DoDumpLegalCard(byte[] outBuffer, ref int outBufSize, ref int outItems, ref int ioErrorCode)
        {
            // With a null outBuffer the capacity is 0, so the first non-empty batch fails; a
            // device that reports 0 cards at once still gives true.
            int ltCapacity = outBuffer == null ? 0 : outBuffer.Length;
            // Scratch space for one reply, sized for the 65535 data bytes a 2-byte length field
            // can announce.
            byte[] ltBuffer = new byte[ushort.MaxValue];
            // Results build up across frames, so after a failure part way, outBufSize and outItems
            // keep what was copied before it.
            outBufSize = 0;
            outItems = 0;
            for (bool ltFirst = true; ; ltFirst = false)
            {
                // Only the first pass sends the begin frame. Each pass takes a new packet number,
                // wrapping after 255.
                byte[] ltFrame = ltFirst ? CAGC1991.sBeginDumpCardEncode(_Nodeid, NextPacketNo(), _SAGC)
                                         : CAGC1991.sKeepDumpCardEncode(_Nodeid, NextPacketNo(), _SAGC);
                int ltSize = 0;
                if (!TalkFrame(ltFrame, ltBuffer, ref ltSize, ref ioErrorCode))
                {
                    return false;
                }
                // The count is one byte, so a batch holds at most 255 records (5100 bytes).
                // Example: a count of 3 needs 1 + 60 = 61 bytes of reply data and appends 60 bytes
                // and 3 items.
                int ltCount = ltSize > 0 ? ltBuffer[0] : 0;
                int ltBytes = ltCount * CARD_LENGTH;
                // A count of 0 is the only way the loop ends with success; otherwise it runs until
                // a reply fails or outBuffer runs out of room.
                if (ltCount == 0)
                {
                    return true;
                }
                // Too little reply data for the stated count, or no room left in outBuffer, stops
                // the dump with ERROR_BUFFER_MISMATCH.
                if (ltSize < 1 + ltBytes || outBufSize + ltBytes > ltCapacity)
                {
                    return Fail(ERROR_BUFFER_MISMATCH, ref ioErrorCode);
                }
                Array.Copy(ltBuffer, 1, outBuffer, outBufSize, ltBytes);
                outBufSize += ltBytes;
                outItems += ltCount;
            }
        }
        #endregion

        #region Master card fingerprints and Mifare reader
        public bool DoModifiedMC_FP(byte[] inFP1, byte[] inFP2, ref int ioErrorCode)
        {
            if (inFP1 == null || inFP2 == null)
            {
                return Fail(NULL_IN_BUFFER, ref ioErrorCode);
            }
            // The templates go out back to back, first then second, with no length field between
            // them, so their sizes come only from the arrays passed.
            byte[] ltData = new byte[inFP1.Length + inFP2.Length];
            inFP1.CopyTo(ltData, 0);
            inFP2.CopyTo(ltData, inFP1.Length);
            return DoWriteTable(TABLE_MC_FP, ltData, ltData.Length, ref ioErrorCode);
        }

        public bool DoDeleteMC_FP(ref int ioErrorCode)
        {
            // Sends an empty data block, with a null buffer and a size of 0.
            return DoWriteTable(TABLE_MC_FP_DEL, null, 0, ref ioErrorCode);
        }

        public bool DoSetMifareReader(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_MIFARE, inBuffer, inBufSize, ref ioErrorCode);
        }
        #endregion
    }
}
