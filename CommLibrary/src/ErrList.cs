/*
 * Appends diagnostics to files in the application base directory: raw byte buffers to
 * PollingData.txt and timestamped error text to Errorlog.text.
 */
using System;
using System.IO;


namespace CommLibrary
{
    public static class ErrList
    {
        /// <summary>
        /// 錯誤數據
        /// </summary>
        public static void AddErr(byte[] databuffer) 
        {
            string filepath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            filepath += @"PollingData.txt";
            // Buffers are appended back to back with no separator or timestamp.
            FileStream fs = System.IO.File.Open(filepath, FileMode.Append, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(fs);
            w.Write(databuffer);
            w.Close();
            fs.Close();
        }
        /// <summary>
        /// 寫程式錯誤Log
        /// </summary>
        public static void AddErr(string err)
        {
            string filepath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            filepath += @"Errorlog.text";
           
            System.DateTime time = System.DateTime.Now;
            
            if (!System.IO.File.Exists(filepath))
            {
                System.IO.File.CreateText(filepath).Close();
            }
            // Each entry is the message, two spaces and the culture-formatted time, followed by
            // CRLF.
            System.IO.File.AppendAllText(filepath,  err + "  " + time.ToString());
            System.IO.File.AppendAllText(filepath, "\r\n");
        }

    }
}
