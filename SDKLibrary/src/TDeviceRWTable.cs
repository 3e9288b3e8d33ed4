/// <summary>
/// Carries the settings for one table write and one table read on a device: node ID, timeout, table
/// numbers, byte lengths and data buffers. Each property gets or sets its field with no checks, and
/// the constructor supplies the starting values.
/// </summary>
public class TDeviceRWTable
{
    private int _Device_ID;
    private int _Device_Time_Out;
    private byte _WTable;
    /// <summary>
    /// Being a byte, this length tops out at 255, which fits the 256-byte buffer the constructor
    /// allocates; nothing ties it to the size of a buffer set later.
    /// </summary>
    private byte _Data_Len;
    private byte[] _WTable_Data;
    private byte _RTable;
    private byte _Rec_Len;
    private byte[] _RTable_Data;

    public int Device_ID
    {
        set { this._Device_ID = value; }
        get { return this._Device_ID; }
    }

    public int Device_Time_Out
    {
        set { this._Device_Time_Out = value; }
        get { return this._Device_Time_Out; }
    }

    public byte WTable
    {
        set { this._WTable = value; }
        get { return this._WTable; }
    }

    public byte Data_Len
    {
        set { this._Data_Len = value; }
        get { return this._Data_Len; }
    }

    public byte[] WTable_Data
    {
        set { this._WTable_Data = value; }
        get { return this._WTable_Data; }
    }

    public byte RTable
    {
        set { this._RTable = value; }
        get { return this._RTable; }
    }

    public byte Rec_Len
    {
        set { this._Rec_Len = value; }
        get { return this._Rec_Len; }
    }

    public byte[] RTable_Data
    {
        set { this._RTable_Data = value; }
        get { return this._RTable_Data; }
    }


	public TDeviceRWTable()
	{
		// Both buffers start at 256 bytes, one more than a byte length can reach.
		this._RTable_Data = new byte[256];
		this._WTable_Data = new byte[256];
		this._Device_ID = 1;
        this._Device_Time_Out = 1000;
        this._Rec_Len= 0;
		this._Data_Len= 0;
		this._WTable = 0;
		this._RTable = 0;
    }

}
