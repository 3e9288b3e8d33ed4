using System;

namespace SDKLibrary
{
    /// <summary>
    /// Device Communication Information
    /// 記憶體儲存用
    /// </summary>
    public class clDeviceCommunicationInfo
    {
        /// <summary>
        /// MACAddress
        /// </summary>
        private string _Address;

        /// <summary>
        /// MACAddress2
        /// </summary>
        private string _AddressExt;

        /// <summary>
        /// NodeID
        /// </summary>
        private int _Nodeid;

        /// <summary>
        /// IP : port
        /// </summary>
        private string _Ip_port;

        /// <summary>
        /// Baudrate
        /// </summary>
        private string _Baudrate;

        /// <summary>
        /// Controller Device ID Number
        /// </summary>
        private string _Controllerid;

        /// <summary>
        /// Controller Device Name
        /// </summary>
        private string _Controllername;

        /// <summary>
        /// Auth Length
        /// </summary>
        private int _AuthLen;

        /// <summary>
        /// Controller Device Model
        /// </summary>
        private string _ControllerModel;

        /// <summary>
        /// Comminucation Timeout
        /// </summary>
        private int _ControllerTimeout;

        /// <summary>
        /// Communication Handle
        /// </summary>
        private UInt32 _CommHandle;

        /// <summary>
        /// saGC
        /// </summary>
        private byte[] _bAgentCode;

        /// <summary>
        /// 上線時是否下載Event (Ture:不下載 , False:需下載)
        /// </summary>
        private bool _bIsDownAll;
        #region -- GET / SET --
        /// <summary>
        /// MACAddress
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// MACAddress2
        /// </summary>
        public string AddressExt
        {
            get { return _AddressExt; }
            set { _AddressExt = value; }
        }

        /// <summary>
        /// NodeID
        /// </summary>
        public int Nodeid
        {
            get { return _Nodeid; }
            set { _Nodeid = value; }
        }

        /// <summary>
        /// IP : port
        /// </summary>
        public string Ip_port
        {
            get { return _Ip_port; }
            set { _Ip_port = value; }
        }

        /// <summary>
        /// Baudrate
        /// </summary>
        public string Baudrate
        {
            get { return _Baudrate; }
            set { _Baudrate = value; }
        }

        /// <summary>
        /// Controller Device ID Number
        /// </summary>
        public string Controllerid
        {
            get { return _Controllerid; }
            set { _Controllerid = value; }
        }

        /// <summary>
        /// Controller Device Name
        /// </summary>
        public string Controllername
        {
            get { return _Controllername; }
            set { _Controllername = value; }
        }

        /// <summary>
        /// Auth Length
        /// </summary>
        public int AuthLen
        {
            get { return _AuthLen; }
            set { _AuthLen = value; }
        }

        /// <summary>
        /// Controller Device Model
        /// </summary>
        public string ControllerModel
        {
            get { return _ControllerModel; }
            set { _ControllerModel = value; }
        }

        /// <summary>
        /// Comminucation Timeout
        /// </summary>
        public int ControllerTimeout
        {
            get { return _ControllerTimeout; }
            set { _ControllerTimeout = value; }
        }


        /// <summary>
        /// Communication Handle
        /// </summary>
        public uint CommHandle
        {
            get { return _CommHandle; }
            set { _CommHandle = value; }
        }

        /// <summary>
        /// saGC
        /// </summary>
        public byte[] BAgentCode
        {
            get { return _bAgentCode; }
            set { _bAgentCode = value; }
        }

        public bool BIsDownAll
        {
            get
            {
                return _bIsDownAll;
            }
            set
            {
                _bIsDownAll = value;
            }
        }
        #endregion
    }
}
