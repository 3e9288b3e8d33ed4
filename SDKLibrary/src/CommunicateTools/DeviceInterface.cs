/*
 * Declares two contracts for talking to a device. ICommunicate moves raw byte frames over a link.
 * IDeviceAGC exposes device operations and receives its ICommunicate through a set-only property.
 * Most IDeviceAGC operations return a bool and pass a ref int ioErrorCode. Those that produce data
 * take a caller-supplied outBuffer together with a ref outBufSize. Talking and polling each come
 * as a blocking call and as a Begin/End pair in the IAsyncResult pattern.
 */
using System;

namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// 用于与设备通讯的相关要素
    /// </summary>
    public interface ICommunicate
    {

        /// <summary>
        /// 取得队列名称，本次选择数据通讯
        /// </summary>
        string Position { get; }
        /// <summary>
        /// 超时设定
        /// </summary>
        int Timeout { get; set; }
        bool IsConnected { get; }
        /// <summary>
        /// This string overload sits beside object.Equals(object), so a call with a string argument
        /// binds here at compile time and each implementation decides what a string matches.
        /// </summary>
        bool Equals(string inTarget);
        bool Connect();
        void Close();
        /// <summary>
        /// Taking offset and size lets callers send a slice of a larger array without copying it
        /// first; the reply comes back as the return value rather than in buffer.
        /// </summary>
        byte[] Talk(byte[] buffer, int offset, int size);
        /// <summary>
        /// In the IAsyncResult pattern, the IAsyncResult returned here is the one EndTalk needs to
        /// yield the reply, and callBack and state are handed through to the async operation.
        /// </summary>
        IAsyncResult BeginTalk(byte[] buffer, int offset, int size, AsyncCallback callBack, object state);
        byte[] EndTalk(IAsyncResult asyncResult);
    }

    /// <summary>
    /// 用于设备相关参数的定义
    /// </summary>
    public interface IDeviceAGC
    {
        int Nodeid { set; get; }
        /// <summary>
        /// SAGC and CommunicateTool have only setters, so a value handed in cannot be read back
        /// through this interface; a caller that needs it later keeps its own reference.
        /// </summary>
        byte[] SAGC {  set; }
        int LaseErrorCode { get; }
        ICommunicate CommunicateTool { set; }
        /// <summary>
        /// 轮询接口
        /// </summary>
        bool DoPolling(int inLastIndex, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        /// <summary>
        /// Unlike DoPolling, the output array is given only to BeginPolling, and EndPolling sets
        /// just outBufSize, so the caller has to keep that same array and read the data from it
        /// after EndPolling.
        /// </summary>
        IAsyncResult BeginPolling(int inLastIndex, byte[] outBuffer, AsyncCallback callback, object state);
        bool EndPolling(ref int outBufSize, IAsyncResult asyncResult);
        /// <summary>
        /// 读写接口
        /// </summary>
        bool DoReadWrite(int inFunction, byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        /// <summary>
        /// 系统参数接口
        /// </summary>
        bool DoGetSystemParameter(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        bool DoSetSystemParameter(byte[] inBuffer, ref int ioErrorCode);
        bool DoInit(int inMode, ref int ioErrorCode);
        bool DoGetVersion(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        /// <summary>
        /// 卡片相关接口
        /// </summary>
        bool DoMultiAddCard(byte[] inBuffer, ref int ioErrorCode);
        bool DoSingleDeleteCard(byte[] inBuffer, ref int ioErrorCode);
        /// <summary>
        /// Card query takes both an input buffer and an output buffer, while the add and delete
        /// calls only send and report through ioErrorCode.
        /// </summary>
        bool DoSingleQueryCard(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        bool DoAllDeleteCard(ref int ioErrorCode);

        /// <summary>
        /// 表格数据相关接口
        /// </summary>
        bool DoSetTable(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetTable(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        bool DoSetDataByAddress(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetDataByAddress(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        bool DoSetParameter(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetParameter(byte[] inBuffer, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);

        /// <summary>
        /// Polling ID 数据相关接口
        /// </summary>
        bool DoSetPollingID(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetPollingID(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);

        /// <summary>
        /// PollingID超时数据相关接口
        /// </summary>
        bool DoSetPollingIDTimeOut(int inTimeOut, ref int ioErrorCode);
        bool DoGetPollingIDTimeOut(ref int outTimeOut, ref int ioErrorCode);

        /// <summary>
        /// 在线设备数据相关接口
        /// </summary>
        bool DoGetLiveDeviece(int inStart, int inEnd, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
        bool DoGetDevieceType(byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);

        /// <summary>
        /// 时间及反潜回接口
        /// </summary>
        bool DoSetDateTime(DateTime inDateTime, ref int ioErrorCode);
        /// <summary>
        /// Date and time exist both as DateTime and as raw byte[] overloads; with the byte[] forms
        /// the caller owns the byte layout.
        /// </summary>
        bool DoSetDateTime(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetDateTime(ref DateTime outDateTime, ref int ioErrorCode);
        bool DoGetDateTime(byte[] outBuffer,ref int outBufSize, ref int ioErrorCode);
        bool DoSetAntiActivate(int inMode, ref int ioErrorCode);
        bool DoGetAntiStatus(ref int outMode, ref int ioErrorCode);
        bool DoSetSlaveDevice(byte[] inBuffer, ref int ioErrorCode);
        bool DoGetSlaveDevice(byte[] inBuffer, byte[] outBuffer, ref int outBufSize,ref int ioErrorCode);
        bool DoGetAntiStatusByCard(int inMode, byte[] outBuffer, ref int outBufSize, ref int ioErrorCode);
    }
}
