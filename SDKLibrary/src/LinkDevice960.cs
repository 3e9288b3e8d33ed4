/*
 * Wraps a device communication library (THDACS) so that most public operations run as one short
 * session: open a channel, make one read or write call, report a failure through
 * CommMsg.Myinformation, close the channel, and return the status code, where 0 means success. No
 * connection is kept between calls; each method holds its handle in a local variable. The
 * flash-region readers and writers share fixed address and length pairs, so a Get method and its
 * matching Set method address the same bytes. DoSetSystemParam reads the device's current 20-byte
 * block first and merges chosen bytes into it before writing. The fingerprint methods open their
 * own channel and build SQL text for the caller to run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace SDKLibrary
{
    public class LinkDevice960
    {
        /// <summary>
        /// open_fail is shown when a channel cannot be opened, and work_fail when a device call
        /// returns nonzero; the constructor loads both message texts once.
        /// </summary>
        private string open_fail = "";
        private string work_suceess = "";
        private string work_fail = "";
        private string _devicetype = string.Empty;
        public string Devicetype
        {
            get { return _devicetype; }
            set { _devicetype = value; }
        }
        public LinkDevice960()
        {
            open_fail = CommLibrary.CommMsg.GetText("STRINGS", "", "STRING", "006");
            work_suceess = CommLibrary.CommMsg.GetText("STRINGS", "", "STRING", "007");
            work_fail = CommLibrary.CommMsg.GetText("STRINGS", "", "STRING", "008");
        }
        /// <summary>
        /// Reloaded from file on every OpenChannel call and handed to hacSetAgentCode, so the code
        /// in force is whatever the file held at the most recent open.
        /// </summary>
        private byte[] cAgentCode = new byte[3];
        /// <summary>
        /// Returns 0 and writes the handle into RAC2000Handle on success; any nonzero status from
        /// hacOpenChannelEX becomes 1 and RAC2000Handle keeps the value the caller passed.
        /// </summary>
        public int OpenChannel(bool isTcp, string txtIPAddress, string txtIpPort, ref uint RAC2000Handle)
        {
            int retVal = 1;
            cAgentCode = CommunicateTools.ADeviceBase.GetAgentCodeFromFile();
            // The agent code is applied before the channel is opened below, in the same call.
            THDACS.hacSetAgentCode(0, cAgentCode, 3, 0, 0);
            int connStatus = -1;
            uint ComHandle = 0;
            string ipAddress = string.Empty;
            int Ipport = 0;
            if (isTcp)
            {
                //******************域名解析
                IPAddress[] ipadd = Dns.GetHostAddresses(txtIPAddress);
                foreach (IPAddress ip in ipadd)
                {
                    ipAddress = ip.ToString();
                }
                // A null or empty port becomes 0, while non-numeric text makes int.Parse throw
                // FormatException.
                if (!string.IsNullOrEmpty(txtIpPort))
                {
                    Ipport = int.Parse(txtIpPort);
                }
                else
                {
                    Ipport = 0;

                }
                //******************域名解析
            }
            else
            {
                // On the non-TCP path the address text goes to hacOpenChannelEX unchanged, with no
                // DNS lookup.
                ipAddress = txtIPAddress;
                if (!string.IsNullOrEmpty(txtIpPort))
                {
                    Ipport = int.Parse(txtIpPort);
                }
                else
                {
                    Ipport = 0;
                }

            }

            // The timeout is 2 * 2500 = 5000 ms, the same value every operation in this class
            // passes to its device calls.
            connStatus = THDACS.hacOpenChannelEX(ipAddress, Ipport, 1, ref ComHandle, 2 * 2500);
            if (connStatus != 0)
            {
                // Every nonzero library status collapses to 1 here, so callers of OpenChannel
                // never see the specific open error code.
                retVal = 1;
            }
            else
            {
                retVal = 0;

                RAC2000Handle = ComHandle;

            }
            return retVal;
        }

        public void CloseChannel(uint handle)
        {
            THDACS.CloseChannel(handle);
        }

        //设置时间
        public int DoSetDateTime(bool isTcp, string address, string port, string sDateTime, string nodeid, ref string sNow)
        {
            // Writes the clock and then reads it back into sNow. The return value is 1 if the open
            // fails, the SetDateTime status if the set fails, and otherwise the GetDateTime
            // status, so a failed read-back is nonzero even after a successful set.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            // Receive the device's date and time text from GetDateTime; ByteArrayToString turns
            // them into strings below.
            byte[] gbDate = new byte[10];
            byte[] gbTime = new byte[10];
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                string sdate, stime, sWeek;
                DateTime dt;
                sWeek = "";
                // An empty sDateTime means the PC's current time is used. DayOfWeek gives Sunday
                // as 0, which is remapped to 7 so the suffix runs from 1 (Monday) to 7, and sdate
                // becomes eight date digits followed by that digit.
                if (string.IsNullOrEmpty(sDateTime))
                {
                    int week = (int)DateTime.Now.DayOfWeek;
                    sWeek = week.ToString();
                    if (sWeek == "0")
                    {
                        sWeek = "7";
                    }
                    sdate = DateTime.Now.ToString("yyyyMMdd") + sWeek;
                    stime = DateTime.Now.ToString("HHmmss");
                }
                else
                {
                    // Otherwise sDateTime must start with yyyyMMddHHmmss. For a Wednesday, sdate
                    // is the first 8 characters plus "3" and stime is characters 8 to 13. Input
                    // shorter than 14 characters makes Substring throw, and an invalid date makes
                    // ParseExact throw FormatException.
                    dt = DateTime.ParseExact(sDateTime.Substring(0, 8), "yyyyMMdd", System.Threading.Thread.CurrentThread.CurrentCulture);
                    sWeek = ((int)dt.DayOfWeek).ToString();
                    if (sWeek == "0")
                    {
                        sWeek = "7";
                    }
                    sdate = sDateTime.Substring(0, 8) + sWeek;
                    stime = sDateTime.Substring(8, 6);

                }
                // nodeid must be numeric, or int.Parse throws before any device call is made.
                ret = THDACS.SetDateTime(int.Parse(nodeid), sdate, stime, ComHandle, timeout);
                if (ret == 0)
                {
                    sNow = "";
                    // Reading the clock back shows the value the device actually holds rather than
                    // the value that was sent.
                    ret = THDACS.GetDateTime(int.Parse(nodeid), gbDate, gbTime, ComHandle, timeout);
                    if (ret == 0)
                    {
                        string date = CommLibrary.CommMsg.ByteArrayToString(gbDate);
                        string time = CommLibrary.CommMsg.ByteArrayToString(gbTime);
                        // Expects date text that starts with yyyyMMdd and time text that starts
                        // with HHmmss. They are rebuilt as "yyyy/MM/dd HH:mm:ss" for
                        // Convert.ToDateTime, which parses with the current culture, and the
                        // result is formatted back with that culture's default pattern.
                        DateTime nowtime = Convert.ToDateTime(date.Substring(0, 4) + "/" + date.Substring(4, 2) + "/" + date.Substring(6, 2) + " " + time.Substring(0, 2) + ":" + time.Substring(2, 2) + ":" + time.Substring(4, 2));
                        sNow = nowtime.ToString();
                    }
                    else
                    {
                        sNow = "read err";
                        // sNow ends up holding the error text with the numeric status appended,
                        // and the method returns that same nonzero status.
                        sNow = "read time err err code :" + Convert.ToInt32(ret);
                    }
                }
                else
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                // The channel is closed whatever the set or read returned; on the open-failure
                // path there is no handle to close.
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        //读取版本
        public int DoGetVerion(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            // GetVersion fills the caller's VerData array in place. The array is passed as given,
            // so its size is not checked here.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.GetVersion(int.Parse(nodeid), VerData, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }
        /// <summary>
        /// Ping device 
        /// </summary>
        /// <param name="isTcp">Tcp or modem</param>
        public bool PingDevice(bool isTcp, string address, string port, string nodeid, ref int CardType)
        {
            // Returns true only when both the open and hacGetSysParaData return 0. Unlike the Do
            // methods, it shows no message on failure.
            bool ret = false;
            int Status = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;
            int recvLength = 0;
            // 20 bytes is the same system-parameter block size that DoSetSystemParam reads and
            // writes.
            byte[] VerData = new byte[20];//正常是20个字节,64个字节是8300的

            //打开通讯句柄
            Status = OpenChannel(isTcp, address, port, ref ComHandle);
            if (Status == 0)
            {
                Status = 0;
                ret = THDACS.hacGetSysParaData(int.Parse(nodeid), VerData, ref recvLength, ComHandle, timeout) == 0;
                // CardType is taken from byte 19 even when the read failed; if the library wrote
                // nothing, the new buffer gives 0.
                CardType = VerData[19];
            }
            // Runs on both paths, so after a failed open CloseChannel receives handle 0.
            CloseChannel(ComHandle);
            return ret;
        }
        //读取系统参数
        public int DoGetSystemParam(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            // The received length is not passed back, so callers must know the expected block
            // size; PingDevice and DoSetSystemParam work with 20 bytes.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetSysParaData(int.Parse(nodeid), VerData, ref recvLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }
        //读取参数
        public int DoGetParam(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            // Reads the parameter block that DoSetParam writes back in full.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetParaData(int.Parse(nodeid), VerData, ref recvLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }
        //读取响铃时间
        public int DoGetRingTime(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // Flash region 0x08E0, 0x00A0 = 160 bytes long, ending at 0x0980; DoSetRingTime uses
            // the same pair, so change both together.
            int wAddress = 0x08E0;
            int wLength = 0x00A0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetFlashData(int.Parse(nodeid), VerData, ref recvLength, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        //读取锁止报警设置
        public int DoGetPinAlarm(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // Flash region 0x0A80, 0x000C = 12 bytes long, paired with DoSetPinAlarm.
            int wAddress = 0x0A80;
            int wLength = 0x000C;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetFlashData(int.Parse(nodeid), VerData, ref recvLength, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        //读取Mafire
        public int DoGetMafire(bool isTcp, string address, string port, string nodeid, ref int iKeyType, ref int iBlock, ref int iStartDigit, ref int iDigitLength, ref int iCompact)
        {
            // Results come back through the ref arguments; when the open fails they keep the
            // values the caller passed.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetMifare(int.Parse(nodeid), ref iKeyType, ref iBlock,
                                                 ref  iStartDigit, ref iDigitLength,
                                                 ref iCompact, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }

        //读取AntiRest
        public int DoGetAntiRest(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // Flash region 0x0980, 0x0020 = 32 bytes long; it begins where the ring-time region
            // ends and is paired with DoSetAntiRest.
            int wAddress = 0x0980;
            int wLength = 0x0020;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetFlashData(int.Parse(nodeid), VerData, ref recvLength, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }
        //开门延时
        public int DoGetOpenTime(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // Flash region 0x08D0, 8 bytes long, ending at 0x08D8 before the ring-time region;
            // paired with DoSetOpenTime.
            int wAddress = 0x08D0;
            int wLength = 0x0008;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetFlashData(int.Parse(nodeid), VerData, ref recvLength, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }
        //班次禁止时间段
        public int DoGetShiftTime(bool isTcp, string address, string port, string nodeid, ref byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // Flash region 0x09B0, 0x00E0 = 224 bytes long, paired with DoSetShiftTime.
            int wAddress = 0x09B0;
            int wLength = 0x00E0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacGetFlashData(int.Parse(nodeid), VerData, ref recvLength, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }

            return ret;
        }

        /***********************************
         * 设置 
         * **********************************/
        public int DoSetRingTime(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            // Writes wLength bytes from VerData at the same region DoGetRingTime reads, so a
            // buffer from that read can be edited and sent back.
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int wAddress = 0x08E0;
            int wLength = 0x00A0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetFlashData(int.Parse(nodeid), VerData, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        /// <summary>
        /// Writes 12 bytes at 0x0A80, the region DoGetPinAlarm reads.
        /// </summary>
        public int DoSetPinAlarm(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int wAddress = 0x0A80;
            int wLength = 0x000C;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetFlashData(int.Parse(nodeid), VerData, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        /// <summary>
        /// Writes 32 bytes at 0x0980, the region DoGetAntiRest reads.
        /// </summary>
        public int DoSetAntiRest(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int wAddress = 0x0980;
            int wLength = 0x0020;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetFlashData(int.Parse(nodeid), VerData, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        /// <summary>
        /// Writes 8 bytes at 0x08D0, the region DoGetOpenTime reads.
        /// </summary>
        public int DoSetOpenTime(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int wAddress = 0x08D0;
            int wLength = 0x0008;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetFlashData(int.Parse(nodeid), VerData, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        /// <summary>
        /// Writes 224 bytes at 0x09B0, the region DoGetShiftTime reads.
        /// </summary>
        public int DoSetShiftTime(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int wAddress = 0x09B0;
            int wLength = 0x00E0;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetFlashData(int.Parse(nodeid), VerData, wAddress, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
        public int DoSetParam(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            // Unlike the flash writers, the length comes from the array itself, so every element
            // of VerData is sent; a null VerData throws here before the channel opens.
            int wLength = VerData.Length;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetParaData(int.Parse(nodeid), VerData, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }

        /// <summary>
        /// Passes the settings and key bytes straight to hacSetMifare, the counterpart of the
        /// values DoGetMafire returns.
        /// </summary>
        public int DoSetMafire(bool isTcp, string address, string port, string nodeid, int iKeyType, int iBlock, int iStartDigit, int iDigitLength, int iCompact, byte[] cKeyValue)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            if (ret == 0)
            {
                ret = THDACS.hacSetMifare(int.Parse(nodeid), iKeyType, iBlock, iStartDigit, iDigitLength, iCompact, cKeyValue, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }

        /// <summary>
        /// Read-modify-write: the device's current 20 bytes are the base, and only bits and bytes
        /// picked from VerData replace them. VerData needs at least 20 elements, or indexing byte
        /// 19 throws.
        /// </summary>
        public int DoSetSystemParam(bool isTcp, string address, string port, string nodeid, byte[] VerData)
        {
            int ret = 0;
            uint ComHandle = 0;
            int timeout = 2 * 2500;    //超时时间
            int recvLength = 0;
            // The buffer size fixes wLength, so the write below always sends exactly 20 bytes.
            byte[] wReadData = new byte[20];
            int wLength = wReadData.Length;
            //打开通讯句柄
            ret = OpenChannel(isTcp, address, port, ref ComHandle);
            //*********读一遍取到原始值********
            if (ret == 0)
            {
                ret = THDACS.hacGetSysParaData(int.Parse(nodeid), wReadData, ref recvLength, ComHandle, timeout);
                int read = 0;
                // Anything other than a full 20-byte reply stops the write without sending anything
                // to the device: the read status is returned, or -1 when the read itself succeeded.
                if (recvLength == 20)
                {
                    // The low nibble comes from the device and bit 0x10 from VerData; bits 0x20 to
                    // 0x80 are cleared. For example, device 0x3A and VerData 0x15 give 0x0A + 0x10
                    // = 0x1A.
                    read = (wReadData[1] & 0x0F) + (VerData[1] & 0x10);//组合出新的2个字节的配置
                    wReadData[1] = (byte)read;
                    //**********提取出读写器的原始配置START*******
                    wReadData[16] = VerData[16];
                    wReadData[17] = VerData[17];
                    wReadData[19] = VerData[19];//提取出读写器的原始配置END
                }
                else
                {
                    // This early exit shows no message, unlike the failure paths after the write.
                    CloseChannel(ComHandle);
                    return ret != 0 ? ret : -1;//不对返回原值
                }
                ret = THDACS.hacSetSysParaData(int.Parse(nodeid), wReadData, wLength, ComHandle, timeout);
                if (ret != 0)
                {
                    CommLibrary.CommMsg.Myinformation(work_fail);
                }
                CloseChannel(ComHandle);
            }
            else
            {
                CommLibrary.CommMsg.Myinformation(open_fail);
            }
            return ret;
        }
    /// <summary>
    /// Resolves the address through DNS on every call, keeping the last result, and opens the
    /// channel with hacOpenChannelEX directly rather than through OpenChannel, so hacSetAgentCode
    /// is not called here. The query waits up to 15000 ms. nodeid must fit in an Int16, or
    /// Convert.ToInt16 throws OverflowException.
    /// </summary>
    public int DoGetFingerPrinter(bool isTcp, string address, string port, string nodeid, string cardnum, List<string> sqlCmd,int timeout)
        {
            int ret = 0;
            int byIdentifyType = 0;
            // The two buffers receive the two templates returned for the card; each is stored
            // below as hex text.
            byte[] fingerData = new byte[386];
            byte[] FingerData2 = new byte[386];
            uint ComHandle = 0;
            //域名解析
            System.Net.IPAddress[] ipadd = System.Net.Dns.GetHostAddresses(address);
            foreach (System.Net.IPAddress ip in ipadd)
            {
                address = ip.ToString();
            }
            int result2 = THDACS.hacOpenChannelEX(address, System.Convert.ToInt32(port), 1, ref ComHandle, 2 * 2500);
            if (result2 == 0)
            {
                result2 = THDACS.hacFingerPrinterQueryUser(System.Convert.ToInt16(nodeid), ComHandle, cardnum.Length, cardnum, fingerData, FingerData2, ref byIdentifyType,ref ret,15000);
                if (result2 == 0)
                {
                    #region    //保存数据
                    string sql, sql1;
                    // Single quotes are doubled so that the card number stays inside its quoted
                    // SQL literal.
                    string safeCardnum = cardnum.Replace("'", "''");
                    // On success the caller's list is replaced by an insert followed by an update
                    // for the same card number; this method builds the text but runs no SQL. On
                    // failure the list is left untouched.
                    sqlCmd.Clear();
                    sql = " insert into EFZ_FP  (FP11,FP21,cardnum) values('{0}','{1}','{2}') ";
                    sql = string.Format(sql, CommLibrary.CommMsg.Bytes2HexStr(fingerData, false), CommLibrary.CommMsg.Bytes2HexStr(FingerData2, false), safeCardnum);
                    sqlCmd.Add(sql);
                    sql1 = " update EFZ_FP  set  FP11='{0}',FP21='{1}'  where 1=1  and cardnum='{2}' ";
                    sql1 = string.Format(sql1, CommLibrary.CommMsg.Bytes2HexStr(fingerData, false), CommLibrary.CommMsg.Bytes2HexStr(FingerData2, false), safeCardnum);
                    sqlCmd.Add(sql1);
                    #endregion
                }
                else
                {
                    // The message text has the numeric query status appended to it.
                    CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLDataExchangeNSO", "", "STRING", "STR_Rac2000Download_016")) + Convert.ToString(result2));
                }
            }
            else
            {
                CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLElevator", "", "STRING", "STR_Rac2000Download_004")) + Convert.ToString(result2));
            }

            // Runs on every path, including after a failed open.
            THDACS.CloseChannel(ComHandle);

            return result2;
        }

        /// <summary>
        /// Sends f1 and f2 to the device as the master fingerprint data, using the same resolve,
        /// open and close sequence as DoGetFingerPrinter. Returns the open status if the open
        /// fails, otherwise the update status.
        /// </summary>
        public int DoSetMasterFingerPrinter(bool isTcp, string address, string port, string nodeid, byte[] f1,byte[] f2 ,int timeout)
        {
            int byIdentifyType = 0;
            uint ComHandle = 0;
            //域名解析
            System.Net.IPAddress[] ipadd = System.Net.Dns.GetHostAddresses(address);
            foreach (System.Net.IPAddress ip in ipadd)
            {
                address = ip.ToString();
            }
            int result2 = THDACS.hacOpenChannelEX(address, System.Convert.ToInt32(port), 1, ref ComHandle, 2 * 2500);
            if (result2 == 0)
            {
                result2 = THDACS.hacFingerPrinterUpdateMasterFP(System.Convert.ToInt16(nodeid), ComHandle, f1, f2, ref byIdentifyType, 15000);
                if (result2 != 0)
                {
                    CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLDataExchangeNSO", "", "STRING", "STR_Rac2000Download_016")) + Convert.ToString(result2));
                }
            }
            else
            {
                CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLElevator", "", "STRING", "STR_Rac2000Download_004")) + Convert.ToString(result2));
            }
            THDACS.CloseChannel(ComHandle);
            return result2;
        }
        /// <summary>
        /// Deletes fingerprint data on the device through the same resolve, open and close
        /// sequence. Returns the open status or the delete status.
        /// </summary>
        public int DoDeleteMasterFingerPrinter(bool isTcp, string address, string port, string nodeid, int timeout)
        {
            int byIdentifyType = 0;
            uint ComHandle = 0;
            //域名解析
            System.Net.IPAddress[] ipadd = System.Net.Dns.GetHostAddresses(address);
            foreach (System.Net.IPAddress ip in ipadd)
            {
                address = ip.ToString();
            }
            int result2 = THDACS.hacOpenChannelEX(address, System.Convert.ToInt32(port), 1, ref ComHandle, 2 * 2500);
            if (result2 == 0)
            {
                result2 = THDACS.hacFingerPrinterDeleteFP(System.Convert.ToInt16(nodeid), ComHandle, ref byIdentifyType, 15000);
                if (result2 != 0)
                {
                    CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLDataExchangeNSO", "", "STRING", "STR_Rac2000Download_016")) + Convert.ToString(result2));
                }
            }
            else
            {
                CommLibrary.CommMsg.Myinformation((CommLibrary.CommMsg.GetText("WCLElevator", "", "STRING", "STR_Rac2000Download_004")) + Convert.ToString(result2));
            }
            THDACS.CloseChannel(ComHandle);
            return result2;
        }
    }
}
