/*
 * Runs two-finger enrollment on a networked fingerprint reader and writes each finger's template
 * to a local file, using either a channel-based device object (doEnrollBy800P) or raw socket
 * commands (doEnrollBy800). Both methods follow the same path per finger: clear, first capture,
 * second capture, read the template back, then save it, with each step tried up to three times and
 * a progress line sent to onRecvStrCallback as it goes. The host, port and node id properties must
 * be set before either method is called. Any failed step closes the connection and throws an
 * exception carrying localized text. The socket variant keeps its handle in lHandle between calls
 * so a later call can reuse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.IO.Ports;
using System.Runtime.InteropServices;

using com.draromex.Common;

using SDKLibrary;
using SDKLibrary.CommunicateTools;

namespace ZALRARIO
{
    /// <summary>
    /// Holds a process-wide language setting as a mutable static string, which starts empty.
    /// </summary>
    public static class clHEFSInfo
    {
        public static string sHEFSLanguage = "";
    }

    public class ClassFM800
    {
        #region "Callback declaration"

        /// <summary>
        /// Subscribers receive plain text lines, which the enrollment methods build from localized
        /// messages and step numbers.
        /// </summary>
        public delegate void RecvStrCallback(string str);
        public delegate void onEnrollLog(string str);

        #endregion

        #region "Event declaration"
        
        private RecvStrCallback _onRecvStrCallback = null;
        private RecvStrCallback _onTimerCallback = null;

        #endregion

        #region "Callback property control implement"

        // to update cardserver log
        public event RecvStrCallback onRecvStrCallback
        {
            // Lock-free subscribe: it reads the current delegate, builds the combined one and
            // swaps it in only if the field still holds the value that was read. If another thread
            // changed it in between, the loop retries against the newer value, so no subscriber is
            // lost.
            add
            {
                RecvStrCallback local;
                RecvStrCallback inst = this._onRecvStrCallback;
                do
                {
                    local = inst;
                    RecvStrCallback target = (RecvStrCallback)Delegate.Combine(local, value);
                    inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onRecvStrCallback, target, local);
                }
                while (inst != local);
            }
            // Mirrors add with Delegate.Remove, retrying until the compare-exchange sees an
            // unchanged field.
            remove
            {
                RecvStrCallback local;
                RecvStrCallback inst = this._onRecvStrCallback;
                do
                {
                    local = inst;
                    RecvStrCallback target = (RecvStrCallback)Delegate.Remove(local, value);
                    inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onRecvStrCallback, target, local);
                }
                while (inst != local);
            }
        }

        /// <summary>
        /// Uses the same compare-exchange pattern; neither enrollment method raises this event, and
        /// only onRecvStrCallback gets progress text.
        /// </summary>
        public event RecvStrCallback onTimerCallback
        {
            add
            {
                RecvStrCallback local;
                RecvStrCallback inst = this._onTimerCallback;
                do
                {
                    local = inst;
                    RecvStrCallback target = (RecvStrCallback)Delegate.Combine(local, value);
                    inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onTimerCallback, target, local);
                }
                while (inst != local);
            }
            remove
            {
                RecvStrCallback local;
                RecvStrCallback inst = this._onTimerCallback;
                do
                {
                    local = inst;
                    RecvStrCallback target = (RecvStrCallback)Delegate.Remove(local, value);
                    inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onTimerCallback, target, local);
                }
                while (inst != local);
            }
        }
        #endregion

        #region "ClassFM800 field declaration"
        /// <summary>
        /// Maximum template size
        /// </summary>
        private const Int32 MAX_TEMPLATE_SIZE = 384;
        #endregion

        #region "ClassFM800 member variable declaration"

        private bool _timedOut = false;

        private enDataBase _enDataBase;
        private bool _isSaveToDB = false;

        // ip
        string _address = null;
        /// <summary>
        /// Port number passed to both OpenChannel and HUNHTAOpenSocket.
        /// </summary>
        int _addressExt = 0;
        /// <summary>
        /// Device node id given to CDeivceFM800 and to every socket read and write command.
        /// </summary>
        int _nodeid = 0;
        
        // 800P---------------------------
        int lHandle = -1;

        #endregion

        #region "ClassFM800 property declaration"
        public enDataBase EnDataBase
        {
            get { return this._enDataBase; }
            set { this._enDataBase = value; }
        }

        private string _cardNum;
        public string CardNum
        {
            get { return this._cardNum; }
            set { this._cardNum = value; }
        }
        public bool IsSaveToDB
        {
            get { return this._isSaveToDB; }
            set { this._isSaveToDB = value; }
        }
        /// <summary>
        /// Host passed to the connection calls; it starts as null and must be set before enrolling.
        /// </summary>
        public string Address
        {
            get { return this._address; }
            set { this._address = value; }
        }
        public int AddressExt
        {
            get { return this._addressExt; }
            set { this._addressExt = value; }
        }
        public int Nodeid
        {
            get { return this._nodeid; }
            set { this._nodeid = value; }
        }
        #endregion        

        #region "ClassFM800 function implement"

        /// <summary>
        /// Opens a fresh channel on every call and closes it on success and on every failure path,
        /// so no connection outlives the method. Each of the two fingers goes through the four
        /// device steps in turn, and the template is checked and saved before the next finger
        /// starts.
        /// </summary>
        public void doEnrollBy800P()
        {
            // The retry delay is 50 ms, so the sleeps are 100 ms after a failed clear, 50 ms
            // between other retries, and 150 ms after each saved finger.
            Int32 delaytime = 50;
            string msg = AppLang.GetText("msg002");
            string msg2 = AppLang.GetText("msg007");
            string msg3 = AppLang.GetText("msg009");
            string msg4 = AppLang.GetText("msg010");
            string msg5 = AppLang.GetText("msg012");
            string msg6 = AppLang.GetText("msg020");
            string filename = "Test.data";

            // 512 bytes leaves room for the 12 bytes skipped before the template plus the 384
            // bytes that are saved.
            byte[] fingerData = new byte[512];

            UInt32 handle = 0;

            String ipAddr = _address;
            int ipPort = _addressExt;
            int ipID = _nodeid;

            //OpenChannel
            int flg = -1;
            bool captured = false;

            // A non-zero result means no channel was opened, so only lHandle is reset before
            // throwing.
            flg = SYRANOR2400DLL.OpenChannel(ipAddr, ipPort, ref handle);
            if (flg != 0)
            {
                lHandle = -1;
                throw new Exception(msg);
            }

            ICommunicate tool = SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle);
            CDeivceFM800 Fm800 = new CDeivceFM800(tool, ipID);

            int recByteCount = 0;
            // Applied to the communication tool after the device object is built on it, so it
            // governs the device calls below.
            tool.Timeout = 12000;
            byte[] tempBuffer = new byte[1024];

            // Each step gets at most three attempts, and two fingers are enrolled.
            int fpRetryCount = 0;
            int fpStatusRetry = 3;
            int fpCount = 2;
            for (int i = 1; i <= fpCount; i++)
            {
                //Start Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "{0}", i));

                fpRetryCount = 0;
                do
                {
                    flg = 0;
                    // Success breaks before the counter is incremented, so the counter reaches 3
                    // only when all three attempts fail.
                    if (Fm800.DoDelCaptureFinger(tempBuffer, 0, ref recByteCount) == true)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime * 2);
                } while (fpRetryCount < fpStatusRetry);

                // A failed clear throws the connection message (msg) rather than the capture
                // message (msg4) used by the later steps.
                if (fpRetryCount == fpStatusRetry)
                {
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw new Exception(msg);
                }
                //Start Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "({0}-1)", i));

                fpRetryCount = 0;
                flg = 0;
                recByteCount = 0;
                do
                {
                    // captured is checked after the loop instead of the counter; it holds the
                    // result of the last attempt.
                    captured = Fm800.DoSetCaptureFinger1(tempBuffer, 0, ref recByteCount);
                    if (captured == true)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (captured == false)
                {
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw new Exception(msg4);
                }

                //Upload Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "({0}-2)", i));

                fpRetryCount = 0;
                flg = 0;
                do
                {
                    captured = Fm800.DoSetCaptureFinger2(tempBuffer, 0, ref recByteCount);
                    if (captured == true)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (captured == false)
                {
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw new Exception(msg4);
                }

                fpRetryCount = 0;
                flg = 0;
                int recByteCountR;
                do
                {
                    recByteCount = 0;
                    recByteCountR = 0;
                    // Both byte counts are zeroed before each attempt so a failed read cannot
                    // leave counts from a previous attempt.
                    if (Fm800.DoGetFinger_Data(fingerData, ref recByteCountR, ref recByteCount) == true)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (fpRetryCount == fpStatusRetry)
                {
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw new Exception(msg4);
                }

                // The byte at offset 12, the first byte that will be saved, must be one of these
                // two values. Otherwise the channel is closed and the error text is msg4 with
                // "X4445" appended.
                if (fingerData[12] != 0x45 && fingerData[12] != 0x44)
                {
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw new Exception(msg4 + "X4445");
                }

                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(msg5 + " (No." + i + ")");

                //Save data
                string namepath;
                // Produces "1_Test.data" and "2_Test.data", relative to the current working
                // directory, so each run replaces the previous files.
                namepath = Convert.ToString(i) + "_" + filename;

                FileStream templateFile = null;
                BinaryWriter bwSave = null;
                try
                {
                    if (File.Exists(namepath))
                        File.Delete(namepath);

                    // CreateNew throws if the file exists, which is why any existing file is
                    // deleted first.
                    templateFile = new FileStream(namepath, FileMode.CreateNew);
                    bwSave = new BinaryWriter(templateFile);

                    // Writes fingerData[12] through fingerData[395], which is 384 bytes.
                    bwSave.Write(fingerData, 12, MAX_TEMPLATE_SIZE);
                    bwSave.Close();
                    templateFile.Close();
                }
                catch (Exception)
                {
                    // A template that cannot be saved closes the file and the channel, as every
                    // other failure does.
                    if (templateFile != null) templateFile.Close();
                    flg = SYRANOR2400DLL.CloseChannel(handle);
                    throw;
                }

                templateFile = null;
                bwSave = null;

                // 150 ms pause before the next finger.
                Thread.Sleep(delaytime * 3);
            }

            // The success message is sent before the channel is closed, and the result of the
            // close is not checked.
            if (this._onRecvStrCallback != null)
                this._onRecvStrCallback(msg3 + ": ok");
            
            flg = SYRANOR2400DLL.CloseChannel(handle);
        }

        /// <summary>
        /// Talks to the device through raw socket commands, writing codes 0x4A, 0x4B and 0x4C in
        /// turn and then reading with code 0x4A to fetch the template. Unlike doEnrollBy800P, it
        /// leaves the socket open after success and keeps the handle in lHandle so a later call
        /// skips opening. Every failure path closes the socket and sets lHandle to -1, so the next
        /// call reconnects.
        /// </summary>
        public void doEnrollBy800()
        {
            Int32 delaytime = 500;
            string msg = AppLang.GetText("msg002");
            string msg2 = AppLang.GetText("msg007");
            string msg3 = AppLang.GetText("msg009");
            string msg4 = AppLang.GetText("msg010");
            string msg5 = AppLang.GetText("msg012");
            string msg6 = AppLang.GetText("msg020");
            string filename = "Test.data";
            string namepath = "";

            int s = 0;
            byte[] bytebuffer = new byte[512];
            byte[] ackdata = new byte[6];
            int readLen = 0;

            // Passed to every read and write command as that command's timeout.
            UInt32 timeout = 12000;

            // 연결중인 경우 재사용.
            if (lHandle == -1)
                s = THTA830DLL.HUNHTAOpenSocket(_address, _addressExt, ref lHandle);

            // When an existing handle is reused, s stays 0 and this check passes, so it can only
            // fail right after a new open attempt.
            if (s != 0)
            {
                s = THTA830DLL.HUNHTACloseSocket(lHandle);
                lHandle = -1;
                throw new Exception(msg);
            }

            // 500 ms pause after connecting or reusing the socket, before the first command.
            Thread.Sleep(delaytime);

            int fpRetryCount = 0;
            int fpStatusRetry = 3;
            int fpCount = 2;
            for (int i = 1; i <= fpCount; i++)
            {
                //Start Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "{0}", i));

                fpRetryCount = 0;
                do
                {
                    s = 0;
                    // Sends command 0x4A with a zero-length payload, and the reply goes into the
                    // 6-byte ackdata.
                    s = THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 0x4A, bytebuffer, 0, ackdata, ref readLen, timeout);
                    if (s == 0)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime * 2);
                } while (fpRetryCount < fpStatusRetry);

                // As in doEnrollBy800P, only the first step's failure uses the connection message.
                if (fpRetryCount == fpStatusRetry)
                {
                    s = THTA830DLL.HUNHTACloseSocket(lHandle);
                    lHandle = -1;
                    throw new Exception(msg);
                }

                //Start Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "({0}-1)", i));

                fpRetryCount = 0;
                s = 0;
                do
                {
                    s = THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 0x4B, bytebuffer, 0, ackdata, ref readLen, timeout);
                    if (s == 0)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (fpRetryCount == fpStatusRetry)
                {
                    s = THTA830DLL.HUNHTACloseSocket(lHandle);
                    lHandle = -1;
                    throw new Exception(msg4);
                }

                //Upload Command
                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(string.Format(msg2 + "({0}-2)", i));

                fpRetryCount = 0;
                s = 0;
                do
                {
                    s = THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 0x4C, bytebuffer, 0, ackdata, ref readLen, timeout);
                    if (s == 0)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (fpRetryCount == fpStatusRetry)
                {
                    s = THTA830DLL.HUNHTACloseSocket(lHandle);
                    lHandle = -1;
                    throw new Exception(msg4);
                }


                fpRetryCount = 0;
                s = 0;
                do
                {
                    // Both buffers are zeroed and readLen is reset to the 512-byte capacity before
                    // each attempt, since readLen is passed by reference and a previous attempt
                    // may have changed it.
                    Array.Clear(ackdata, 0, ackdata.Length);
                    Array.Clear(bytebuffer, 0, bytebuffer.Length);
                    readLen = 512;

                    // Reads with code 0x4A and sends ackdata as the outgoing data; the template
                    // lands in bytebuffer.
                    s = THTA830DLL.htaHWReadCommand24(lHandle, _nodeid, 0x4A, ackdata, 0, bytebuffer, ref readLen, timeout);
                    if (s == 0)
                        break;
                    fpRetryCount++;
                    Thread.Sleep(delaytime);
                } while (fpRetryCount < fpStatusRetry);

                if (fpRetryCount == fpStatusRetry)
                {
                    s = THTA830DLL.HUNHTACloseSocket(lHandle);
                    lHandle = -1;
                    throw new Exception(msg4);
                }

                //Save data

                if (this._onRecvStrCallback != null)
                    this._onRecvStrCallback(msg5 + " (No." + i + ") ");

                namepath = Convert.ToString(i) + "_" + filename;

                FileStream templateFile = null;
                BinaryWriter bwSave = null;
                try
                {
                    if (File.Exists(namepath))
                        File.Delete(namepath);

                    templateFile = new FileStream(namepath, FileMode.CreateNew);
                    bwSave = new BinaryWriter(templateFile);

                    // Saves bytebuffer[12] through bytebuffer[395]; unlike doEnrollBy800P, byte 12
                    // is not checked first.
                    bwSave.Write(bytebuffer, 12, MAX_TEMPLATE_SIZE);
                    bwSave.Close();
                    templateFile.Close();
                }
                catch (Exception)
                {
                    // A template that cannot be saved fails like the other steps.
                    if (templateFile != null) templateFile.Close();
                    s = THTA830DLL.HUNHTACloseSocket(lHandle);
                    lHandle = -1;
                    throw;
                }

                templateFile = null;
                bwSave = null;
                
                
                // 1500 ms pause before the next finger, at the 500 ms delay used here.
                Thread.Sleep(delaytime * 3);
            }

            // Returns with the socket still open and lHandle still set, ready for reuse on the
            // next call.
            if (this._onRecvStrCallback != null)
                this._onRecvStrCallback(msg3 + ": ok");
        }

        #endregion
    }
}
