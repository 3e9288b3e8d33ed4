using System;
using System.Collections.Generic;
using System.Net;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// The one registry of open channels: every facade opens, finds and closes its channel here.
    /// </summary>
    public static class SYRANOR2400DLL
    {
        #region CONST MEMBERS
        // Error codes of OpenChannel (see CHDE200_DLL.OpenChannel)
        public const int ERROR_EMPTY_ADDRESS        = 12;
        public const int ERROR_BAD_ADDRESS          = 13;
        public const int ERROR_CANNOT_CONNECT       = 19;
        #endregion // CONST MEMBERS

        #region MEMBERS
        private static readonly Dictionary<uint, ICommunicate> _Channels = new Dictionary<uint, ICommunicate>();
        private static uint _LastHandle = 0;
        #endregion // MEMBERS

        /// <summary>
        /// Opens a TCP channel to an IP address or host name and port, or a serial channel to a
        /// COM name at the baud rate given as port, and hands back its handle.
        /// </summary>
        /// <returns>0: success; 12: empty address; 13: bad address; 19: cannot connect</returns>
        public static int OpenChannel(string inAddress, int inPort, ref uint outHandle)
        {
            if (string.IsNullOrEmpty(inAddress) || inAddress.Trim().Length == 0)
            {
                return ERROR_EMPTY_ADDRESS;
            }
            string ltAddress = inAddress.Trim();

            ICommunicate ltCom;
            if (ltAddress.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
            {
                ltCom = new CSerialCommunicate(ltAddress, inPort);
            }
            else
            {
                IPAddress ltIP;
                if (!IPAddress.TryParse(ltAddress, out ltIP) && Uri.CheckHostName(ltAddress) != UriHostNameType.Dns)
                {
                    return ERROR_BAD_ADDRESS;
                }
                if (inPort <= 0 || inPort > 65535)
                {
                    return ERROR_BAD_ADDRESS;
                }
                ltCom = new CTcpCommunicate(ltAddress, inPort);
            }

            if (!ltCom.Connect())
            {
                return ERROR_CANNOT_CONNECT;
            }

            lock (_Channels)
            {
                outHandle = ++_LastHandle;
                _Channels[outHandle] = ltCom;
            }
            return 0;
        }

        /// <summary>
        /// Closes and forgets the channel; 0 and unknown handles are accepted.
        /// </summary>
        public static int CloseChannel(uint inHandle)
        {
            ICommunicate ltCom = null;
            lock (_Channels)
            {
                if (_Channels.TryGetValue(inHandle, out ltCom))
                {
                    _Channels.Remove(inHandle);
                }
            }
            if (ltCom != null)
            {
                ltCom.Close();
            }
            return 0;
        }

        /// <summary>
        /// The channel of an open handle, or null for an unknown one.
        /// </summary>
        public static ICommunicate GetCommunicateTool_ByHandle(uint inHandle)
        {
            ICommunicate ltCom = null;
            lock (_Channels)
            {
                _Channels.TryGetValue(inHandle, out ltCom);
            }
            return ltCom;
        }

        /// <summary>
        /// Record time packed in 32 bits, b1 the highest byte: from the top bit down year-2000 (6
        /// bits), month (4), day (5), hour (5), minute (6) and second (6). An impossible date gives
        /// new DateTime().
        /// </summary>
        public static DateTime GetTimeFrom4Bytes(byte b1, byte b2, byte b3, byte b4)
        {
            uint ltValue = ((uint)b1 << 24) | ((uint)b2 << 16) | ((uint)b3 << 8) | b4;
            int ltYear   = (int)(ltValue >> 26) + 2000;
            int ltMonth  = (int)(ltValue >> 22) & 0x0F;
            int ltDay    = (int)(ltValue >> 17) & 0x1F;
            int ltHour   = (int)(ltValue >> 12) & 0x1F;
            int ltMinute = (int)(ltValue >> 6) & 0x3F;
            int ltSecond = (int)ltValue & 0x3F;
            if (ltMonth < 1 || ltMonth > 12 || ltDay < 1 || ltDay > DateTime.DaysInMonth(ltYear, ltMonth)
                || ltHour > 23 || ltMinute > 59 || ltSecond > 59)
            {
                return new DateTime();
            }
            return new DateTime(ltYear, ltMonth, ltDay, ltHour, ltMinute, ltSecond);
        }
    }
}
