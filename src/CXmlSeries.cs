/*
 * Static helpers that turn objects into XML and back with XmlSerializer, through a file path, a
 * string or an XmlElement. Readers use an XmlReader with DTD processing ignored and no resolver.
 * Loading and parsing return null on a missing file or any exception. Storing shows the error in a
 * message box and returns false, and the two object-to-XML helpers return null on failure.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace TorvaNor
{
    //////////////////////////////////////////////////////////////////////////
    public class CXmlSeries
    {	
        /// <summary>
        /// type must match the file's root element; the result is null if the file is absent or
        /// deserialisation fails.
        /// </summary>
        static public object fnLoadObject(string strPath, Type type)
        {
            object cur = null;
            try
            {
                if (File.Exists(strPath))
                {
                    using (StreamReader sr = new StreamReader(strPath))
                    using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        cur = serializer.Deserialize(xr);
                    }
                }
			
            }
            catch (Exception ex)
            {
            }
            return cur;
        }
        static public bool fnStoreObject(string strPath, object obj)
        {
            try
            {
                // An empty path or null object writes nothing but still returns true.
                if (!string.IsNullOrWhiteSpace(strPath) && obj != null)
                {
                    // StreamWriter replaces any existing file at strPath.
                    using (StreamWriter sw = new StreamWriter(strPath))
                    {
                        // The runtime type is used, so a derived object is written with its own
                        // members.
                        XmlSerializer serializer = new XmlSerializer(obj.GetType());
                        serializer.Serialize(sw, obj);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }
        static public object fnXmlToObject(string strXml, Type type)
        {
            object cur = null;
            try
            {
                using (StringReader sr = new StringReader(strXml))
                using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    cur = serializer.Deserialize(xr);
                }
            }
            catch (Exception ex)
            {

            }
            return cur;
        }
        /// <summary>
        /// The document element of the serialised object; null on any serialisation failure.
        /// </summary>
        static public XmlElement fnObjectToXmlElement(object obj)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                using (StringWriter sw = new StringWriter())
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(sw, obj);

                    // The serialised text is parsed again into a DOM, and the returned element
                    // stays owned by doc.
                    doc.LoadXml(sw.ToString());
                    return doc.DocumentElement;
                }
            }
            catch(Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// A null obj ends in null too, because GetType throws inside the try. Writing to a
        /// StringWriter makes the XML declaration name UTF-16.
        /// </summary>
        static public string fnObjectToXml(object obj)
        {
            try
            {
                using (StringWriter sw = new StringWriter())
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(sw, obj);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
