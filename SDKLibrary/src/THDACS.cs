/*
 * Declares the native entry points of HDACS.dll as static extern methods, each with the stdcall
 * convention and the default ANSI marshalling for strings and chars. Most hac* calls put a node id
 * first and end with the handle and a timeout. The hs* calls put the handle first, and most of
 * them also write a ref iReturnCode ahead of the timeout. A handle is written by the open calls
 * through ref uint hComm and passed by value to the rest. The close calls take it as their only
 * argument. Every method hands back the native int result as is.
 */
#region using
using System.Runtime.InteropServices;
#endregion

#region Name Space
namespace SDKLibrary
{
    #region HDACS DLL 定义
    /// <summary>
    /// The class holds no state; the DLL is loaded on the first call to any member, so a missing
    /// HDACS.dll surfaces as a DllNotFoundException at that call rather than at startup.
    /// </summary>
    public static class THDACS
    {
        /// <summary>
        /// Without an EntryPoint the export looked up is the method name itself, so
        /// hacOpenChannelEX must match the symbol exactly. hComm is ref so the native side can
        /// write the new handle into the caller's variable.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacOpenChannelEX(string sCommiPort, int cardinal, int iCheckStatus, ref uint hComm, int iTimeout);
        /// <summary>
        /// EntryPoint maps this name to the export, so calling THDACS.OpenChannel runs
        /// hacOpenChannel. The same mapping applies to each attribute below that sets EntryPoint.
        /// Unlike hacOpenChannelEX it has no iCheckStatus or iTimeout argument.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacOpenChannel", CallingConvention = CallingConvention.StdCall)]
        public static extern int OpenChannel(string sCommiPort, int cardinal, ref uint hComm);
        /// <summary>
        /// stRecord is a blittable byte[], so the marshaller pins it and passes a bare pointer with
        /// no length, and the caller must size it beforehand; iRecord is ref so a count can be
        /// written back.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacPolling", CallingConvention = CallingConvention.StdCall)]
        public static extern int Polling(int iNodeId, int iPrevRecord, byte[] stRecord, ref int iRecord, uint hComm, int iTimeout, int iCardType);
        [DllImport("HDACS.dll", EntryPoint = "hacCloseChannel", CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseChannel(uint hComm);
        /// <summary>
        /// cDate and cTime are caller-allocated byte[] here, while SetDateTime takes them as
        /// strings, so reading yields raw bytes the caller decodes and writing sends ANSI text.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacGetDateTime", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDateTime(int iNodeID, byte[] cDate, byte[] cTime, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", EntryPoint = "hacSetDateTime", CallingConvention = CallingConvention.StdCall)]
        public static extern int SetDateTime(int iNodeID, string cDate, string cTime, uint hComm, int iTimeout);
        /// <summary>
        /// GetVersion passes cData without any length or count argument, so the buffer size is
        /// entirely the caller's responsibility.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacGetVersion", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetVersion(int iNodeID, byte[] cData, uint hComm, int iTimeout);
        /// <summary>
        /// cAction and cMask are C# chars; under the ANSI charset each is marshalled as a single
        /// byte, so only values that fit one ANSI byte are passed intact.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacRelayAction", CallingConvention = CallingConvention.StdCall)]
        public static extern int RelayAction(int iNodeID, char cAction, char cMask, uint hComm, int iTimeout);
        /// <summary>
        /// The card number and password are strings whose lengths are passed as separate ints, not
        /// derived from the strings, so the caller keeps each pair consistent; cStatus is a
        /// one-byte char as in RelayAction.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacAddCard", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddCard(int iNodeID, string cCardNo, int iCardLen, string ipassword, int passlen, int iTimeZone, char cStatus, uint hComm, int iTimeout);
        /// <summary>
        /// Same as AddCard with an added cName string and its separate iNameLen.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacAddCardEX(int iNodeID, string cCardNo, int iCardLen, string ipassword, int passlen, string cName, int iNameLen, int iTimeZone, char cStatus, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", EntryPoint = "hacDelCard", CallingConvention = CallingConvention.StdCall)]
        public static extern int DelCard(int iNodeID, string cCardNo, int iCardLen, uint hComm, int iTimeout);
        /// <summary>
        /// RAM access is addressed by iRAMAddr and iRAMLen; the read side also writes a count
        /// through ref iReceiveDataLen, and the write side has no such output.
        /// </summary>
        [DllImport("HDACS.dll", EntryPoint = "hacGetRAMData", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetRAMData(int iNodeID, byte[] cRAMData, ref int iReceiveDataLen, int iRAMAddr, int iRAMLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", EntryPoint = "hacSetRAMData", CallingConvention = CallingConvention.StdCall)]
        public static extern int SetRAMData(int iNodeID, byte[] cRAMData, int iRAMAddr, int iRAMLen, uint hComm, int iTimeout);
        /// <summary>
        /// Returns a single value through ref iSensor rather than a buffer.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetSensor(int iNodeID, ref int iSensor, uint hComm, int iTimeout);
        /// <summary>
        /// The Flash pair mirrors the RAM pair with iFlashAddr and iFlashLen in the same positions.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetFlashData(int iNodeID, byte[] cFlashData, ref int iReceiveDataLen, int iFlashAddr, int iFlashLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacSetFlashData(int iNodeID, byte[] cFlashData, int iFlashAddr, int iFlashLen, uint hComm, int iTimeout);
        /// <summary>
        /// The ParaData and SysParaData pairs carry no address argument, unlike RAM and Flash; a
        /// length goes in only on the set side, and the get side writes it through ref.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetParaData(int iNodeID, byte[] cFlashData, ref int iReceiveDataLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacSetParaData(int iNodeID, byte[] cFlashData, int iFlashLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetSysParaData(int iNodeID, byte[] cFlashData, ref int iReceiveDataLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacSetSysParaData(int iNodeID, byte[] cFlashData, int iFlashLen, uint hComm, int iTimeout);
        /// <summary>
        /// hacGetMifare writes five settings through ref ints, and hacSetMifare takes the same five
        /// by value in the same order plus cKeyValue, so values read by one line up with the other.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetMifare(int iNodeID, ref int iKeyType, ref int iBlock, ref int iStartDigit, ref int iDigitLength, ref int iCompact, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacSetMifare(int iNodeID, int iKeyType, int iBlock, int iStartDigit, int iDigitLength, int iCompact, byte[] cKeyValue, uint hComm, int iTimeout);
        /// <summary>
        /// cReceiveData is filled by the device's reply, like the other byte[] output buffers in
        /// this class.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacHWRWCommand(int iNodeID, int iIndex, byte[] cSendData, int iSendDataLen, byte[] cReceiveData, ref int iReceiveLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacInitial(int iNodeID, int iDeviceType, int iClearFlag, uint hComm, int iTimeout);
        /// <summary>
        /// Here hComm is the second argument and ref iReturnCode sits just before iTimeOut; the
        /// other FingerPrinter calls and hacDumpLegalCard share this order.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacFingerPrinterInsertMultiUser(int iNodeID, uint hComm, int CardLen, int MsgLen, int iRecord, byte[] tRecord, ref int iReturnCode, int iTimeOut);
        /// <summary>
        /// The two byte[] arrays are pinned and passed as bare pointers, so anything the native
        /// side writes lands in them and they must be allocated to the needed size first.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacFingerPrinterQueryUser(int iNodeID, uint hComm, int CardLen, string cCardNo, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, ref int iCardFormatLen, ref int iReturnCode, int iTimeOut);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hac34AddCardByArray(int iNodeID, byte[] inBuff, int isDel, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hac34DelAllCard(int iNodeID, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hac34DelCard(int iNodeID, string cCardNumber, int CardNumberLen, uint hComm, int iTimeout);
        /// <summary>
        /// The destination is given as the string cBinFilename rather than a managed buffer.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacDumpLegalCard(int iNodeID, uint hComm, string cBinFilename, ref int iReturnCode, int iTimeOut);
        /// <summary>
        /// cStatus is an int here but a char in AddCard and hacAddCardEX, so the marshalled width
        /// differs (four bytes against one) and the arguments are not interchangeable between the
        /// families.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacAddCardFingerPrint(int iNodeID, string cCardNo, int iCardLen, string cPassword, int iPassLen, int iTimeZone, int cStatus, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacAddCardFingerPrintEx(int iNodeID, string cCardNo, int iCardLen, string cPassword, int iPassLen, string cName, int iNameLen, int iTimeZone, int cStatus, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacGetAgentCode(int iNodeID, byte[] cAgentData, ref int iAgentDataLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacSetAgentCode(int iNodeID, byte[] cAgentData, int iAgentDataLen, uint hComm, int iTimeout);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hac34SetDateTime(int iNodeID, string cDate, string cTime, uint hComm, int iTimeout);
        /// <summary>
        /// iTimeOut is uint in these three master-fingerprint calls while other hac* calls use int,
        /// so a caller holding an int timeout has to cast here.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacFingerPrinterQueryMasterFP(int iNodeID, uint hComm, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, ref int iReturnCode, uint iTimeOut);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacFingerPrinterUpdateMasterFP(int iNodeID, uint hComm, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, ref int iReturnCode, uint iTimeOut);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacFingerPrinterDeleteFP(int iNodeID, uint hComm, ref int iReturnCode, uint iTimeOut);
        /// <summary>
        /// vailddate comes after iTimeout as the final argument, so argument order must be kept
        /// when editing either Vaild signature.
        /// </summary>
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacAddCardFingerPrintVaild(int iNodeID, string cCardNo, int iCardLen, string cPassword, int iPassLen, int iTimeZone, int cStatus, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, uint hComm, int iTimeout, byte[] vailddate);
        [DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int hacAddCardFingerPrintVaildEx(int iNodeID, string cCardNo, int iCardLen, string cPassword, int iPassLen, string cName, int iNameLen, int iTimeZone, int cStatus, byte[] cFingerPrinterData1, byte[] cFingerPrinterData2, uint hComm, int iTimeout, byte[] vailddate);
		/// <summary>
		/// This is the handle source for the hs* calls: hComm comes first and is ref, and the
		/// address travels as the ANSI string cNCUIP.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsNCUOpenSocket(ref uint hComm, string cNCUIP, int iMode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsNCUCloseSocket(uint hComm);
		/// <summary>
		/// Login and logout take the same iMode; the password is an ANSI string with no separate
		/// length.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsLoginNCU(uint hComm, int iMode, string cPassword, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsLogoutNCU(uint hComm, int iMode, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// One call writes a set of fields through separate ref ints and three caller-allocated
		/// byte[] buffers (cDate, cTime, cCardNo), none with a length argument.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsReceiveLog(uint hComm, int iType, ref int iDeviceID, byte[] cDate, byte[] cTime, ref int iStatus, byte[] cCardNo, ref int iCardCode, ref int iEvent, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// Takes only the handle and a one-byte cPacketNo, with no timeout or iReturnCode.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsReceiveACK(uint hComm, byte cPacketNo);
		/// <summary>
		/// As with the hac* date calls, the write side sends strings and the read side fills byte[]
		/// buffers.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsWriteNCUDateTime(uint hComm, string cDate, string cTime, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsReadNCUDateTime(uint hComm, byte[] cDate, byte[] cTime, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsGetNCUInfo(uint hComm, byte[] cInfoData, ref int iInfoLen, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// The set side passes iPollLen by value and the get side by ref, so a count can come back
		/// on read.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsSetDeivePollingID(uint hComm, byte[] cPollData, int iPollLen, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsGetDeivePollingID(uint hComm, byte[] cPollData, ref int iPollLen, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// cInitFlag is a C# byte and is passed as a single unsigned byte.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsInitialNCU(uint hComm, byte cInitFlag, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsDeleteUserRecord(uint hComm, int iCompressed, int iCardLen, byte[] cCardNo, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// Takes an iFunction code with a send buffer plus length and a receive buffer plus ref
		/// length, the same shape as hacHWRWCommand but with hComm first and a ref iReturnCode
		/// added.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsNCUSet(uint hComm, int iFunction, byte[] cSendData, int iSendLen, byte[] cReceiveData, ref int iReceiveLen, ref int iReturnCode, uint iTimeout);
		/// <summary>
		/// Write and read address a device by iDeviceID and carry their own int iWriteTimeOut or
		/// iReadTimeOut beside the final uint iTimeout.
		/// </summary>
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsWriteDevice(uint hComm, int iDeviceID, int iWriteTimeOut, int iIndex, byte[] cSendData, int iSendLen, ref int iReturnCode, uint iTimeout);
		[DllImport("HDACS.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int hsReadDevice(uint hComm, int iDeviceID, int iReadTimeOut, int iIndex, byte[] cReadData, ref int iReadLen, ref int iReturnCode, uint iTimeout);
    }
    #endregion
}
#endregion
