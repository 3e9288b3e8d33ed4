/*
 * Wraps one controller, found by Address, AddressExt and Nodeid, behind calls that each build a
 * request frame, send it and return a result code or the received bytes. Most public methods
 * follow the same cycle: open a channel with SYRANOR2400DLL, fetch its ICommunicate, build a fresh
 * CDeviceAGC for Nodeid, run one or more requests, then close the channel. DeviceWriteTable,
 * SetTable and SetPollingId never open a channel. They rely on _MyDeviceAGC having been set by the
 * method that calls them. The public entries that write the time-period, weekly, holiday and card
 * tables flatten text records into fixed-size byte images at computed offsets. SetTable then sends
 * each image in frames of at most 512 data bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SDKLibrary.CommunicateTools;
using CommLibrary;
using System.Threading;

namespace SDKLibrary
{
    public class LinkDevice2400
    {
        /// <summary>
        /// 当前批量导入进度
        /// </summary>
        private static int _ProgressMax = 0;

        /// <summary>
        /// 当前批量导入进度
        /// </summary>
        private static int _ProgressValue = 0;

        /// <summary>
        /// Replaced every time a method opens a channel, so after a call it refers to the tool for
        /// a channel that has already been closed; SetTimeAction(string) checks IsConnected before
        /// reusing it.
        /// </summary>
        private ICommunicate _MyCommunicate = null;
        public SDKLibrary.CommunicateTools.ICommunicate MyCommunicate
        {
            get { return _MyCommunicate; }
            set { _MyCommunicate = value; }
        }

        /// <summary>
        /// Rebuilt together with _MyCommunicate on each channel open; the helpers that send without
        /// opening a channel use whatever instance is stored here.
        /// </summary>
        private SDKLibrary.CommunicateTools.IDeviceAGC _MyDeviceAGC;
        public SDKLibrary.CommunicateTools.IDeviceAGC MyDeviceAGC
        {
            get { return _MyDeviceAGC; }
            set { _MyDeviceAGC = value; }
        }

        private string  _address;
        public string Address
        {
            get{return _address;}
            set{_address = value;}
        }

        /// <summary>
        /// Passed through Convert.ToInt32 on every channel open, so it must hold a numeric string;
        /// a non-numeric value throws FormatException before any request is sent.
        /// </summary>
        private string _addressExt;
        public string AddressExt
        {
            get { return _addressExt; }
            set { _addressExt = value; }
        }

        private int _nodeid;
        public int Nodeid
        {
            get { return _nodeid; }
            set { _nodeid = value; }
        }

        /// <summary>
        /// Each method that sets it copies it into _MyCommunicate.Timeout once the channel is open:
        /// 3000 for version queries and 35000 for scans and polling setup.
        /// </summary>
        private int _Timeout = 3000;

        public LinkDevice2400()
        {
        }

        /// <summary>
        /// Stores the channel address, its numeric extension and the node id that every later
        /// CDeviceAGC is built with; no channel is opened here.
        /// </summary>
        public LinkDevice2400(string inAddress, string inAddressExt, int inNodeid)
        {
            _address = inAddress;
            _addressExt = inAddressExt;
            _nodeid = inNodeid;
        }

        /// <summary>
        /// 执行设备特殊上位机功能
        /// </summary>
        /// <param name="DeviceWTable">执行设备特殊上位机功能命令</param>
        /// <param name="ErrorCode">返回值</param>
        /// <returns>是否执行成功-1失败，0成功</returns>
        public int DeviceWriteTable(TDeviceRWTable DeviceWTable, ref int ErrorCode)
        {
            // Ret starts at 0 and is overwritten by DoSetSlaveDevice; ErrorCode is only assigned
            // when Ret is non-zero, so a caller's old value survives a successful call.
            int Ret = 0;
            byte[] SendData = new byte[256];

            // Frame header, least significant byte first: device id, timeout, the table command
            // byte, then the data length. For example Device_ID 0x0102 becomes bytes 0x02, 0x01.
            SendData[0] = (byte)(DeviceWTable.Device_ID & 0xFF);
            SendData[1] = (byte)(DeviceWTable.Device_ID >> 8 & 0xFF);
            SendData[2] = (byte)(DeviceWTable.Device_Time_Out & 0xFF);
            SendData[3] = (byte)(DeviceWTable.Device_Time_Out >> 8 & 0xFF);
            SendData[4] = DeviceWTable.WTable;
            SendData[5] = (byte)(DeviceWTable.Data_Len & 0xFF);
            SendData[6] = (byte)(DeviceWTable.Data_Len >> 8 & 0xFF);

            // The data starts at offset 7 in a 256-byte buffer, so Data_Len can be at most 249; a
            // larger value makes ConstrainedCopy throw.
            Array.ConstrainedCopy(DeviceWTable.WTable_Data, 0, SendData, 7, DeviceWTable.Data_Len);
            // Trims the frame to the seven header bytes plus the data, so only Data_Len payload
            // bytes go out.
            Array.Resize(ref SendData, 7 + DeviceWTable.Data_Len);

            _MyDeviceAGC.DoSetSlaveDevice(SendData, ref Ret);
            if (Ret != 0) ErrorCode = Ret;

            return Ret;
        }

        public int GetVersion(ref int ErrorCode)
        {
            _Timeout = 3000;

            uint ProdId = 0;
            // A temporary channel lives only for this call; ProdId is the handle used both to look
            // up the tool and to close the channel again.
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            _MyCommunicate.Timeout = _Timeout;

            int Ret = 0;
            int CopyLen = 0;
            byte[] RecData = new byte[1024];

            // The version text is only shown when DoGetVersion reports success; either way the
            // error code it wrote to Ret is returned.
            if (_MyDeviceAGC.DoGetVersion(RecData, ref CopyLen, ref Ret))
            {
                CommMsg.Myinformation(new GcuVersion(RecData).toString());
            }

            SYRANOR2400DLL.CloseChannel(ProdId);

            return Ret;
        }

        public bool PingDevice()
        {
            bool Ret = false;
            _Timeout = 3000;

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            _MyCommunicate.Timeout = _Timeout;

            int ErrorCode = 0;
            int CopyLen = 0;
            byte[] RecData = new byte[1024];
            // Success is defined as a version reply arriving within the 3000 ms timeout; the
            // received bytes are discarded.
            Ret = _MyDeviceAGC.DoGetVersion(RecData, ref CopyLen, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return Ret;
        }

        /// <summary>
        /// 获取联机设备列表
        /// </summary>
        /// <param name="ErrorCode">返回值</param>
        /// <returns>设备类别+设备ID</returns>
        public int GetConnectDevice(byte SearchRangeStart, byte SearchRangeEnd, ref Byte DeviceCount, ref Byte[] RecData, ref int ErrorCode, ref List<string> stringList)
        {
            // The live-device scan gets a 35000 ms timeout.
            _Timeout = 35000;

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            _MyCommunicate.Timeout = _Timeout;

            int Ret = 0;
            int ActualDeviceCounter = 0;
            int Tmp = 0;

            // The scan covers SearchRangeStart to SearchRangeEnd. RecData must be allocated by the
            // caller.
            if (_MyDeviceAGC.DoGetLiveDeviece(SearchRangeStart, SearchRangeEnd, RecData, ref Ret, ref Tmp))
            {
                _Timeout = 3000;

                string str = null;
                // Reply layout: byte 0 is the count, then three bytes per device with two id bytes
                // and a type byte. For example {2, 5,1,t1, 7,0,t2} yields "@T1@0105" and
                // "@T2@0007", written with the second id byte first, and a polling list of {2,
                // 5,1, 7,0}.
                DeviceCount = RecData[0];
                ActualDeviceCounter = DeviceCount;

                /* First Byte is Device Count */
                byte[] Device_Count_List = new byte[DeviceCount * 2 + 1];

                Device_Count_List[0] = RecData[0];

                for (Int32 inner_cts = 0; inner_cts < DeviceCount; inner_cts++)
                {
                    // The type byte is cast straight to DataConvert.DeviceType; a value with no
                    // named member prints as its number through ToString.
                    DataConvert.DeviceType device_type = (DataConvert.DeviceType)(RecData[inner_cts * 3 + 3]);

                    str = "";
                    stringList.Add(str + "@" + device_type.ToString() + "@" + RecData[inner_cts * 3 + 2].ToString("D2") + RecData[inner_cts * 3 + 1].ToString("D2"));

                    Device_Count_List[inner_cts * 2 + 1] = RecData[inner_cts * 3 + 1];
                    Device_Count_List[inner_cts * 2 + 2] = RecData[inner_cts * 3 + 2];
                }

                // The timeout is shortened to 1000 ms, and there is a 500 ms pause before the
                // polling list is pushed over the same open channel.
                _MyCommunicate.Timeout = 1000;
                Thread.Sleep(500);
                SetPollingId(Device_Count_List, ref ErrorCode);
            }

            SYRANOR2400DLL.CloseChannel(ProdId);

            _MyCommunicate.Timeout = 1000;

            // Returns the device count from the reply, or 0 when the scan call fails; in that case
            // stringList is left untouched.
            return ActualDeviceCounter;
        }

        /// <summary>
        /// 设置设备轮询地址
        /// </summary>
        /// <param name="PollingDevicdId">设备地址</param>
        /// <param name="ErrorCode">返回值</param>
        /// <returns>是否执行成功-1失败，</returns>
        private int SetPollingId(byte[] PollingDevicdId, ref int ErrorCode)
        {
            int _ErrorCode = 0;
            // The first byte of PollingDevicdId is the device count, so the frame is that count
            // times two plus one bytes long; the array must be at least that long or the copy
            // throws.
            byte[] SendData = new byte[PollingDevicdId[0] * 2 + 1];
            Array.ConstrainedCopy(PollingDevicdId, 0, SendData, 0, PollingDevicdId[0] * 2 + 1);

            // Must be called while a channel is open, because it uses the _MyDeviceAGC set by
            // GetConnectDevice.
            _MyDeviceAGC.DoSetPollingID(SendData, ref _ErrorCode);
            ErrorCode = _ErrorCode;
            return ErrorCode;
        }

        public int DoSetPollingId(byte[] PollingDevicdId)
        {
            _Timeout = 35000;

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            _MyCommunicate.Timeout = _Timeout;

            //设置参数结果
            byte[] SendData = new byte[PollingDevicdId[0] * 2 + 1];
            Array.ConstrainedCopy(PollingDevicdId, 0, SendData, 0, PollingDevicdId[0] * 2 + 1);

            Int32 recLen = 0;
            // recLen is handed over as the error slot. The method returns 0 when DoSetPollingID
            // succeeds, and otherwise whatever value it wrote there.
            if (_MyDeviceAGC.DoSetPollingID(SendData, ref recLen))
            {
                recLen = 0;
            }

            SYRANOR2400DLL.CloseChannel(ProdId);

            return recLen;
        }

        public int SetOtherParam(int MemPos, int WriteLen, byte[] AData, ref int ErrorCode)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            // Frame: memory position in two bytes, low byte first, then the length in two bytes,
            // then the data. For example MemPos 0x1234 and WriteLen 3 give
            // {0x34,0x12,0x03,0x00,d0,d1,d2}. AData must hold at least WriteLen bytes.
            byte[] SendData = new byte[WriteLen + 4];
            SendData[0] = (byte)(MemPos & 0xFF);
            SendData[1] = (byte)(MemPos >> 8 & 0xFF);
            SendData[2] = (byte)(WriteLen & 0xFF);
            SendData[3] = (byte)(WriteLen >> 8 & 0xFF);

            Array.ConstrainedCopy(AData, 0, SendData, 4, WriteLen);

            // No timeout is set here, so the channel tool's own default applies.
            _MyDeviceAGC.DoSetParameter(SendData, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return ErrorCode;            
        }

        public int GetSystemParam(ref Byte[] RecData, ref int ErrorCode)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            int RecLen = 0;
            // RecData must already be allocated by the caller; only the success flag shapes the
            // return value, which is -1 on failure and 1 on success, and RecLen is discarded.
            bool Result = _MyDeviceAGC.DoGetSystemParameter(RecData, ref RecLen, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            if (!Result)
            {
                return -1;
            }


            return 1;
        }

        public int GetTable(int MemPos, int ReadLen, ref Byte[] RecData, ref int ErrorCode)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            int RecLen = 0;

            // The read request is only the four-byte position and length header. The reply fills
            // the caller's RecData, and its length is returned.
            byte[] SendData = new byte[4];
            SendData[0] = (byte)(MemPos & 0xFF);
            SendData[1] = (byte)(MemPos >> 8 & 0xFF);
            SendData[2] = (byte)(ReadLen & 0xFF);
            SendData[3] = (byte)(ReadLen >> 8 & 0xFF);

            _MyDeviceAGC.DoGetTable(SendData, RecData, ref RecLen, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return RecLen;
        }

        public int GetOtherParam(int MemPos, int ReadLen, ref Byte[] RecData, ref int ErrorCode)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            int RecLen = 0;

            byte[] SendData = new byte[4];
            SendData[0] = (byte)(MemPos & 0xFF);
            SendData[1] = (byte)(MemPos >> 8 & 0xFF);
            SendData[2] = (byte)(ReadLen & 0xFF);
            SendData[3] = (byte)(ReadLen >> 8 & 0xFF);

            // Same request layout as GetTable, but sent with the parameter read command instead of
            // the table read.
            _MyDeviceAGC.DoGetParameter(SendData, RecData, ref RecLen, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return RecLen;
        }

        /// <summary>
        /// Splits a write into frames of 512 data bytes behind a four-byte address and length
        /// header, advancing the address by 512 each time. For example WriteLen 1778 sends three
        /// 512-byte frames and then one of 242 bytes at MemPos+1536. The returned flag and
        /// ErrorCode reflect only the last frame sent.
        /// </summary>
        private bool SetTable(int MemPos, int WriteLen, byte[] AData, ref int ErrorCode)
        {
            bool rt = false;

            byte[] SendData = new byte[516];

            int j = WriteLen / 512;
            int m = MemPos;
            for (int i = 0; i < j; i++)
            {
                SendData[0] = (byte)(m & 0xFF);
                SendData[1] = (byte)(m >> 8 & 0xFF);
                SendData[2] = (byte)(512 & 0xFF);
                SendData[3] = (byte)(512 >> 8 & 0xFF);

                // Each full frame carries its own 512 bytes of AData, from i*512.
                Array.ConstrainedCopy(AData, i * 512, SendData, 4, 512);

                rt = _MyDeviceAGC.DoSetTable(SendData, ref ErrorCode);
                m += 512;
            }

            int k = WriteLen - (j * 512);
            if (k > 0)
            {
                // Shrinking the buffer to the header plus k bytes keeps the last frame from
                // carrying leftover data from earlier frames.
                Array.Resize(ref SendData, 4 + k);

                SendData[0] = (byte)(m & 0xFF);
                SendData[1] = (byte)(m >> 8 & 0xFF);
                SendData[2] = (byte)(k & 0xFF);
                SendData[3] = (byte)(k >> 8 & 0xFF);

                Array.ConstrainedCopy(AData, j * 512, SendData, 4, k);
                rt = _MyDeviceAGC.DoSetTable(SendData, ref ErrorCode);
            }

            return rt;
        }

        public bool SetTimeAction(string inData)
        {
            // Each of the seven table writes below sends one byte, so SetTable takes its remainder
            // path and sends a single five-byte frame.
            int lenW = 1;
            int TableAddr = 0x82D3;
            byte[] WriteData = new byte[lenW];
            string[] strArray;
            int value = 0;
            bool rt = false;

            // Without an open channel this entry opens one of its own and closes it at the end.
            uint ProdId = 0;
            // When called from SetTimeAction(List) the channel is still connected, so the outer
            // call's channel is reused and left open.
            bool ownChannel = _MyCommunicate == null || !_MyCommunicate.IsConnected;
            if (ownChannel)
            {
                SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
                _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
                _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);
            }

            // Expects at least eight comma-separated fields: an index, then seven byte values;
            // fewer fields throw IndexOutOfRangeException, and values above 255 make
            // Convert.ToByte throw.
            strArray = inData.Split(',');

            int iCnt = Convert.ToInt16(strArray[0]);
            // The index picks a column, and each following value is written 30 bytes further on.
            // For index 2 the five writes go to 0x82D5, 0x82F3, 0x8311, 0x832F and 0x834D.
            TableAddr += iCnt;

            WriteData[0] = Convert.ToByte(strArray[1]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            TableAddr += 30;
            WriteData[0] = Convert.ToByte(strArray[2]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            TableAddr += 30;
            WriteData[0] = Convert.ToByte(strArray[3]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            TableAddr += 30;
            WriteData[0] = Convert.ToByte(strArray[4]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            TableAddr += 30;
            WriteData[0] = Convert.ToByte(strArray[5]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            // A second block at 0x83C3 plus the same index, with the same 30-byte stride. For
            // index 2 that gives 0x83C5 and then 0x83E3.
            TableAddr = 0x83C3 + iCnt; //继电器触发设置
            WriteData[0] = Convert.ToByte(strArray[6]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            TableAddr += 30;
            WriteData[0] = Convert.ToByte(strArray[7]);
            rt = SetTable(TableAddr, lenW, WriteData, ref value);

            //通知受控器读取时间段表
            _MyDeviceAGC.DoSetAntiActivate(1, ref value);

            if (ownChannel) SYRANOR2400DLL.CloseChannel(ProdId);
            return rt;
        }
               
        //设置日时间表
        public bool SetTimeAction(List<string> inList)
        {
            // Starts true so that an empty list reports success.
            bool rt = true;

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            foreach (string s in inList)
            {
                // The call comes before && rt, so every entry is sent even after an earlier one
                // failed; the result is true only if all of them succeeded.
                rt = SetTimeAction(s) && rt;
            }

            SYRANOR2400DLL.CloseChannel(ProdId);

            return rt;
        }

        public bool SetTimeSec(List<string> inList)
        {
            // The image is 8192 bytes, pre-filled with 0xFF so unused slots keep that value. Each
            // record owns 32 bytes, which fit sixteen two-byte times, at its first field times 32.
            int j = 0x2000;
            int TableAddr = 0x60F3;
            bool rt = false;
            byte[] WriteData = new byte[j];
            CommMsg.FillMemory(WriteData, WriteData.Length, 0xFF);

            string[] strArray;
            int value = 0;
            int NetAddr = 0;
            int ErrorCode = 0;

            foreach (string s in inList)
            {
                strArray = s.Split(',');
                // For example "3,0830,1730" starts at offset 96. Each non-empty field is read as
                // HHMM, with hours and minutes converted separately by CommMsg.DEC2BCD into two
                // bytes.
                NetAddr = Convert.ToByte (strArray[0]) *32;

                for (int i = 1; i < strArray.Length; i++)
                {
                    // Empty fields, such as those produced by a trailing comma, are skipped and
                    // take no slot.
                    if (string.IsNullOrEmpty(strArray[i]))
                    {
                        continue;
                    }

                    // Each time field needs at least four characters, or Substring throws.
                    value = CommMsg.DEC2BCD(Convert.ToInt16(strArray[i].Substring(0, 2)));
                    WriteData[NetAddr] = Convert.ToByte(value);

                    value = CommMsg.DEC2BCD(Convert.ToInt16(strArray[i].Substring(2, 2)));
                    NetAddr++;
                    WriteData[NetAddr] = Convert.ToByte(value);

                    NetAddr++;
                }
            }

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            // The whole 8192-byte image is written from 0x60F3 as sixteen full frames with no
            // remainder.
            rt = SetTable(TableAddr, j,  WriteData, ref ErrorCode);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return rt;
        }

        //设置周时间表
        public bool SetTimeGroup(List<string> inList)
        {
            // 254 records of seven bytes, one byte for each value after the record number, placed
            // at record number times 7. For example record 3 starts at offset 21.
            int j = 7 * 254;
            int TableAddr = 0x5A01;
            bool rt = false;
            byte[] WriteData = new byte[j];
            CommMsg.FillMemory(WriteData, WriteData.Length, 0xFF);

            string[] strArray;
            int NetAddr = 0;
            int value = 0;

            foreach (string s in inList)
            {
                strArray = s.Split(',');
                NetAddr = Convert.ToByte(strArray[0]) * 7;

                for (int i = 1; i < strArray.Length; i++)
                {

                    // More than seven values in a record spill into the next record's bytes; they
                    // can also run past the buffer end and throw.
                    WriteData[NetAddr] = Convert.ToByte(strArray[i]);
                    NetAddr++;
                }
            }

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            rt = SetTable(TableAddr, j, WriteData, ref value);

            SYRANOR2400DLL.CloseChannel(ProdId);

            return rt;
        }

        //设置节假日表
        public bool SetHoliday(List<string> inList)
        {
            // A 600-byte image: the first field selects a block of 300 bytes and the second a
            // three-byte slot inside it. For example "1,4,…" lands at 300+12=312.
            int j = 50 * 12;
            int TableAddr = 0x0F01;
            bool rt = false;
            byte[] WriteData = new byte[j];
            CommMsg.FillMemory(WriteData, WriteData.Length, 0xFF);

            string[] strArray;
            int iNet = 0;
            int value = 0;

            foreach (string s in inList)
            {
                strArray = s.Split(',');

                iNet = Convert.ToByte(strArray[0]) * 12 * 25 + Convert.ToByte(strArray[1]) * 3;

                // Slot layout: two values converted with CommMsg.DEC2BCD, then one raw byte from
                // the fifth field.
                WriteData[iNet] = Convert.ToByte(CommMsg.DEC2BCD(Convert.ToInt16(strArray[2])));
                iNet++;
                WriteData[iNet] = Convert.ToByte(CommMsg.DEC2BCD(Convert.ToInt16(strArray[3])));
                iNet++;
                WriteData[iNet] = Convert.ToByte(strArray[4]);
            }

            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

           // The holiday write and the following 3841-byte write use an 8000 ms timeout.
           _MyCommunicate.Timeout = 8000;

            rt = SetTable(TableAddr, j, WriteData, ref value);

            //设置节假日日期
            int lenW = 0x0F01;
            int DataAddr = 0x0000;
            WriteData = new byte[lenW];
            Array.Clear(WriteData, 0, lenW);

            // Byte 0 holds the current year minus 2000, converted with CommMsg.DEC2BCD. Bytes 1 to
            // 0x3C alternate 0x00 at odd indexes and 0x01 at even ones, and the rest stay zero.
            WriteData[0] = (byte)CommMsg.DEC2BCD(DateTime.Now.Year - 2000);
            for (int i = 1; i < 0x3D; i++)
            {
                WriteData[i] = (byte)(i % 2 == 0 ? 0x01 : 0x00);
            }

            rt = SetTable(DataAddr, lenW, WriteData, ref value);

            // Only the second SetTable result is returned; the holiday table write result is
            // overwritten.
            SYRANOR2400DLL.CloseChannel(ProdId);

            return rt;
        }

        public void DoSetDateTime(string sDateTime)
        {
            string sNow = string.Empty;
            // Convenience overload that throws away the read-back time string.
            DoSetDateTime(sDateTime, ref sNow);
        }

        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="sDateTime"></param>
        /// <param name="sNow"></param>
        public void DoSetDateTime(string sDateTime, ref string sNow)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            int week;
            int Tmp = 0;
            int Ret = 0;
            // Seven bytes in this order: year minus 2000, month, day, weekday, hour, minute,
            // second, each passed through CommMsg.DEC2BCD.
            byte[] Rec = new byte[7];
            byte[] Rec1 = new byte[1024];

            if (string.IsNullOrEmpty(sDateTime))
            {
                week = (int)DateTime.Now.DayOfWeek;
                // DayOfWeek counts Sunday as 0; it is remapped to 7 so the days run Monday 1 to
                // Sunday 7.
                if (week == 0)
                    week = 7;

                Rec[0] = (byte)CommMsg.DEC2BCD(DateTime.Now.Year - 2000);
                Rec[1] = (byte)CommMsg.DEC2BCD(DateTime.Now.Month);
                Rec[2] = (byte)CommMsg.DEC2BCD(DateTime.Now.Day);
                Rec[3] = (byte)CommMsg.DEC2BCD(week);
                Rec[4] = (byte)CommMsg.DEC2BCD(DateTime.Now.Hour);
                Rec[5] = (byte)CommMsg.DEC2BCD(DateTime.Now.Minute);
                Rec[6] = (byte)CommMsg.DEC2BCD(DateTime.Now.Second);
            }
            else
            {
                // A null or empty string sends the PC's current time. Otherwise the first 14
                // characters must parse as yyyyMMddHHmmss, and a shorter string makes Substring
                // throw.
                DateTime dt = DateTime.ParseExact(sDateTime.Substring(0, 14), "yyyyMMddHHmmss", Thread.CurrentThread.CurrentCulture);
                week = (int)dt.DayOfWeek;
                if (week == 0)
                    week = 7;

                Rec[0] = (byte)CommMsg.DEC2BCD(dt.Year - 2000);
                Rec[1] = (byte)CommMsg.DEC2BCD(dt.Month);
                Rec[2] = (byte)CommMsg.DEC2BCD(dt.Day);
                Rec[3] = (byte)CommMsg.DEC2BCD(week);
                Rec[4] = (byte)CommMsg.DEC2BCD(dt.Hour);
                Rec[5] = (byte)CommMsg.DEC2BCD(dt.Minute);
                Rec[6] = (byte)CommMsg.DEC2BCD(dt.Second);
            }

            if (_MyDeviceAGC.DoSetDateTime(Rec, ref Tmp))
            {
                // sNow is filled only when both the set and the read-back succeed; otherwise the
                // caller's value is left as it was.
                if (_MyDeviceAGC.DoGetDateTime(Rec1, ref Ret, ref Tmp))
                {
                    Rec1[0] = (byte)CommMsg.BCD2DEC(Rec1[0]);
                    Rec1[1] = (byte)CommMsg.BCD2DEC(Rec1[1]);
                    Rec1[2] = (byte)CommMsg.BCD2DEC(Rec1[2]);
                    Rec1[3] = (byte)CommMsg.BCD2DEC(Rec1[3]);
                    Rec1[4] = (byte)CommMsg.BCD2DEC(Rec1[4]);
                    Rec1[5] = (byte)CommMsg.BCD2DEC(Rec1[5]);
                    Rec1[6] = (byte)CommMsg.BCD2DEC(Rec1[6]);
                    Tmp = Rec1[0] + 2000;

                    // Formats as "yyyy MM dd HH:mm:ss" and skips the weekday byte at index 3; for
                    // example read-back values 24,5,9 and 13,7,2 give "2024 05 09 13:07:02".
                    sNow = Tmp.ToString("d4") + " " + Rec1[1].ToString("D2") + " " + Rec1[2].ToString("D2") + " "
                        + Rec1[4].ToString("D2") + ":" + Rec1[5].ToString("D2") + ":" + Rec1[6].ToString("D2");
                }

            }

            SYRANOR2400DLL.CloseChannel(ProdId);

        }

        /// <summary>
        /// 批量导入卡片
        /// </summary>
        /// <param name="inCardItems">卡片ID</param>
        /// <param name="inItemLen">ID长度</param>
        /// <param name="inDoInit">是否初始化受控设备卡表</param>
        /// <param name="sNow">返回值</param>
        public void MultiAddCard(byte[] inCardItems, int inItemLen, bool inDoInit, ref int sNow)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);


            // DoInit runs before any card frame when asked to, using the same sNow error slot as
            // the card frames.
            if (inDoInit)
            {
                _MyDeviceAGC.DoInit(1, ref sNow);
            }

            int OneItemLen = inItemLen;

            // For example 4-byte IDs give 128 cards and 512 bytes per frame. An inItemLen of 0
            // throws DivideByZeroException, and one above 512 makes OneCopyLen zero, which also
            // throws on the next division.
            int ItemCount = 512 / OneItemLen;           // 帧内卡片计数
            int OneCopyLen = ItemCount * OneItemLen;    // 每帧复制所有卡片数据长度
            int SendCount = inCardItems.Length / OneCopyLen;    // 总发送次数
            // Byte 0 of every frame carries the number of cards in it, followed by the raw IDs.
            byte[] SendData = new byte[OneCopyLen + 1]; // 发送数据缓冲区

            // The progress counters are static, shared by all instances, and never reset here, so
            // _ProgressValue keeps adding up across calls.
            _ProgressMax = SendCount;
            for (int i = 0; i < SendCount; i++)
            {
                Array.ConstrainedCopy(inCardItems, i * OneCopyLen, SendData, 1, OneCopyLen);
                SendData[0] = (byte)ItemCount;
                _MyDeviceAGC.DoMultiAddCard(SendData, ref sNow);
                _ProgressValue++;
                Thread.Sleep(10);
            }

            /* Send Left Card Items */
            int Tmp = inCardItems.Length % OneCopyLen;
            if (Tmp > 0)
            {
                Array.Resize(ref SendData, Tmp + 1);
                SendData[0] = (byte)(Tmp / inItemLen);
                Array.ConstrainedCopy(inCardItems, inCardItems.Length - Tmp, SendData, 1, Tmp);
                _MyDeviceAGC.DoMultiAddCard(SendData, ref sNow);
                _ProgressValue++;
            }

            SYRANOR2400DLL.CloseChannel(ProdId);
        }

        /// <summary>
        /// 批量删卡
        /// </summary>
        /// <param name="inCardNum">卡ID列表</param>
        /// <param name="SystemParam">受控系统参数，用于判断是否需要字符换支持</param>
        public void DeleteCard(List<string> inCardNum, int SystemParam)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            int RetCode = 0;
            // Bit 0x80 of SystemParam selects how an ID string becomes bytes, and the low six bits
            // give the ID length, from 0 to 63.
            int Flag = SystemParam & 0x80;
            int OneItemLen = SystemParam & 0x3F;
            byte[] SendBuf = new byte[OneItemLen];
            byte[] temp = new byte[OneItemLen];
            string str = null;

            foreach (string s in inCardNum)
            {
                // temp is cleared for each card, so shorter IDs go out zero-padded to OneItemLen.
                Array.Clear(temp, 0, OneItemLen);
                if (Flag == 0)
                {
                    // In ASCII mode an ID longer than OneItemLen characters does not fit temp and
                    // makes GetBytes throw.
                    Encoding.ASCII.GetBytes(s, 0, s.Length, temp, 0);
                    Array.ConstrainedCopy(temp, 0, SendBuf, 0, OneItemLen);
                }
                else
                {
                    // In the other mode the digits are read two at a time as decimal bytes, with
                    // an odd-length ID padded by a trailing '0'. For example "12345" becomes {12,
                    // 34, 50}, capped at OneItemLen bytes.
                    if (s.Length % 2 == 1)
                        str = s + "0";
                    else
                        str = s;
                    int Len = (byte)(str.Length / 2);
                    if (Len > OneItemLen)
                        Len = OneItemLen;
                    for (int i = 0; i < Len; i++)
                    {
                        temp[i] = Convert.ToByte(str.Substring(i * 2, 2), 10);
                    }
                    Array.ConstrainedCopy(temp, 0, SendBuf, 0, OneItemLen);
                }

                // Each card is deleted with its own request, and the per-card result in RetCode is
                // not checked or returned.
                _MyDeviceAGC.DoSingleDeleteCard(SendBuf, ref RetCode);
            }

            SYRANOR2400DLL.CloseChannel(ProdId);
        }

        /// <summary>
        /// 写Mifare加密卡数据
        /// </summary>
        /// <param name="inData"></param>
        /// <returns>-1发送失败，0发送成功但设备未返回，1成功写卡</returns>
        public int DoSetMifareCardData(byte[] inData, int inReaderID)
        {
            uint ProdId = 0;
            SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref ProdId);
            _MyCommunicate = SYRANOR2400DLL.GetCommunicateTool_ByHandle(ProdId);
            _MyDeviceAGC = new CDeviceAGC(_MyCommunicate, _nodeid, null);

            // Builds a write for the reader in inReaderID with a 3000 ms device timeout, command
            // byte 0x36 and the first ten bytes of inData; inData must hold at least ten bytes.
            TDeviceRWTable _DeviceRWTable = new TDeviceRWTable();
            _DeviceRWTable.Device_ID = Convert.ToInt16(inReaderID);
            _DeviceRWTable.Device_Time_Out = 3000;
            _DeviceRWTable.WTable = 0x36;
            _DeviceRWTable.Data_Len = 10;
            Array.ConstrainedCopy(inData, 0, _DeviceRWTable.WTable_Data, 0, 10);

            int iCmdResult = 0;
            // DeviceWriteTable sends through the CDeviceAGC created just above, so it has to run
            // before the channel is closed.
            int Ret = DeviceWriteTable(_DeviceRWTable, ref iCmdResult);

            SYRANOR2400DLL.CloseChannel(ProdId);

            // 0 from DeviceWriteTable means the reader took the card data, which returns 1;
            // otherwise its error code is returned.
            if (Ret == 0)
                return 1;
            else
                return Ret;
        }
    }
}
