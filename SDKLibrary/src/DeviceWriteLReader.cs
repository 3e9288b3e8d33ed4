/*
 * Pushes one controller's settings from a DataRow to the device over a freshly opened channel.
 * WriteTable opens the channel from Address and AddressEx and wraps the handle in an ICommunicate
 * and a CDeviceAGC, both held by a LinkDevice2400. It then sends a fixed sequence of tables built
 * from the row's columns through one reused TDeviceRWTable, and closes the channel in a finally
 * block. Address, AddressEx, Nodeid and pDr are all consumed by WriteTable, so they must be set
 * before it runs.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Runtime.Remoting.Messaging;
using SDKLibrary;
using SDKLibrary.CommunicateTools;
using SDKLibrary.Service;

//管制器寫入
public class DeviceWriteLReader: IDeviceWrite
{
    private string _pAddress;
    private string _pServerPath;
    private string _address;
    private string _addressExt;
    private int _nodeid;

    private System.Data.DataRow _pdr;
    public System.Data.DataRow pDr
    {
        get { return _pdr; }
        set { _pdr = value; }
    }
    /// <summary>
    /// Fields start null or zero, so the setters below and pDr have to be filled before WriteTable
    /// is called.
    /// </summary>
    public DeviceWriteLReader()
    { 
    }
    public int WriteTable()
    {
        LinkDevice2400 linkdevice = new LinkDevice2400();
        linkdevice.Address =_address;
        linkdevice.AddressExt =_addressExt;
        linkdevice.Nodeid =_nodeid;

        //device connect
        UInt32 handle = 0;
        // A failed open returns its error code before anything is written.
        int retOpen = SYRANOR2400DLL.OpenChannel(_address, Convert.ToInt32(_addressExt), ref handle);//create Handle
        if (retOpen != 0) return retOpen;
        // The communicator is looked up from the handle that OpenChannel filled in. It is then
        // attached, with the device object, to linkdevice, which carries out every write below.
        ICommunicate Comm = SYRANOR2400DLL.GetCommunicateTool_ByHandle(handle);//get handle Com
        //GET DEVICE OBJECT
        IDeviceAGC AGC = new CDeviceAGC(Comm, _nodeid);

        linkdevice.MyCommunicate = Comm;
        linkdevice.MyDeviceAGC = AGC;

        // 0 when every write is accepted, else the code of the last refused write.
        int ret2 = 0;

        int timing = 0;

        /////////////////////////////////////////////////////
        // The channel is closed even when a row value fails to convert.
        try
        {
            // With no row set, nothing is written, and WriteTable returns 0 after closing the
            // channel.
            if (_pdr != null)
            {
                ////////////
                TDeviceRWTable rw_tab = new TDeviceRWTable();
            
                //==============================
                //管制器-開門時間寫入
                //==============================
                rw_tab.Device_ID = Convert.ToInt16(_pdr["DeployDevice_No"].ToString());
                // Device_ID and Device_Time_Out are set only here; every later table reuses this
                // rw_tab and keeps them.
                rw_tab.Device_Time_Out = 3000;
                rw_tab.WTable = 0x07;
                rw_tab.Data_Len = 3;
                rw_tab.WTable_Data[0] = 0x00;
                // The column value is scaled by 100 and sent low byte first; for example, 5 gives
                // 500 = 0x01F4, so the bytes are 0xF4 then 0x01. Because Convert.ToByte caps the
                // input at 255, the product is at most 25500, which fits in two bytes.
                timing = Convert.ToByte(_pdr["Relay_Pulse"].ToString());
                timing *= 100;
                rw_tab.WTable_Data[1] = (Byte)(timing & 0xFF);
                rw_tab.WTable_Data[2] = (Byte)(timing >> 8);
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-窗型態開門時間寫入
                //==============================
                rw_tab.WTable = 0x07;
                rw_tab.Data_Len = 3;
                rw_tab.WTable_Data[0] = 0x02;
                // Same encoding as the first pulse and the same table 0x07, but with selector byte
                // 0x02 instead of 0x00.
                timing = Convert.ToByte(_pdr["Relay_PulseA"].ToString());
                timing *= 100;
                rw_tab.WTable_Data[1] = (Byte)(timing & 0xFF);
                rw_tab.WTable_Data[2] = (Byte)(timing >> 8);
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-門檔開啟時間寫入
                //==============================
                rw_tab.WTable = 0x13;
                // Table 0x13 takes the two-byte value with no selector byte, so the value starts
                // at index 0.
                rw_tab.Data_Len = 2;
                timing = Convert.ToByte(_pdr["DoorS_Time"].ToString());
                timing *= 100;
                rw_tab.WTable_Data[0] = (Byte)(timing & 0xFF);
                rw_tab.WTable_Data[1] = (Byte)(timing >> 8);
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-被挾字串寫入
                //==============================
                rw_tab.WTable = 0x19;
                // Length-prefixed ASCII: for "1234", byte 0 is 4, bytes 1 to 4 hold the
                // characters, and Data_Len becomes 5. Convert.ToByte throws for a string longer
                // than 255 characters.
                rw_tab.WTable_Data[0] = Convert.ToByte(_pdr["Duress"].ToString().Length);
                System.Text.Encoding.ASCII.GetBytes(_pdr["Duress"].ToString(), 0, _pdr["Duress"].ToString().Length, rw_tab.WTable_Data, 1);
                rw_tab.Data_Len = (Byte)(rw_tab.WTable_Data[0] + 1);
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-解除代號寫入
                //==============================
                rw_tab.WTable = 0x1A;
                // Same length-prefixed layout as table 0x19.
                rw_tab.WTable_Data[0] = Convert.ToByte(_pdr["ReleaseCode"].ToString().Length);
                System.Text.Encoding.ASCII.GetBytes(_pdr["ReleaseCode"].ToString(), 0, _pdr["ReleaseCode"].ToString().Length, rw_tab.WTable_Data, 1);
                rw_tab.Data_Len = (Byte)(rw_tab.WTable_Data[0] + 1);
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-EMERGENCY
                //Bit0. Dr  : 0以Reader or PC/SOFT設定, 1以MCU設定
                //Bit1. Em  : 0以Reader or PC/SOFT設定, 1以MCU設定
                //==============================
                rw_tab.WTable = 0x25;
                timing = 0;
                string sEm="";
                // Inverts the column: "0" sends 1 in bit 1, and any other text sends 0.
                if (_pdr["Emergency_mode"].ToString() == "0")
                    sEm = "1";
                else
                    sEm = "0";
                rw_tab.WTable_Data[0] = 0;
                timing = DataConvert.intToBitint(Convert.ToInt16(_pdr["Dr_Mode"].ToString()), 0, 0x01) //Bit0
                       + DataConvert.intToBitint(Convert.ToInt16(sEm), 1, 0x02);//Bit1
                rw_tab.WTable_Data[0] = (Byte)timing;
                rw_tab.Data_Len = 1;
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-通訊失去時間表設定
                //==============================
                rw_tab.WTable = 0x29;
                // Convert.ToByte throws for values outside 0 to 255, which skips the remaining
                // tables; the channel is still closed by the finally block.
                rw_tab.WTable_Data[0] = Convert.ToByte(_pdr["CommLost"].ToString());
                rw_tab.Data_Len = 1;
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-Reader & Case Sensor判斷
                //Bit 4. Reader      0:  無讀卡機              1:  有讀卡機
                //Bit 7. Case Sensor 0:  無偵測到案件訊號      1:  有偵測到案件訊號
                //==============================
                rw_tab.WTable = 0x32;
                timing = 0;
                timing =DataConvert.intToBitint(Convert.ToInt16(_pdr["Reader"].ToString()), 0x04,0x10) //BIT4
                        + DataConvert.intToBitint(Convert.ToInt16(_pdr["CaseSensor"].ToString()), 0x07,0x80);//BIT7
                rw_tab.WTable_Data[0] = (Byte)timing;
                // The second byte is always 0xFF, whatever the row holds.
                rw_tab.WTable_Data[1] = 0xff;
                rw_tab.Data_Len = 2;
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);

                //==============================
                //管制器-Card格式
                //==============================
                rw_tab.WTable = 0x33;

                timing = Convert.ToInt16(_pdr["CardDuplex"].ToString()); ;
            
                // The cast keeps only the low 8 bits, so for example 300 is sent as 44.
                rw_tab.WTable_Data[0] = (Byte)timing;
                rw_tab.Data_Len = 1;
                linkdevice.DeviceWriteTable(rw_tab, ref ret2);
            }
        }
        finally
        {
            //disable com and pc link
            SYRANOR2400DLL.CloseChannel(handle);
        }
        return ret2;
    }
    public string pAddress
    {
        get { return _pAddress; }
        set { _pAddress = value; }
    }

    public string pServerPath
    {
        get { return _pServerPath; }
        set { _pServerPath = value; }
    }
    public string Address
    {
        set { _address = value; }
    }
    /// <summary>
    /// WriteTable parses this with Convert.ToInt32, so it must hold a numeric string.
    /// </summary>
    public string AddressEx
    {
        set { _addressExt = value; }
    }
    public int Nodeid
    {
        set { _nodeid = value; }
    }

    
}
