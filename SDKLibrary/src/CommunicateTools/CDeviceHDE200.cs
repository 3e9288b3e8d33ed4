/*
 * Adds overloads that send only the first inBufSize bytes of inBuffer to the polling-list,
 * add-card and memory tables, not the whole array. A negative size, or one larger than the buffer,
 * fails with NULL_IN_BUFFER, and the agent code stays null.
 */
namespace SDKLibrary.CommunicateTools
{
    /// <summary>
    /// Device class of the HDE-200 (CHDE200_DLL): CDeviceAGC's tables, with sizes given apart
    /// from the buffers.
    /// </summary>
    public class CDeviceHDE200 : CDeviceAGC
    {
        public CDeviceHDE200(ICommunicate inCommunicate, int inNodeid)
            : base(inCommunicate, inNodeid)
        {
        }

        public bool DoSetPollingID(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_POLLING_ID, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoMultiAddCard(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_ADD_CARD, inBuffer, inBufSize, ref ioErrorCode);
        }

        public bool DoSetTable(byte[] inBuffer, int inBufSize, ref int ioErrorCode)
        {
            return DoWriteTable(TABLE_MEMORY, inBuffer, inBufSize, ref ioErrorCode);
        }
    }
}
