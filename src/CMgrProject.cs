/*
 * Saves and loads project configuration as XML, mapping between CCfgBase trees and documents whose
 * Node elements carry Name, Value and Descript plus any extra attributes, with children nested.
 * The Abs methods take a full path, and the others take a name under the Project folder beside the
 * executable. Loading goes through fnParseXmlDocument and saving through fnToXml, and the public
 * load and save methods log failures and return null. The default project name and the list of
 * project files are built on the same helpers, with Default.prisatro and Language.prisatro treated
 * as special.
 */
using System;
using System.IO;
using System.Xml;

namespace TorvaNor
{
    public class CMgrProject : CBase
    {
        /// <summary>
        /// 从绝对路径读取配置
        /// </summary>
        /// <param name="strPath">路径</param>
        public static CCfgBase fnFromAbsFile(string strPath)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xml.XmlResolver = null;
                xml.Load(strPath);
                // The document element is parsed, so a leading XML declaration or comment is
                // skipped.
                return fnParseXmlDocument(xml.DocumentElement);
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 将配置写到绝对文件
        /// </summary>
        /// <param name="cfg">配置</param>
        /// <param name="strPath">路径</param>
        public static string fnToAbsFile(CCfgBase cfg, string strPath)
        {
            if (null == strPath || "" == strPath)
            {
                // An empty or null path returns null before the tree is touched, so no Time
                // attribute is set.
                return null;
            }

            try
            {
                // The Time attribute is set on the caller's tree itself, so it stays there in
                // memory and is read back later as an ordinary attribute.
                cfg.fnSetAttribute("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                XmlDocument xml = new XmlDocument();
                XmlNode root = fnToXml(xml, cfg);
                // A null cfg gives a null root, which makes AppendChild throw, so the call ends in
                // the catch with a null result.
                xml.AppendChild(root);
                xml.Save(strPath);
                // Returns the written XML text, or null for an empty path or any failure, which is
                // logged.
                return xml.OuterXml;
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 从缺省路径读取配置
        /// </summary>
        /// <param name="strPath">路径</param>
        public static CCfgBase fnFromFile(String strPath)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                // Example: "A.prisatro" is read from StartupPath\Project\A.prisatro. No folder is
                // created for reading, so a missing folder is just a logged failure.
                xml.Load(System.Windows.Forms.Application.StartupPath + "\\Project\\" + strPath);
                return fnParseXmlDocument(xml.DocumentElement);
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 将配置写到缺省文件
        /// </summary>
        /// <param name="cfg">配置</param>
        /// <param name="strPath">路径</param>
        public static string fnToFile(CCfgBase cfg, String strPath)
        {
            if (null == strPath || "" == strPath)
            {
                return null;
            }

            try
            {
                cfg.fnSetAttribute("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The folder is created before saving because Save does not create missing
                // folders.
                Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Project");
                XmlDocument xml = new XmlDocument();
                XmlNode root = fnToXml(xml, cfg);
                xml.AppendChild(root);
                xml.Save(System.Windows.Forms.Application.StartupPath + "\\Project\\" + strPath);
                return xml.OuterXml;
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取缺省工程名
        /// </summary>
        public static string fnGetDefaultName()
        {
            // The default project name is kept as the Value of the root node in Default.prisatro; a
            // missing or unreadable file yields "".
            CCfgBase cfg = fnFromFile("Default.prisatro");
            if (cfg != null)
            {
                return cfg.Value;
            }

            return "";
        }

        /// <summary>
        /// 设置缺省工程
        /// </summary>
        public static void fnSetDefaultName(string strName)
        {
            // The root built from strName is saved to Default.prisatro, the file fnGetDefaultName
            // reads.
            CCfgBase cfg = new TorvaNor.CCfgBase("Default", strName);
            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Project");
            fnToFile(cfg, "Default.prisatro");
        }

        /// <summary>
        /// 获取工程名集合
        /// </summary>
        public static System.Collections.Generic.List<string> fnGetCfgNames()
        {
            System.Collections.Generic.List<string> ret = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> except = new System.Collections.Generic.List<string>();
            except.Add("Default.prisatro");
            except.Add("Language.prisatro");

            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Project");
            DirectoryInfo info = new DirectoryInfo(System.Windows.Forms.Application.StartupPath + "\\Project");
            FileInfo[] szTmps = info.GetFiles("*.prisatro");
            for (int i = 0; i < szTmps.Length; i++)
            {
                // The comparison is case-sensitive, so a file named default.prisatro is not
                // excluded.
                if (except.Contains(szTmps[i].Name))
                {
                }
                else
                {
                    // Each candidate is fully parsed, so a file that fails to parse is left out
                    // and its error is logged.
                    if (fnFromFile(szTmps[i].Name) != null)
                    {
                        ret.Add(szTmps[i].Name);
                    }
                }
            }

            return ret;
        }

        #region 私有方法

        /// <summary>
        /// 递归生成配置树
        /// </summary>
        /// <param name="node">节点</param>
        protected static CCfgBase fnParseXmlDocument(XmlNode node)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }
                CCfgBase mgrCfg = new CCfgBase();
                // Text and comment children have no attribute collection, so this loop throws for
                // them. The error is logged, and the null result makes the parent skip that child.
                foreach (XmlNode c in node.Attributes)
                {
                    if (c.Name == "Name")
                    {
                        // Name, Value and Descript map to properties, and every other attribute,
                        // Time included, goes into the attribute list, mirroring fnToXml.
                        mgrCfg.Name = string.Copy(c.Value);
                    }
                    else if (c.Name == "Value")
                    {
                        mgrCfg.Value = string.Copy(c.Value);
                    }
                    else if (c.Name == "Descript")
                    {
                        mgrCfg.Descript = string.Copy(c.Value);
                    }
                    else
                    {
                        mgrCfg.fnSetAttribute(c.Name, c.Value);
                    }
                }

                foreach (XmlNode c in node.ChildNodes)
                {
                    CCfgBase one = fnParseXmlDocument(c);
                    if (null != one)
                    {
                        mgrCfg.fnAddNode(one);
                    }
                }
                return mgrCfg;
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 递归将树转换为xml文件
        /// </summary>
        /// <param name="xml">文档</param>
        /// <param name="cfg">配置</param>
        protected static System.Xml.XmlNode fnToXml(System.Xml.XmlDocument xml, CCfgBase cfg)
        {
            if (null == cfg)
            {
                return null;
            }

            try
            {
                // Every element is written as Node, and fnParseXmlDocument ignores element names,
                // so a round trip keeps only attributes and nesting.
                System.Xml.XmlElement node = xml.CreateElement("Node");

                System.Xml.XmlAttribute name = xml.CreateAttribute("Name");
                name.Value = cfg.Name;
                node.Attributes.Append(name);

                System.Xml.XmlAttribute value = xml.CreateAttribute("Value");
                value.Value = cfg.Value;
                node.Attributes.Append(value);

                System.Xml.XmlAttribute comment = xml.CreateAttribute("Descript");
                comment.Value = cfg.Descript;
                node.Attributes.Append(comment);

                foreach (CCfgBase att in cfg.Attributes)
                {
                    // An attribute name that is not a valid XML name throws here. The whole node
                    // then becomes null and is left out of its parent.
                    System.Xml.XmlAttribute attnode = xml.CreateAttribute(att.Name);
                    attnode.Value = att.Value;
                    node.Attributes.Append(attnode);
                }
                foreach (CCfgBase child in cfg.SubNodes)
                {
                    XmlNode childNode = fnToXml(xml, child);
                    if (childNode != null)
                    {
                        node.AppendChild(childNode);
                    }
                }

                return node;
            }
            catch (System.Exception ex)
            {
                CLog.fnLog(ex.Message);
                return null;
            }
        }
        #endregion




    }
}
