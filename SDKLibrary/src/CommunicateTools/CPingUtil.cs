using System.Net;

namespace SDKLibrary.CommunicateTools
{
    public class CPingUtil
    {
        /// <summary>
        /// This value is not applied by the shown methods.
        /// </summary>
        public static readonly int MIN_TIMEOUT = 1000;

        /// <summary>
        /// Gets the IP is alive.
        /// </summary>
        /// <param name="inIP">The in IP.</param>
        /// <param name="ioTimeOut">The io time out.</param>
        /// <returns></returns>
        public static bool IsIP_Alive(string inIP, ref int ioTimeOut)
        {
            bool rtnAlive = false;
            IPAddress inIP_Address = null;
            // An unparsable address is reported as not alive, and ioTimeOut is left unchanged.
            if (System.Net.IPAddress.TryParse(inIP, out inIP_Address))
            {
                rtnAlive = IsIP_Alive(inIP_Address, ref ioTimeOut);
            }
            return rtnAlive;
        }
        /// <summary>
        /// Gets the IP is alive.
        /// </summary>
        /// <param name="inIP_Address">The in IP_ address.</param>
        /// <param name="ioTimeOut">The io time out.</param>
        /// <returns></returns>
        public static bool IsIP_Alive(IPAddress inIP_Address, ref int ioTimeOut)
        {
            using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
            {
                System.Net.NetworkInformation.PingReply pingResult = ping.Send(inIP_Address, ioTimeOut);
                // On return, ioTimeOut holds the measured round-trip time instead of the timeout.
                ioTimeOut = (int)pingResult.RoundtripTime;
                return pingResult.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
        }
    }
}
