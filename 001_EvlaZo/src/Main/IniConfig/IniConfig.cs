/*
 * Static helpers read and write INI files through the Windows kernel32 profile functions, and
 * every public method first checks File.Exists, so a missing file is never created and instead
 * yields 0, null, the caller's default or nothing. Writes go through WritePrivateProfileString,
 * with int and double values turned into text first. Reads use GetPrivateProfileString for strings
 * and GetPrivateProfileInt for integers. Clearing combines these: ReadSections lists the section
 * names, ClearSection deletes one section by passing a null key and value, and ClearAllSection
 * runs ClearSection over every listed name.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

namespace EvlaZo.Main.IniConfig
{
    class IniConfig
    {
        #region 导入API文件

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern bool GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);     //读int 

        /// <summary>
        /// Same export as the declaration above, but it fills a raw byte array. ReadSections needs
        /// this because a null section makes the API return a list of names separated by zero bytes
        /// rather than one string.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern uint GetPrivateProfileStringA(string section, string key, string def, Byte[] retVal, int size, string filePath);

        #endregion


        /// <summary>
        /// Returns an empty list when the API reports no copied characters, since the loop then
        /// never runs.
        /// </summary>
        public static List<string> ReadSections(string iniFileName)
        {
            List<string> sections = new List<string>();
            // The 64 KB buffer bounds the combined length of all section names, and the API
            // truncates a longer list to fit.
            byte[] buffer = new byte[65536];

            // bufLen counts the copied bytes without the final terminator. For sections a and b
            // the buffer holds the bytes a 0 b 0 0, bufLen is 4, and the zeros at indices 1 and 3
            // end the two names.
            uint bufLen = GetPrivateProfileStringA(null, null, null, buffer, buffer.Length, iniFileName);
            int j = 0;
            for (int i = 0; i < bufLen; i++)
                if (buffer[i] == 0)
                {
                    // Each zero byte closes the name that started at j, and j then moves past it
                    // to the next name's first byte.
                    sections.Add(Encoding.Default.GetString(buffer, j, i - j));
                    j = i + 1;
                }

            return sections;
        }


        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">文件路径</param>
        public static long WriteIni(string section, string key, string val, string filePath)
        {
            if (!File.Exists(filePath))
                return 0;
            return WritePrivateProfileString(section, key, val, filePath);
        }


        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">文件路径</param>
        public static long WriteIni(string section, string key, int val, string filePath)
        {
            if (!File.Exists(filePath))
                return 0;
            return WritePrivateProfileString(section, key, Convert.ToString(val), filePath);
        }

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">文件路径</param>
        public static long WriteIni(string section, string key, double val, string filePath)
        {
            if (!File.Exists(filePath))
                return 0;
            // Convert.ToString(double) follows the current culture, so 1.5 may be stored as 1,5 on
            // one machine and read back differently on a machine with another culture.
            return WritePrivateProfileString(section, key, Convert.ToString(val), filePath);
        }

        //读INI文件

        /// <summary>
        /// 读Ini文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="filepath">文件路径</param>
        /// <returns>表示返回值，为string类型</returns>
        public static string ReadIni(string section, string key, string filepath)
        {
            if (!File.Exists(filepath))
                return null;
            // Values longer than 4095 characters are cut to fit the 4096-character buffer. A
            // missing key with the null default gives an empty string, so a null result only ever
            // means the file was missing.
            StringBuilder value = new StringBuilder(4096);
            GetPrivateProfileString(section, key, null, value, 4096, filepath);
            return value.ToString();
        }

        /// <summary>
        /// 读Ini文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="value">读取异常情况的默认值</param>
        /// <param name="filepath">文件路径</param>
        /// <returns>返回值为int类型</returns>
        public static int ReadIni(string section, string key, int value, string filepath)
        {
            if (!File.Exists(filepath))
                return value;
            // The API returns the supplied default when the key is absent, so the missing-file
            // case and the missing-key case both yield value.
            return GetPrivateProfileInt(section, key, value, filepath);
        }

        /// <summary>
        /// 清空某个Section
        /// </summary>
        /// <param name="Section">节点名称</param>
        /// <param name="filePath">文件路径</param>
        public static void ClearSection(string Section, string filePath)
        {
            if (!File.Exists(filePath))
                return;
            // A null key passed through to WritePrivateProfileString removes the whole section
            // with all its keys. The string overload is chosen because null cannot convert to int
            // or double.
            WriteIni(Section, null, null, filePath);
        }

        /// <summary>
        /// 清除INI文件中的所有内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void ClearAllSection(string filePath)
        {
            if (!File.Exists(filePath))
                return;
            // Each section is removed in turn; a null section passed to the API only flushes its cache.
            foreach (string section in ReadSections(filePath))
                ClearSection(section, filePath);
            WriteIni(null, null, null, filePath);
        }

    }
}
