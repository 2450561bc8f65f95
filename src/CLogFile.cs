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
                // A new stream is opened only when today's file does not exist yet or when no
                // stream is open, so repeated calls on the same day keep the open handle.
                if (!File.Exists(strFullName))
                {
                    fnClose();

                    CBase.fnCreateFolder(strDate);
                    mStream = File.Open(strFullName,
                        FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    // Seeking to the end makes writes append, since OpenOrCreate would otherwise
                    // start writing at the beginning of an existing file.
                    mStream.Seek(0, SeekOrigin.End);
                }
                else
                {
                    if (null == mStream)
                    {
                        mStream = File.Open(strFullName,
                            FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                        mStream.Seek(0, SeekOrigin.End);
                    }
                }
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
            }
            // Only the day of the month is stored, so a gap of exactly one month on the same day
            // would not roll the file.
            iCreateDay = System.DateTime.Now.Day;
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
