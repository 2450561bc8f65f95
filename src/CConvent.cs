/*
 * Static helpers convert between strings, gzip bytes, Base64, JSON and hex text, and none of them
 * keeps any state. The JSON and hex helpers catch their own errors, log them through CLog and
 * return a fallback value. The gzip and Base64 helpers let their exceptions reach the caller. A
 * typical chain is fnCompress then fnToBase64, which fnFromBase64 then fnDecompress undo.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace TorvaNor
{
    public class CConvent
    {
        /// <summary>
        /// 进行压缩
        /// </summary>
        public static byte[] fnCompress(string strSrc)
        {
            // Both this method and fnDecompress use Encoding.Default, so text comes back intact
            // only when the same default encoding is in effect and it can represent every
            // character.
            byte[] bytes = Encoding.Default.GetBytes(strSrc);
            using (var msi = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Compress))
                {
                    gs.Write(bytes, 0, bytes.Length);
                }
                // ToArray is called after the inner using has disposed the GZipStream, which
                // writes the final gzip block and footer. Reading the buffer inside that block
                // would give incomplete data. ToArray still works on the closed MemoryStream.
                return msi.ToArray();
            }
        }

        /// <summary>
        /// 进行解压
        /// </summary>
        public static string fnDecompress(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    using (var mso = new MemoryStream())
                    {
                        // Input that is not gzip data makes the copy throw, and nothing here
                        // catches it.
                        gs.CopyTo(mso);
                        return Encoding.Default.GetString(mso.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// 将base64转数组
        /// </summary>
        public static byte[] fnFromBase64(string strBase64)
        {            
            return Convert.FromBase64String(strBase64);
        }

        /// <summary>
        /// 将数组转base64
        /// </summary>
        public static string fnToBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 对象转json
        /// </summary>
        public static string fnObjectToJson(Object obj)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            }
            catch(Exception e)
            {
                CLog.fnException(e);
                return "";
            }
        }

        /// <summary>
        /// json转对象
        /// </summary>
        public static T fnJsonToObject<T>(string sJson)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(sJson);
            }
            catch(Exception e)
            {
                CLog.fnException(e);
                // For reference types default(T) is null, so a parse failure looks the same as the
                // JSON text null.
                return default(T);
            }
        }

        /// <summary>
        ///  将字符串转为Byte数组,格式如"FF 06 00 0A F1" 两个字符一个字节
        /// </summary>
        public static byte[] fnStringToByte(string s)
        {
            byte[] vBuffer = null;
            try
            {
                // Example: "FF 06 0A" becomes "FF060A" and then the bytes 0xFF, 0x06 and 0x0A. A
                // null string throws here and also ends in null.
                s = s.Replace(" ", "");
                // With an odd length or a non-hex digit the conversion throws; the error is logged
                // and null is returned.
                vBuffer = new byte[s.Length / 2];
                for (int i = 0; i < s.Length; i += 2)
                    vBuffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            }
            catch (Exception ex)
            {
                CLog.fnLog(ex.Message);
                vBuffer = null;
            }

            return vBuffer;
        }

        /// <summary>
        /// 将字节数组转为字符
        /// </summary>
        public static string fnByteToString(byte[] data)
        {
            string s = "";
            try
            {
                StringBuilder strDst = new StringBuilder(data.Length * 3);
                for (int i = 0; i < data.Length; i++)
                    strDst.Append(Convert.ToString(data[i], 16).PadLeft(2, '0'));
                s = strDst.ToString().ToUpper();
            }
            catch (Exception ex)
            {
                CLog.fnLog(ex.Message);
            }

            return s;
        }
    }
}
