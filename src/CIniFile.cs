/*
 * Reads and writes single keys of INI-style files through the Win32 profile-string functions,
 * after passing the file name through CBase.fnGetLocalPath. A failed write is retried once after
 * the folder part of the path is created.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace TorvaNor
{
    public class CIniFile
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(
            string lpApplicationName,
            string lpKeyName,
            string lpString,
            string lpFileName);

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static string fnRead(string sFile, string sSection, string sKey, string sDefault)
        {
            sFile = CBase.fnGetLocalPath(sFile);
            StringBuilder temp = new StringBuilder(1024);
            // Values longer than the 1024-character buffer come back truncated, and a missing key
            // or file yields sDefault.
            GetPrivateProfileString(sSection, sKey, sDefault, temp, 1024, sFile);
            return temp.ToString();
        }

        /// <summary>
        /// 写入配置文件
        /// </summary>
        public static bool fnWrite(string sFile, string sSection, string sKey, string sValue)
        {
            sFile = CBase.fnGetLocalPath(sFile);
            int iRet = WritePrivateProfileString(sSection, sKey, sValue, sFile);

            if (0 == iRet)
            {
                // The pattern is greedy, so for C:\cfg\a.ini it matches up to the last slash,
                // backslash or pipe. The second entry returned is taken as the folder and created
                // before the retry.
                System.Collections.Generic.List<string> szTmps = TorvaNor.CRegex.fnSearch(sFile, @"(.+)[/|\\]");
                if (szTmps.Count > 1)
                {
                    CBase.fnCreateFolder(szTmps[1]);
                }

                iRet = WritePrivateProfileString(sSection, sKey, sValue, sFile);
            }

            // Reports false when the second write also fails.
            return 0 != iRet;
        }
    }
}
