/*
 * Defines two delegate shapes and IAGC1991, whose methods each build a request as byte[] from a
 * node id, a packet number, a payload or index, and an sAGC array. PollingJob has DoPolling's
 * shape minus the error code, and TalkingJob takes nothing and returns a reply array.
 */
namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// 回调函数供ReadWrite异步调用，自动传下正确索引值，获取正确结果并上传
    /// </summary>
    /// <param name="inLastCode">主控机处理完成的数据</param>
    /// <param name="outBuffer">指定输出的Buffer，为了异步输出</param>
    /// <param name="outBufSize">输出长度</param>
    /// <returns>状态结果</returns>
    public delegate bool PollingJob(int inLastCode,byte[] outBuffer,ref int outBufSize);
    /// <summary>
    /// 传送回调函数，用于异步数据调用
    /// </summary>
    /// <returns>通讯端口返回操作结果</returns>
    public delegate byte[] TalkingJob();
    public interface IAGC1991
    {
        byte[] ReadEncode(int node, int packNun, byte[] hexData, byte[] sAGC);
        byte[] ReadEncodeEx(int node, int packNun, int rTable, byte[] sAGC);
        byte[] WriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC);
        byte[] ReadWriteEncode(int node, int packNun, byte[] hexData, byte[] sAGC);
        byte[] PollingEncode(int node, int packNun, int dataIndex, byte[] hexData, byte[] sAGC);
        byte[] PollingEncodeEx(int node, int packNun, int lastIndex, byte[] sAGC);
    }
}
