using System;
using System.Text;
using System.IO;

namespace TorvaNor
{
    /// <summary>
    /// Appends text to Folder\yyyy-MM-dd\FileName and moves to a new day's folder on the first
    /// write after the day changes.
    /// </summary>
    public class CLogFile
    {
        FileStream mStream = null;
        string sFolder = "";
        string sFileName = "";
        int iCreateDay = 0;
        string sFullName = "";

        /// <summary>
        /// 设置地址路径
        /// </summary>
        public void fnSetPath(string strFolder, string fileName)
        {
            try
            {
                sFolder = strFolder;
                sFileName = fileName;
                string strDate = strFolder + "\\" + DateTime.Now.ToString("yyyy-MM-dd");
                string strFullName = CBase.fnGetLocalPath(strDate + "\\" + fileName);
                // A new stream is opened only when today's file does not exist yet, when no stream
                // is open or when the open one is another file, so repeated calls for the same file
                // keep the open handle. The old stream is closed only once the new one is open, so a
                // failed open keeps writing to the old file and the next write tries again.
                if (!File.Exists(strFullName))
                {
                    CBase.fnCreateFolder(strDate);
                    FileStream stream = File.Open(strFullName,
                        FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    fnClose();
                    mStream = stream;
                    // Seeking to the end makes writes append, since OpenOrCreate would otherwise
                    // start writing at the beginning of an existing file.
                    mStream.Seek(0, SeekOrigin.End);
                }
                else
                {
                    if (null == mStream || sFullName != strFullName)
                    {
                        FileStream stream = File.Open(strFullName,
                            FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                        fnClose();
                        mStream = stream;
                        mStream.Seek(0, SeekOrigin.End);
                    }
                }
                sFullName = strFullName;
                // Only the day of the month is stored, so a gap of exactly one month on the same
                // day would not roll the file.
                iCreateDay = System.DateTime.Now.Day;
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
            }
        }

        //传入字符写入
        public void fnWrite(string strData)
        {
            if (null != mStream)
            {
                if (iCreateDay != System.DateTime.Now.Day)
                {
                    fnSetPath(sFolder, sFileName);
                }
                var buffer = Encoding.UTF8.GetBytes(strData);
                mStream.Write(buffer, 0, buffer.Length);
                // Each write is flushed at once so other readers sharing the file see it without
                // waiting for close.
                mStream.Flush();
            }
        }

        //关闭日志
        public void fnClose()
        {
            if (null != mStream)
            {
                mStream.Close();
                mStream = null;
            }
        }
    }
}
