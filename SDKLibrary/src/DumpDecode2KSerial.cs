/*
 * Reads a whole file, cuts it into records of the fixed length given to the constructor, and
 * returns each record's ASCII text up to its first colon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SDKLibrary
{
    public class DumpDecode2KSerial
    {
        /// <summary>
        /// Record length in bytes. DoDecode divides by it, so it must be positive; the
        /// parameterless constructor leaves it at 0.
        /// </summary>
        private int _stdCardAuthLen = 0;

        public DumpDecode2KSerial()
        {
        }

        public DumpDecode2KSerial(int instdCardAuthLen)
        {
            _stdCardAuthLen = instdCardAuthLen;
        }

        ~DumpDecode2KSerial()
        {
        }

        #region DumpDecode2KSerial static

        /// <summary>
        /// 將檔案直接轉為bytes形式，適用於 binary 型態之檔。
        /// </summary>
        /// <param name="inFilename"></param>
        /// <returns></returns>
        private byte[] fileBinary(string inFilename)
        {
            FileStream fstream = new FileStream(inFilename, FileMode.Open, FileAccess.Read);
            byte[] fileb = new byte[fstream.Length];
            BinaryReader fd = new BinaryReader(fstream);
            fd.BaseStream.Seek(0, SeekOrigin.Begin);
            fd.Read(fileb, 0, fileb.Length);
            fd.Close();
            fstream.Close();

            return fileb;
        }

        #endregion

        public List<string> DoDecode(string inFileName)
        {
            List<string> _outList = new List<string>();

            byte[] bs = fileBinary(inFileName);
            // Trailing bytes short of a full record are ignored; for example, 100 bytes with a
            // length of 32 give 3 records.
            int recordCount = bs.Length / _stdCardAuthLen;
            byte[] trecord = new byte[_stdCardAuthLen];
            string trecord_str = null;
            for (int i = 0; i < recordCount; i++)
            {
                Array.ConstrainedCopy(bs, i * _stdCardAuthLen, trecord, 0, _stdCardAuthLen);
                trecord_str = ASCIIEncoding.ASCII.GetString(trecord);

                try
                {
                    // A record without ':' makes IndexOf return -1 and Substring throw; the
                    // exception is swallowed and that record is skipped.
                    trecord_str = trecord_str.Substring(0, trecord_str.IndexOf(":"));
                    _outList.Add(trecord_str);
                }
                catch (Exception)
                { }
            }
            return _outList;
        }
    }
}
