/*
 * Calls a few CommLibrary helpers once each and prints the results: hex to bytes and back, a BCD
 * value, an IP check and a date step. It then saves today's date as the LastRun setting through
 * XmlINI, reads it back with an empty default, and looks up one caption.
 */
using System;
using CommLibrary;

namespace CommLibraryExample
{
    /// <summary>
    /// Converts, validates, dates and stores a setting with CommLibrary.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            byte[] card = CommMsg.HexStrToBytes("0A1BFF");
            Console.WriteLine("card bytes: " + CommMsg.Bytes2HexStr(card));
            Console.WriteLine("BCD 0x42 = " + CommMsg.BCD2DEC(0x42));
            Console.WriteLine("127.0.0.1 is an IP address: " + CommMsg.IsIpAddress("127.0.0.1"));
            Console.WriteLine("2024/01/30 + 3 days = " + new DateTimeFunction().getNextDate("2024/01/30", 3));

            XmlINI settings = new XmlINI();
            settings.SaveKey("LastRun", CommMsg.MyDate());
            Console.WriteLine("LastRun setting: " + settings.GetKey("LastRun", ""));
            Console.WriteLine("caption: " + CommMsg.GetText("STRINGS", "", "STRING", "STR_WCLPatrol_002"));
        }
    }
}
