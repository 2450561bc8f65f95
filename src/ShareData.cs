/*
 * Passes objects between processes as XML text stored in a named memory-mapped file. ShareData
 * serializes and deserializes with XmlSerializer. CMemoryFile owns the mapping, a named mutex and
 * the record layout: a count at offset 0, the next free offset at 4, then records made of a 4-byte
 * character count followed by UTF-16 characters. fnOpen must run before fnWrite or fnRead. A write
 * that would pass the end starts over at offset 8, dropping older records, and reading can empty
 * the buffer.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace TorvaNor
{
    public class ShareData
    { 
        /// <summary>
        /// 共享池大小设置
        /// </summary>
        [Browsable(true)]
        [Description("这是共享内容数据池的大小")]
        public int MemSize
        {
            get { return m_MemSize; }
            set { m_MemSize = value; }
        }       
        /// <summary>
        /// Defaults to CMemoryFile.SHAREFILE_MAXSIZE, 5 MB, when it is not set before fnOpen.
        /// </summary>
        private int m_MemSize = CMemoryFile.SHAREFILE_MAXSIZE;

        /// <summary>
        /// 共享名称
        /// </summary>
        [Browsable(true)]
        [Description("共享名称,名称一样的才可以进行读与写.")]
        public string MemName
        {
            get { return m_MemName; }
            set { m_MemName = value; }
        }
        private string m_MemName = "Mem";

        /// <summary>
        /// 共享信息
        /// </summary>
        static CMemoryFile m_memFile = new CMemoryFile();

        /// <summary>
        /// 读写基础流
        /// </summary>
        MemoryStream m_memReadWrite = null;

        public ShareData()
        {
        }

        public ShareData(IContainer container)
        {
        }

        /// <summary>
        /// 打开共享内存
        /// </summary>
        public bool fnOpen()
        {
            // fnWrite clears this stream's buffer, so calling fnWrite without fnOpen fails inside
            // its try and returns false.
            m_memReadWrite = new MemoryStream(10 * 1024);

            return m_memFile.fnOpen(this.MemName, MemSize);
        }

        /// <summary>
        /// 读取内容
        /// </summary>
        /// <typeparam name="T">读取类型</typeparam>
        /// <param name="type">类型</param>
        public List<T> fnRead<T>(Type type, bool bClear)
        {
            // The raw strings are fetched under the mutex first, so with bClear the buffer is
            // emptied even if some records then fail to deserialize.
            List<string> szContent = m_memFile.fnRead(bClear);
            List<T> szTmpRet = new List<T>();
            try
            {
                XmlSerializer xzSer = new XmlSerializer(typeof(T));
                for (int i = 0; i < szContent.Count; i++)
                {
                    T t_one;
                    // Records were written as UTF-8 XML text and come back as strings, so they are
                    // encoded again before being deserialized. A record of another type is
                    // skipped and the rest are still read.
                    MemoryStream im = new MemoryStream(Encoding.UTF8.GetBytes(szContent[i]));
                    try
                    {
                        t_one = (T)xzSer.Deserialize(im);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                    szTmpRet.Add(t_one);
                }
            }
            catch (System.Exception)
            {

            }

            return szTmpRet;
        }

        /// <summary>
        /// 写入内容
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>false when nothing was written</returns>
        public bool fnWrite(object obj)
        {
            try
            {
                Array.Clear(m_memReadWrite.GetBuffer(), 0, (int)m_memReadWrite.Length);
                MemoryStream im = new MemoryStream(4 * 1024);
                XmlSerializer xzSer = new XmlSerializer(obj.GetType());
                xzSer.Serialize(im, obj);
                // The XML is decoded as UTF-8 and stored as .NET characters, which fnRead turns
                // back into UTF-8 bytes.
                string strXml = Encoding.UTF8.GetString(im.GetBuffer(), 0, (int)im.Length);
                return m_memFile.fnWrite(strXml);
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 共享内存文件
    /// </summary>
    class CMemoryFile
    {
        public static int SHAREFILE_MAXSIZE = 5 * 1024 * 1024;
        private System.IO.MemoryMappedFiles.MemoryMappedFile m_mappingfile = null;
        private System.IO.MemoryMappedFiles.MemoryMappedViewAccessor m_mappingAccess = null;
        private Mutex m_mutex = null;
        private int m_iMaxSize = 0;
 
        public CMemoryFile()
        {
        }

        /// <summary>
        /// 以缺省名称和大小打开共享内存
        /// </summary>
        public bool fnOpen()
        {
            return fnOpen("RunningLogRecord", SHAREFILE_MAXSIZE);
        }

        /// <summary>
        /// 打开共享内存
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="iSize">大小</param>
        public bool fnOpen(string strName, int iSize)
        {
            if (null != m_mappingfile)
            {
                return true;
            }

            if (null == m_mutex)
            {
                // The mutex name is derived from the mapping name, so processes opening the same
                // name also share the lock that fnWrite and fnRead take.
                m_mutex = new Mutex(false, strName + "Mutex");
            }
            m_mutex.WaitOne();
           
            try
            {
                m_iMaxSize = iSize;
                // CreateOrOpen attaches to an existing mapping of this name or creates a
                // zero-filled one. Errors are swallowed, and the return value reports whether both
                // the mapping and the accessor exist.
                m_mappingfile = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(strName, iSize);
                m_mappingAccess = m_mappingfile.CreateViewAccessor();
            }
            catch (System.Exception)
            {
            }

            m_mutex.ReleaseMutex();
            return (null != m_mappingfile && null != m_mappingAccess);
        }

        /// <summary>
        /// 写入一串字符
        /// </summary>
        public bool fnWrite(String strWrite)
        {
            bool bRet = false;
            // If fnOpen never ran, m_mutex is null and WaitOne throws outside the try, so the
            // exception reaches the caller.
            m_mutex.WaitOne();

            try
            {
                //浪费大小，以头长度为准
                int iCount = m_mappingAccess.ReadInt32(0);
                int iNowPos = m_mappingAccess.ReadInt32(4);
                // A next offset of zero means a fresh, zero-filled mapping. Example: writing "abc"
                // there resets to offset 8, stores length 3 at 8, puts the six bytes of characters
                // at 12 to 17, and sets count 1 and next offset 18. A record whose 4-byte length
                // and characters would pass m_iMaxSize restarts at offset 8 with count 0,
                // discarding earlier records.
                if (iNowPos + 4 + strWrite.Length * 2 > m_iMaxSize
                    || 0 == iNowPos)
                {//写到末尾，从前面开始
                    iCount = 0;
                    iNowPos = 8;
                }
 
                m_mappingAccess.Write(0, iCount + 1);
                m_mappingAccess.Write(iNowPos, strWrite.Length);
                iNowPos += 4;
                m_mappingAccess.WriteArray(iNowPos, strWrite.ToCharArray(), 0, strWrite.Length);
                iNowPos += strWrite.Length * 2;

                m_mappingAccess.Write(4, iNowPos);
                bRet = true;
            }
            catch (System.Exception)
            {
            }

            // If the accessor is missing, the write fails inside the catch and false is returned.
            m_mutex.ReleaseMutex();
            return bRet;
        } 

        /// <summary>
        /// 读取一串字符
        /// </summary>
        public List<String> fnRead(bool bClear)
        {
            // As in fnWrite, a null mutex makes this throw to the caller.
            m_mutex.WaitOne();

            List<String> szRecord = new List<String>();

            try
            {
                int iCount = m_mappingAccess.ReadInt32(0);
                int iNowPos = m_mappingAccess.ReadInt32(4);
                int iAccessPos = 8;

                // Records are walked from offset 8 by each stored length, iCount times.
                for (int i = 0; i < iCount; i++)
                {
                    int iSize = m_mappingAccess.ReadInt32(iAccessPos);
                    iAccessPos += 4;

                    char[] szTmp = new char[iSize];
                    m_mappingAccess.ReadArray<char>(iAccessPos, szTmp, 0, iSize);
                    String strOne = new String(szTmp);

                    iAccessPos += iSize * 2;

                    szRecord.Add(strOne);
                }

                // Reading with bClear resets the header to empty: count 0 and next offset 8.
                if (bClear)
                {
                    m_mappingAccess.Write(0, 0);
                    m_mappingAccess.Write(4, 8);
                }
            }
            catch (System.Exception)
            {
            }

            m_mutex.ReleaseMutex();

            return szRecord;
        }
    }
}
