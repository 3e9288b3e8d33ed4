/*
 * Static helpers for a WinForms client: localized text lookup, message boxes, input checks,
 * conversions between numbers, bytes and text, and small window, process and logging utilities.
 * Every message box takes its caption from GetText. GetText picks the active language from
 * Language\LanguageSet.xml, falls back to the UI culture, and parses the resource file again on
 * each call. The byte helpers convert between arrays, hex text, BCD and single-byte strings for
 * fixed-length buffers. The only state is public static fields, and only _languageFile is read
 * here.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.Globalization;

namespace CommLibrary
{
    public class CommMsg
    {
        /// <summary>
        /// Win32 menu flags passed to RemoveMenu; MF_BYPOSITION makes the position argument a
        /// zero-based index instead of a command ID.
        /// </summary>
        const int MF_BYPOSITION = 0x400;
        const int MF_DISABLED = 0x2;

        /// <summary>
        /// Resource file name that GetText looks for under Language\&lt;language code&gt;\; because
        /// it is public and static, changing it affects every later lookup.
        /// </summary>
        public static string _languageFile = "HDLanguage.hdres";
        /// <summary>
        /// Public static values shared across the whole app domain; this class stores them but does
        /// not read them itself.
        /// </summary>
        public static string strAdmin;
        public static Int32 iEdit;
        public static Int32 iOpen;
        public static string strUser;
        public static string strUserId;
        public static string strEmpID;
    
        [DllImport("user32.dll")]
        private static extern int GetSystemMenu(int hwnd, int revert);
        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(int menu);
        [DllImport("user32.dll")]
        private static extern int RemoveMenu(int menu, int position, int flags);

        #region show messagebox message
        //MessageBox提示
        public static void Myinformation(string MyMessage)
        {
            // The caption is the localized entry STR_WCLPatrol_002; when the language file or
            // entry is missing, GetText returns an empty string and the box has no title.
            MessageBox.Show(MyMessage, CommMsg.GetText("STRINGS", "", "STRING", "STR_WCLPatrol_002"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        //MessageBox警告
        public static void MyWarning(string MyMessage)
        {
            MessageBox.Show(MyMessage, CommMsg.GetText("STRINGS", "", "STRING", "STR_WCLPatrol_002"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        //MessageBox錯誤
        public static void MyError(string MyMessage)
        {
            MessageBox.Show(MyMessage, CommMsg.GetText("STRINGS", "", "STRING", "STR_WCLPatrol_002"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        //MessageBox詢問
        public static bool MyQuestion(string MyMessage)
        {
            // Closing the box with Esc or the title-bar button also yields Cancel, so only an
            // explicit OK returns true.
            if (MessageBox.Show(MyMessage, CommMsg.GetText("STRINGS", "", "STRING", "STR_WCLPatrol_002"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                return false;
            else
                return true;
        }
        #endregion
        #region date & time
        /// <summary>
        /// 獲取當前操作系統日期
        /// </summary>
        public static string MyDate()
        {
            // Eight digits, year then month then day, with no separators; AppendLog uses the same
            // pattern to name its daily file.
            return System.DateTime.Now.ToString("yyyyMMdd");
        }
        /// <summary>
        /// 獲取當前操作系統時間
        /// </summary>
        public static string MyTime()
        {
            // 24-hour clock with seconds, so afternoon hours read 13 to 23.
            return System.DateTime.Now.ToString("HH:mm:ss");
        }
        #endregion
        #region cope with language
        /// <summary>
        /// Reads the ActiveLanguage key from the given XML settings file through XmlINI; GetText
        /// treats a null result as no configured language.
        /// </summary>
        public static string Language(string xmlPath)
        {
            XmlINI inOut = new XmlINI();
            return inOut.GetKey(xmlPath, "ActiveLanguage", null);
        }

        public static string Language()
        {
            return GetCurrentLanguage();
        }

        private static string GetCurrentLanguage()
        {
            string sLanguage = string.Empty;

         
            sLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;

            // Maps the UI culture to one of three folder codes. zh-CN and the legacy simplified
            // name give ZH-CHS. Taiwan, Singapore, Macao, Hong Kong and the legacy traditional
            // name give ZH-CHT. Anything else, for example ja-JP, gives EN.
            switch (sLanguage.ToUpper())
            {  
                case "ZH-CHS":
                case "ZH-CN":
                    sLanguage = "ZH-CHS";
                    break;
                case "ZH-CHT":
                case "ZH-TW":
                case "ZH-SG":
                case "ZH-MO":
                case "ZH-HK":
                    sLanguage = "ZH-CHT";
                    break;
                default:
                    sLanguage = "EN";
                    break;
            }


            return sLanguage;
        }

        public static string GetText(string _appName, string className, string resType, string resID)
        {
            // The settings file sits under the application base; when it yields null, the UI
            // culture decides the language.
            string path = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Language";
            string CurrentSetupLanguage = Language(path + @"\LanguageSet.xml");
            if (CurrentSetupLanguage == null)
                CurrentSetupLanguage = Language();


            string languageFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\Language\"
                                      + CurrentSetupLanguage + @"\" + _languageFile;

            // Every failure returns an empty string: a missing file, root, APP block or entry, and
            // any load or XPath exception. Callers therefore cannot tell missing text from an
            // empty Value.
            if (!File.Exists(languageFilePath))
            {
                return string.Empty;
            }

            try
            {

                XmlDocument doc = new XmlDocument();
                XmlElement root;

                // A null XmlResolver stops the loader from fetching external DTDs or entities the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(languageFilePath);
                root = (XmlElement)doc.SelectSingleNode("HUN-LANGUAGE");
                if (root == null)
                {
                    return string.Empty;
                }

                XmlElement app = (XmlElement)doc.SelectSingleNode(string.Format("HUN-LANGUAGE/APP[@Name='{0}']", _appName));
                if (app == null)
                {
                    return string.Empty;
                }

                XmlElement node;
                if (resType.ToUpper() == "STRING")
                {
                    node = (XmlElement)doc.SelectSingleNode(string.Format("HUN-LANGUAGE/APP[@Name='{0}']/StringResource/String[@ID='{1}']", _appName, resID));
                }
                else
                {
                    node = (XmlElement)doc.SelectSingleNode(string.Format("HUN-LANGUAGE/APP[@Name='{0}']/Class[@Name='{1}']/{2}/Control[@ID='{3}']", _appName, className, resType, resID));
                }
                if (node == null)
                {
                    return string.Empty;
                }

                // GetAttribute returns an empty string when the element has no Value attribute.
                return node.GetAttribute("Value");
            }
            catch (System.Exception ex)
            {
                return string.Empty;
            }
        }
        #endregion
        #region get application's path
        public static string appPath()
        {
            return System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        }
        #endregion
        #region validate input
        public static bool IsValidTime(string thetime)
        {
            // The hour is 0 to 23 with one or two digits, followed by one or two :mm groups of 00
            // to 59. So 9:05 and 23:59:59 match, while 24:00 and 9:5 do not.
            Regex vTime = new Regex(@"^(20|21|22|23|[01]\d|\d)(([:][0-5]\d){1,2})$");// 匹配時間的正則表達式

            return vTime.IsMatch(thetime);
        }
       
        /// <summary>
        /// 驗證輸入的時間格式
        /// </summary>
        /// <param name="strInput">待驗證的時間字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheckTime(string strInput)
        {
            try
            {
                // DateTime.Parse uses the current culture and accepts a date, a time or both. A
                // null input throws, is caught here and returns false.
                DateTime dt = DateTime.Parse(strInput);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 驗證輸入的字串是否為數字型字串
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheckNum(string strInput)
        {
            // Needs at least one digit and nothing else, so an empty string fails.
            string reg = @"^\d+$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        /// <summary>
        /// 驗證輸入的16進制字串，由0-9,a-f,A-F組成
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheckHex(string strInput)
        {
            // Two character classes in a row mean at least two hex digits: A fails, while 0A and
            // ABC pass; odd lengths are allowed.
            string reg = @"^[A-Fa-f0-9][A-Fa-f0-9]+$";//正則表達

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        /// <summary>
        /// 驗證輸入的Email地址是否正確
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool icCheckEmail(string strInput)
        {
            string reg = @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        /// <summary>
        /// 驗證輸入的IP地址是否正確
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheckIP(string strInput)
        {
            // Each of the four octets is 0 to 255; the [0-1]\d{2} branch also admits three-digit
            // forms with a leading zero, such as 010.
            string reg = @"^(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)(\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)){3}$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        public static bool IsIpAddress(string address)
        {
            int        nCount = 0;
            int        nCountp = 0;


            for (int j = 0; j < address.Length; j++)
            {
                char c = address[j];

                if (c == '.')
                {
                    if (j + 1 >= address.Length || address[j + 1] == '.') return false;
                    if (nCount > 255) return false;
                    if (nCountp == 0 && nCount == 0) return false;
                    nCountp++;
                    nCount = 0;
                }
                else if (c < '0' || c > '9')
                    return false;

                // Digits accumulate as a decimal number; the character code minus '0' gives each
                // digit's value.
                if (c != '.') nCount = nCount * 10 + c - '0';
            }

            // Exactly three dots are required; the last octet has no dot after it, so its range is
            // checked here, which rejects 1.2.3.256.
            if (nCountp != 3) return false;
            if (nCount > 255) return false;

            return true;

        }


        /// <summary>
        /// 驗證輸入的1位數字的正則表達式 "^\d{1,1}$" 
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheck1Num(string strInput)
        {
            string reg = @"^\d{1,1}$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        /// <summary>
        /// 驗證輸入的1到2位數字的正則表達式 "^\d{1,2}$" 
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheck2Num(string strInput)
        {
            string reg = @"^\d{1,2}$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }
        /// <summary>
        /// 驗證輸入的1到3位數字的正則表達式 "^\d{1,3}$" 
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheck3Num(string strInput)
        {
            string reg = @"^\d{1,3}$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }
        /// <summary>
        /// 驗證輸入的1到4位數字的正則表達式 "^\d{1,4}$" 
        /// </summary>
        /// <param name="strInput">待驗證的字串</param>
        /// <returns>驗證通過返回true，否則返回false</returns>
        public static bool isCheck4Num(string strInput)
        {
            string reg = @"^\d{1,4}$";//正則表達式

            Regex r = new Regex(reg);
            return r.IsMatch(strInput);
        }

        /// <summary>
        /// Change bytes into hex string
        /// </summary>
        public static string Bytes2HexStr(byte[] bData, bool haveSpace)
        {
            string sRet = string.Empty;

            for (int i = 0; i < bData.Length; i++)
            {
                // With haveSpace, every byte including the last is followed by a space, so {0x0A,
                // 0xFF} gives "0A FF ".
                if (haveSpace)
                    sRet += bData[i].ToString("X2") + " "; //補'0'成兩位的數字;
                else
                    sRet += bData[i].ToString("X2"); //補'0'成兩位的數字;
            }

            return sRet;


        }
        public static string Bytes2HexStr(byte[] bData)
        {
            string sRet = string.Empty;

            for (int i = 0; i < bData.Length; i++)
            {
                sRet += bData[i].ToString("X2"); //補'0'成兩位的數字;
                // Spaces go only between bytes: {0x0A, 0xFF} gives "0A FF", and an empty array
                // gives an empty string.
                if (i < bData.Length - 1)
                {
                    sRet += " ";
                }

            }

            return sRet;


        }

        public static string Bytes2BinStr(byte[] bData)
        {

            string strData = string.Empty;

            Array.ForEach(bData, b => strData += b.ToString("X2"));
            // The joined hex is parsed as one Int32 and printed in base 2 without leading zeros:
            // {0x01, 0x05} gives 0105, which is 261, which is 100000101. More than four bytes
            // overflow Convert.ToInt32. Four bytes starting at 0x80 or above give a negative
            // value, printed as 32 two's-complement bits.
            strData = Convert.ToString(Convert.ToInt32(strData, 16), 2);

            return strData;
        }

        /// <summary>
        /// C++的FillMemory
        /// </summary>
        public static void FillMemory(byte[] myArray, int mySize, byte myUnit)
        {
            // Fills the first mySize elements; a size beyond the array throws
            // IndexOutOfRangeException after the earlier elements are already set.
            for (int i = 0; i < mySize; i++)
                myArray[i] = myUnit;
        }
        /// <summary>
        /// Fills indexes inx to inx + mySize - 1.
        /// </summary>
        public static void FillMemory(byte[] myArray, int inx, int mySize, byte myUnit)
        {
            for (int i = 0; i < mySize; i++)
                myArray[inx + i] = myUnit;
        }


        /// <summary>
        /// Hex string into bytes
        /// </summary>
        public static byte[] HexStrToBytes(string hexString)
        {
            // Takes two characters per byte with no separators, and an odd trailing character is
            // ignored, so "0A1" gives {0x0A}. A non-hex character such as G makes Convert.ToByte
            // throw FormatException.
            byte[] retval = new byte[hexString.Length / 2];
            for (int i = 0; i < retval.Length; i++)
                retval[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return retval;
        }
     
        /// <summary>
        /// 用匹配模式判斷是否是全數字
        /// </summary>
        public static bool validateNum(string P_str_num)
        {
            // The * quantifier lets an empty string pass, unlike isCheckNum.
            return Regex.IsMatch(P_str_num, @"^[0-9]*$");
        }
        /// <summary>
        /// 判斷一個字串是否為合法的電話號碼
        /// </summary>
        public static bool validatePhone(string P_str_phone)
        {
            // The pattern is not anchored, so a matching run anywhere in the text is enough, for
            // example x010-123456789.
            return Regex.IsMatch(P_str_phone, @"\d{3,4}-\d{7,8}");
        }
        /// <summary>
        /// 判 斷一個字串是否為合法的傳真
        /// </summary>
        public static bool validateFax(string P_str_fax)
        {
            // Also unanchored, and it needs the literal 86- prefix, so 86-10-12345678 passes.
            return Regex.IsMatch(P_str_fax, @"86-\d{2,3}-\d{7,8}");
        }
        /// <summary>
        /// 判斷一個字串是否為合法的郵遞區號
        /// </summary>
        public static bool validatePostCode(string P_str_postcode)
        {
            // Anchored at both ends: exactly six digits.
            return Regex.IsMatch(P_str_postcode, @"^\d{6}$");
        }
        /// <summary>
        /// 判斷一個字串是否為合法的Email地址
        /// </summary>
        public static bool validateEmail(string P_str_email)
        {
            return Regex.IsMatch(P_str_email, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
        }
        /// <summary>
        /// 判斷一個字串是否為合法的網站地址
        /// </summary>
        public static bool validateNAddress(string P_str_naddress)
        {
            return Regex.IsMatch(P_str_naddress, @"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?");
        }

       

     
        #endregion
        #region 轉換
        /// <summary>
        /// 將BCD碼轉成十進制
        /// </summary>
        /// <param name="x">BCD 碼格式</param>
        /// <returns> 十進制數值 </returns>
        public static int BCD2DEC(int x)
        {
            // Each nibble holds one decimal digit: 0x59 gives 5 * 10 + 9 = 59. Nibbles above 9 are
            // not rejected, so 0x1A gives 20.
            return (x >> 4 & 0x0F) * 10 + (x & 0x0F);
        }
        /// <summary>
        /// 將十進制轉成BCD碼
        /// </summary>
        /// <param name="x">需要轉換數值</param>
        /// <returns>返回BCD碼格式</returns>
        public static int DEC2BCD(int x)
        {
            // The inverse of BCD2DEC for 0 to 99: 59 gives (5 << 4) | 9 = 0x59.
            return ((x / 10) << 4 | x % 10);
        }

        /// <summary>
        /// 將數值由2進位轉成10進位
        /// </summary>
        /// <param name="binVal">2進位的數值</param>
        /// <returns>10進位的數值</returns>
        public static int Bin2Dec(int binVal)
        {
            int iRet = 0;
            // Reads the value's hex digits as decimal: 0x25 (37) becomes the text 25 and then the
            // number 25. A hex digit a to f in the value makes Convert.ToInt32 throw
            // FormatException.
            string tmpHex = Convert.ToString(binVal, 16);
            iRet = Convert.ToInt32(tmpHex);
            return iRet;
        }

        /// <summary>
        /// 將數值由10進位轉成字串型態
        /// </summary>
        /// <param name="binVal">10進位的數字</param>
        /// <returns>字串型態</returns>
        public static string Bin2Dec(int binVal, Int32 len)
        {
            // Same hex-as-decimal reading, padded to two digits: 0x05 gives 05 and 0x12 gives 12.
            // The decimal result must fit in Int16, or Convert.ToInt16 throws.
            return Convert.ToInt16(Convert.ToString(binVal, 16)).ToString("D2");
        }
        #endregion

        #region open notepad
        /// <summary>
        /// 用 Notepad 【記事本】程式打開文本文件
        /// </summary>
        public static void OpenNotepad(string filename)
        {
            Process newProcess = new Process();
            newProcess.EnableRaisingEvents = false;
            // Notepad is found through the normal executable search, the file name is the whole
            // argument string, and the process is started without waiting for it.
            newProcess.StartInfo.FileName = "Notepad";
            newProcess.StartInfo.Arguments = filename;
            newProcess.Start();
        }
        #endregion

        #region 設置氣泡標籤的字體大小

        public static void SetFontSize(Control aControl, Int32 fontsize)
        {
            foreach (Control ctrl in aControl.Controls)
            {
                // Only direct children change; nested controls keep their fonts. Each new font
                // uses the system default family and the requested size, and keeps the child's
                // style, unit, character set and vertical flag.
                ctrl.Font = new Font(SystemFonts.DefaultFont.FontFamily.Name, fontsize, ctrl.Font.Style, ctrl.Font.Unit, ctrl.Font.GdiCharSet, ctrl.Font.GdiVerticalFont);
            }
        }
        #endregion
        #region 禁用系統菜單關閉程式
        /// <summary>
        /// 禁用伺服器遠端關閉客戶端介面
        /// </summary>
        public   static void   DisableMenuItem(int   handle)
        {
            // A revert value of 0 returns the window's system menu for changes. The entry at the
            // last index, Close in a standard system menu, is removed by position, which disables
            // the title-bar close button.
            int lpSystemMenu = GetSystemMenu(handle, 0);
            int n = GetMenuItemCount(lpSystemMenu);
            RemoveMenu(lpSystemMenu,n-1, MF_DISABLED | MF_BYPOSITION);  
        }
        #endregion
        #region Byte Array convert to Int and String or String and Int

        /// <summary>
        /// Little-endian, so the byte at start is the lowest: {0x34, 0x12} with length 2 gives
        /// 0x1234 = 4660. Four bytes with a top byte of 0x80 or more give a negative Int32.
        /// </summary>
        public static Int32 ByteArrayToInt(byte[] buffer, int start, int length)
        {
            int iRet = 0;
            for (int nCount=0; nCount<length; nCount++)
            {
                iRet = iRet + (buffer[start + nCount] << (8 * nCount));
            }
            return iRet;
        }

        public static string ByteArrayToString(byte[] buffer)
        {
            int length;
            string strTmp = "";
            for (length = 0; length < buffer.Length; length++)
            {
                // Each byte becomes the char with the same code, up to the first zero byte.
                if (buffer[length] == 0)
                    return strTmp;

                strTmp = strTmp + Convert.ToChar(buffer[length]);
            }

            // Without a zero byte, the whole array is converted.
            return strTmp;
        }


        /// <summary>
        /// Converts exactly length bytes from index 0 without stopping at zero bytes, which become
        /// \0 characters in the result.
        /// </summary>
        public static string ByteArrayToString(byte[] buffer,int length)
        {
            string strTmp = "";
            for (int count = 0; count < length; count++)
            {
                strTmp = strTmp + Convert.ToChar(buffer[count]);
            }
            return strTmp;
        }
        /// <summary>
        /// Same conversion for indexes start to start + length - 1.
        /// </summary>
        public static string ByteArrayToString(byte[] buffer,int start, int length)
        {
            string strTmp = "";
            for (int count = start; count < start+length; count++)
            {
                strTmp = strTmp + Convert.ToChar(buffer[count]);
            }
            return strTmp;
        }
        public static byte[] StringToByteArray(string inString)
        {
            // ASCII encoding gives one byte per character and turns any character above 127 into
            // '?'.
            return Encoding.ASCII.GetBytes(inString);
        }

        public static byte[] StringToByteArray(string inString, int arrayLength)
        {
            int length = 0;
            byte[] outByte = new byte[arrayLength];
            Array.Clear(outByte, 0, outByte.Length);
            length = inString.Length;
            if (length > arrayLength)
                length = arrayLength;
            // Bytes after the copied text stay 0xFF, so "AB" with arrayLength 5 gives {0x41, 0x42,
            // 0xFF, 0xFF, 0xFF}; longer text is cut to arrayLength.
            FillMemory(outByte, outByte.Length, 0xFF);

            // Encoding.Default is the system ANSI code page. The number copied is the character
            // count, so when characters take more than one byte, only that many leading bytes are
            // copied.
            Array.ConstrainedCopy(Encoding.Default.GetBytes(inString),
                0, outByte, 0, length);

            return outByte;

        }

        #endregion

        #region 判斷子字串在字串中出現的次數

        /// <summary>
        /// 判斷子字串在字串中出現的次數
        /// </summary>
        public static int Pos(string SubStr, string MyString)
        {
            // SubStr is a regular expression, not literal text, so characters such as . or ( keep
            // their pattern meaning. Matches ignore case and do not overlap: Pos("ab", "ABab") is
            // 2 and Pos("aa", "aaa") is 1.
            Regex reg = new Regex(SubStr, RegexOptions.IgnoreCase);
            return reg.Matches(MyString).Count;
        }
        #endregion

        #region 遍歷Controls尋找控件

        /// <summary>
        /// 在指定容器中的所有子控件中尋找控件
        /// </summary>
        private static object FindControlByName(Control.ControlCollection ctrls, string ControlName)
        {
            object Ctrl = null;
            
            // Depth-first search that compares names only on UserControl instances, ignoring case,
            // though it searches the children of every control. A plain control with the matching
            // name is passed over. The first match in collection order is returned, or null.
            foreach (Control ctrl in ctrls)
            {
                if (ctrl is UserControl)
                {
                    if (ctrl.Name.ToUpper() == ControlName.ToUpper())
                    {
                        Ctrl = ctrl;
                        break;
                    }
                }
                Ctrl = FindControlByName(ctrl.Controls, ControlName);
                if (Ctrl != null) break;
            }

            return Ctrl;
        }

        /// <summary>
        /// 對外公開的控件鎖定方法
        /// </summary>
        public static void MyFindControl(Control.ControlCollection  ctrls, string ControlName, ref object obj)
        {
            // Hands back the search result through ref, null when nothing matches.
            obj = FindControlByName(ctrls, ControlName);
        }


       
        public static void AppendLog(string content)
        {
            // Logs go to a Logs folder beside the executable, one file per day; each line is a
            // timestamp, a comma and the content.
            string Path = @Application.StartupPath + "\\Logs";
            if (!Directory.Exists(Path)) Directory.CreateDirectory(Path);

            string fileName = Path + "\\" + System.DateTime.Now.ToString("yyyyMMdd") + ".log";

            FileStream fs;
            try
            {
                // Append mode creates a missing file, and FileShare.Read lets others read the log
                // while it is written. Exceptions while opening or writing are swallowed;
                // directory creation above sits outside the try.
                fs = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                StreamWriter w = new StreamWriter(fs);
                try
                {
                    w.WriteLine(string.Format("{0},{1}", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), content));
                }
                finally
                {
                    // Closing the writer first flushes its buffered text into the stream.
                    w.Close();
                    fs.Close();
                }
            }
            catch (Exception e)
            {
            }
        }
        #endregion
    }
}
