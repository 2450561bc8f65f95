/*
 * Logging front end that turns messages and exceptions into ST_LOG records and appends them, as
 * XML, to a shared-memory log through ShareData, so processes using the same memory name write
 * into one buffer. The shared block is opened lazily by the first writer or reader call and kept
 * in a static field. Writers record the calling type and method taken from the stack. fnWrite,
 * fnLog, fnError and fnException swallow errors raised while logging, and fnRead drains the
 * buffer.
 */
using System;
using System.Collections.Generic;

namespace TorvaNor
{
    /// <summary>
    /// 日志
    /// </summary>
    public class CLog
    {
        /// <summary>
        /// 日志级别
        /// </summary>
        public static string LOG_LV_MSG = "Message";
        /// <summary>
        /// The writers below pass the literals "Message", "Error" and "Exception" rather than these
        /// fields.
        /// </summary>
        public static string LOG_LV_DEBUG = "Debug";
        public static string LOG_LV_ERR = "Error";

        /// <summary>
        /// 日志共享
        /// </summary>
        static ShareData m_shareData = null;

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="stLog">日志数据</param>
        public static void fnWrite(ST_LOG stLog)
        {
            try
            {
                fnOpen();
                m_shareData.fnWrite(stLog);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// 格式化日志
        /// </summary>
        /// <param name="strFormat">格式化字符串</param>
        public static void fnLogFormat(string strFormat, params object[] args)
        {
            // string.Format runs outside any try, so a format string that does not match args
            // throws to the caller. Because this calls fnLog, the recorded caller is fnLogFormat
            // itself.
            fnLog(string.Format(strFormat, args));
        }

        /// <summary>
        /// 普通日志
        /// </summary>
        /// <param name="strComment">注释</param>
        public static void fnLog(string strComment)
        {
            try
            {
                fnOpen();
                String strFile="", strMethod="";
                GetMethodName(ref strFile, ref strMethod);
                m_shareData.fnWrite(new ST_LOG("PRISATRO", "Message", strFile, strMethod, strComment));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="ex">异常</param>
        /// <returns>日志信息</returns>
        public static string fnException(System.Exception ex)
        {
            try
            {
                fnOpen();
                String strFile = "", strMethod = "";
                GetMethodName(ref strFile, ref strMethod);
                m_shareData.fnWrite(new ST_LOG("PRISATRO", "Exception", strFile, strMethod, ex.StackTrace + "\r\n" + ex.Message));
            }
            catch (System.Exception)
            {
            }

            // The text is returned even if writing it to the log failed.
            return ex.StackTrace + "\r\n" + ex.Message;
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="strComment">注释</param>
        public static void fnError(string strComment)
        {
            try
            {
                fnOpen();
                String strFile="", strMethod="";
                GetMethodName(ref strFile, ref strMethod);
                m_shareData.fnWrite(new ST_LOG("PRISATRO", "Error", strFile, strMethod, strComment));
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// 读取
        /// </summary>
        public static List<ST_LOG> fnRead()
        {
            fnOpen();
            // Passing true empties the shared buffer after reading, so each record is returned
            // once. Unlike the writers, errors from opening are not caught here.
            return m_shareData.fnRead<ST_LOG>(typeof(ST_LOG), true);

        }

        #region 私有方法

        public static void GetMethodName(ref string strFile, ref string strMethod)
        {
            strFile = "";
            strMethod = "";

            try
            {
                // Frame 0 is this method and frame 1 is the fnLog, fnError or fnException that
                // called it, so frame 2 is the code that asked for the log entry.
                System.Reflection.MemberInfo methodInfo = new System.Diagnostics.StackFrame(2).GetMethod();

                strFile = methodInfo.DeclaringType.FullName;
                strMethod = methodInfo.Name;
            }
            catch (System.Exception)
            {
            }
        }

        private static void fnOpen()
        {
            if (m_shareData == null)
            {
                ShareData shareData = new ShareData();
                shareData.MemName = "ITCLOG";
                // The 10 MB here replaces the 5 MB default that ShareData takes from
                // CMemoryFile.SHAREFILE_MAXSIZE.
                shareData.MemSize = 10 * 1024 * 1024;
                // Kept only when opening did not throw, so a later call opens again.
                shareData.fnOpen();
                m_shareData = shareData;
            }
        }
        #endregion
    }

    /// <summary>
    /// 日志数据
    /// </summary>
    public class ST_LOG
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor when ShareData.fnRead rebuilds
        /// records.
        /// </summary>
        public ST_LOG()
        {
            File = "";
            Comment = "";
            ProcessID = 0;
            Level = "";
            ThreadID = 0;
            Time = DateTime.Now;
            Method = "";
        }

        public ST_LOG(string sProject, string sLevel, string sFile, string sMethod, string sComment)
        {
            File = sFile;
            Comment = sComment;
            // Process and thread ids let readers of the shared buffer tell apart records from
            // different writers.
            ProcessID = System.Diagnostics.Process.GetCurrentProcess().Id;
            Level = sLevel;
            ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Time = DateTime.Now;
            Method = sMethod;
        }

        /// <summary>
        /// 时间
        /// </summary>
        public System.DateTime Time { get; set; }

        /// <summary>
        /// 进程
        /// </summary>
        public int ProcessID { get; set; }

        /// <summary>
        /// 线程
        /// </summary>
        public int ThreadID { get; set; }

        /// <summary>
        /// 日志级别
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 注释
        /// </summary>
        public string Comment { get; set; }
    }
}
