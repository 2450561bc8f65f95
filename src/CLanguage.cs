/*
 * Keeps the UI string table as a CCfgBase tree: the root's Value is the current language, each
 * child is a string name, and each grandchild pairs a language Name with the translated text in
 * its Value. The constructor builds a one-entry default table, then replaces it with
 * "Language.prisatro" if CMgrProject loads that file. Static fnGet sends lookups to the shared
 * Instance, whose fnGetCurString falls back to the key itself. The insert, update and delete
 * methods change only memory; fnSetCurLanguage is the one caller of fnToFile here.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CLanguage
    {
        //////////////////////////////////////////////////////////////////////////
        public static CLanguage Instance = new CLanguage();
        public static string fnGet(string strName)
        {
            return Instance.fnGetCurString(strName);
        }
        /// <summary>
        /// Cached current language that fnGetCurString compares against; fnGetCurLanguage and
        /// fnSetCurLanguage refresh it from the table.
        /// </summary>
        protected string  m_csLanguage = "";
        //文本格式：xstr索引名，目标别语言，目标别语言文本，目标别语言文本，目标别语言文本
        private CCfgBase m_cfgDefault = new CCfgBase();

        public CLanguage()
        {
            m_cfgDefault.fnClear();
            m_cfgDefault.Name = "Language";
            m_cfgDefault.Value = "中文";
            // Default table: one string name with entries for three languages.
            CCfgBase cfgName = new CCfgBase("语言选择", "");
                cfgName.fnSetValue("中文", "语言选择");
                cfgName.fnSetValue("English", "Language");
                cfgName.fnSetValue("한국어", "언어");             
            m_cfgDefault.SubNodes.Add(cfgName);
			
            // A loaded file replaces the default, and m_csLanguage is copied after the load so it
            // takes the file's current language.
            fnFromFile();
            m_csLanguage = m_cfgDefault.Value;
        }
		//////////////////////////////////////////////////////////////////////////
		public bool  fnFromFile()
        {
            // A null result keeps the default table, and the method reports success either way.
            CCfgBase cfg = CMgrProject.fnFromFile("Language.prisatro");
            if(null != cfg)
            {
                m_cfgDefault = cfg;
            }
            return true;
        }
        public bool  fnToFile()
        {
            // Success means CMgrProject.fnToFile returned a non-null result.
            return CMgrProject.fnToFile(m_cfgDefault, "Language.prisatro") != null;
        }
        //////////////////////////////////////////////////////////////////////////
        //设置语言
        public void fnSetCurLanguage(string csLanguage)
        {
            m_csLanguage = csLanguage;
            m_cfgDefault.Value = csLanguage;
            fnToFile();
        }
        public  string fnGetCurLanguage()
        {
            m_csLanguage = m_cfgDefault.Value;
            return m_csLanguage;
        }

        //////////////////////////////////////////////////////////////////////////
        //获取语言种类
        public List<string> fnGetLangNames()
        {
            List<string> listString = new List<string>();
            // Language names come from the first string entry's children, which assumes every
            // entry lists the same languages; an empty table gives an empty list.
            if (m_cfgDefault.SubNodes.Count > 0)
            {
                foreach (CCfgBase lang in m_cfgDefault.SubNodes[0].SubNodes)
                {
                    listString.Add(lang.Name);
                }
            }
            return listString;
        }
        //获取string name
        public List<string> fnGetStringNames()
        {
            List<string> listString = new List<string>();
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                listString.Add(str.Name);
            }
            return listString;
        }
        //获取某个 string name的 所有语言
        public List<string> fnGetStringValue(string csStrName)
        {
            List<string> listString = new List<string>();
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                if (str.Name == csStrName)
                {
                    foreach (CCfgBase lang in str.SubNodes)
                    {
                        // Only texts are returned, in child order; pairing them with
                        // fnGetLangNames depends on each entry keeping the same order.
                        listString.Add(lang.Value);
                    }
                    break;
                }
            }
            return listString;
        }

        //插入语言
        public bool fnInsertLanguage(string csLanguage)
        {
            // Every string entry gets an empty text for the new language through fnSetValue.
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                str.fnSetValue(csLanguage, "");
            }
            return true;
        }
        //删除语言
        public bool fnDeleteLanguage(string csLanguage)
        {
            // At most one matching child is removed per entry; the break leaves the loop before
            // the altered list is enumerated again, which would throw.
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                foreach (CCfgBase lang in str.SubNodes)
                {
                    if (lang.Name == csLanguage)
                    {
                        str.SubNodes.Remove(lang);
                        break;
                    }
                }
            }
            return true;
        }
        //插入string name
        public bool fnInsertString(string csName)
        {
            // The new entry gets an empty text for each language in the first entry. A duplicate
            // name is added as a second entry, and name lookups find only the first one.
            List<string> listString = fnGetLangNames();
            CCfgBase strNew = new CCfgBase(csName, "");
            foreach(string strLang in listString)
            {
                strNew.fnSetValue(strLang, "");
            }
            m_cfgDefault.SubNodes.Add(strNew);
            return true;
        }
        //更新string name/语言
        public bool fnUpdateString(string csName, string csLang, string csValue)
        {
            // Only the first entry with that name is updated; true is returned even when none
            // matches.
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                if (str.Name == csName)
                {
                    str.fnSetValue(csLang, csValue);
                    return true;
                }
            }
            return true;
        }
        //删除string name
        public bool fnDeleteString(string csName)
        {
            // The return right after Remove stops the enumeration of the list that was just
            // changed.
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                if (str.Name == csName)
                {
                    m_cfgDefault.SubNodes.Remove(str);
                    return true;
                }
            }
            return true;
        }
        //更新string name/语言
        public bool fnChangeStringName(string csOrig, string csNew)
        {
            foreach (CCfgBase strOld in m_cfgDefault.SubNodes)
            {
                if (strOld.Name == csOrig)
                {
                    strOld.Name = csNew;
                    return true;
                }
            }
            return true;
        }

        //获取当前设置语言下某 string 的描述
        public string fnGetCurString(string csName)
        {
            foreach (CCfgBase str in m_cfgDefault.SubNodes)
            {
                if (str.Name == csName)
                {
                    foreach (CCfgBase lang in str.SubNodes)
                    {
                        if (lang.Name == m_csLanguage)
                        {
                            // An empty translation falls back to the key, so "Save" with no text
                            // in the current language returns "Save".
                            return lang.Value == "" ? csName : lang.Value;
                        }
                    }
                }
            }
            return csName;
        }
    }
}
