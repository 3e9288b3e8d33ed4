using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Socket API of the fingerprint readers (24-byte mode) over the channels of SYRANOR2400DLL:
    /// a socket handle is a channel handle.
    /// </summary>
    public static class THTA830DLL
    {
        /// <summary>
        /// Opens a channel; 0 or the error of SYRANOR2400DLL.OpenChannel.
        /// </summary>
        public static int HUNHTAOpenSocket(string inAddress, int inPort, ref int outHandle)
        {
            uint ltHandle = 0;
            int ltResult = SYRANOR2400DLL.OpenChannel(inAddress, inPort, ref ltHandle);
            if (ltResult == 0)
            {
                outHandle = (int)ltHandle;
            }
            return ltResult;
        }

        public static int HUNHTACloseSocket(int inHandle)
        {
            return SYRANOR2400DLL.CloseChannel((uint)inHandle);
        }

        /// <summary>
        /// Writes [inCommand, inData...] to node inNodeID; outBuffer (when it has room) gets the
        /// reply frame, ioLength its length. 0 or an error code.
        /// </summary>
        public static int htaHWWriteCommand24(int inHandle, int inNodeID, int inCommand, byte[] inData, int inDataLen,
                                              byte[] outBuffer, ref int ioLength, uint inTimeout)
        {
            CDeivceFM800 ltDevice = GetDevice(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }
            int ltError = 0;
            byte[] ltFrame = new byte[ACommunicateBase.MIN_READ_BUFFER_LENGTH24 + 255];
            int ltLength = 0;
            if (!ltDevice.DoWriteTable(inCommand, inData, inDataLen, ltFrame, ref ltLength, ref ltError))
            {
                return ltError;
            }
            ioLength = ltLength;
            if (outBuffer != null)
            {
                Array.Copy(ltFrame, outBuffer, Math.Min(ltLength, outBuffer.Length));
            }
            return 0;
        }

        /// <summary>
        /// Reads table inCommand of node inNodeID; outBuffer gets the whole reply frame (the
        /// FM-800 template at offset 12), ioLength its length. 0 or an error code.
        /// </summary>
        public static int htaHWReadCommand24(int inHandle, int inNodeID, int inCommand, byte[] inData, int inDataLen,
                                             byte[] outBuffer, ref int ioLength, uint inTimeout)
        {
            CDeivceFM800 ltDevice = GetDevice(inHandle, inNodeID, inTimeout);
            if (ltDevice == null)
            {
                return -1004;
            }
            int ltError = 0;
            if (!ltDevice.DoReadTable(inCommand, outBuffer, ref ioLength, ref ltError))
            {
                return ltError;
            }
            return 0;
        }

        private static CDeivceFM800 GetDevice(int inHandle, int inNodeID, uint inTimeout)
        {
            ICommunicate ltCom = SYRANOR2400DLL.GetCommunicateTool_ByHandle((uint)inHandle);
            if (ltCom == null)
            {
                return null;
            }
            ltCom.Timeout = (int)inTimeout;
            return new CDeivceFM800(ltCom, inNodeID);
        }
    }
}
