/*
 * Provides a non-visual node for a parent/child object tree that passes string messages with up to
 * three arguments, plus static path and folder helpers. fnAddChild links a child and sets its
 * miParent. fnUploadMessage follows miParent up to the root. The root's fnSendMessage then passes
 * the message down through the children depth-first until one returns a non-null result.
 * CBaseForm, CBasePage and CBaseUI repeat the same scheme, so any of them can sit in the same
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CBase : IBase
    {
        protected List<IBase> _child = new List<IBase>();

        #region IBase Members

        public IBase miParent
        {
            get;
            set;
        }
        public List<IBase> mlChild
        {
            get
            {
                return _child;
            }
            set
            {
                _child = value;
            }
        }
        /*
         * 方法。增加一个子对象
         * @leaf:待添加的子对象
         * 
         */
        public virtual void fnAddChild(IBase leaf)
        {
            // Duplicates are found by reference, so adding the same object twice leaves one entry
            // and does not set its parent again.
            for (int i = 0; i < mlChild.Count; i++)
            {
                if (mlChild[i] == leaf)
                {
                    return; //已经创建，无需创建
                }
            }
            mlChild.Add(leaf);
            leaf.miParent = this;
        }
        /*
        * 方法。移除一个子对象
        * @leaf:待移除的子对象
        * 
        */
        public virtual void fnRemoveChild(IBase leaf)
        {
            // Only the list entry is removed; the child keeps its miParent.
            mlChild.Remove(leaf);
        }
        /*
        * 方法。发送消息
        * @strMsg:消息
        * @obj1： 参数1
        * @obj2： 参数2
        * @obj3： 参数3
        * 
        */
        public virtual object fnSendMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            // Children are asked in list order, and the first non-null answer stops the walk, so
            // later siblings never see the message. If no child answers, the result is null.
            for (int i = 0; i < mlChild.Count; i++)
            {
                object obj = mlChild[i].fnSendMessage(strMsg, obj1, obj2, ob3);
                if (obj != null) return obj;
            }
            return null;

        }
        public virtual object fnUploadMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            // Climbing to the root before sending means a message raised anywhere reaches the
            // whole tree, including the node that raised it.
            if (this.miParent != null)
            {
                return this.miParent.fnUploadMessage(strMsg, obj1, obj2, ob3);
            }
            else
            {
                return this.fnSendMessage(strMsg, obj1, obj2, ob3);
            }
        }
        #endregion
        public static string fnGetLocalPath(string strFileName)
        {
            // Any colon is taken to mean an absolute path. "cfg\a.xml" becomes StartupPath + the
            // folder separator + "cfg\a.xml", while "D:\a.xml" is returned unchanged.
            if (strFileName.IndexOf(":") >= 0) return strFileName;
            return Application.StartupPath + System.IO.Path.DirectorySeparatorChar + strFileName;
        }
        //修改OCX中的绝对路径为相对路径，合法范围内：任一key含有启动路径则截取Startup之后的部分
        public static string fnSpliteAbsPath(string strPathName)
        {
            if (strPathName.Contains(Application.StartupPath))
            {
                // The +1 skips the separator. With StartupPath "C:\App", "C:\App\img\a.png"
                // becomes "img\a.png", and "C:\App" itself becomes "".
                int from = Math.Min(Application.StartupPath.Length + 1, strPathName.Length);
                int length = strPathName.Length - from;
                return strPathName.Substring(from, length);
            }
            else
            {
                return strPathName;
            }
        }
        public static bool fnCreateFolder(string strPath)
        {
            try
            {
                // The list from CRegex.fnGrep, taken with a pattern for runs of non-backslash
                // characters, is used as the path's segments. Each growing prefix is created in
                // turn, so "D:\a\b" creates "D:\", then "D:\a\", then "D:\a\b\".
                List<string> lpath = CRegex.fnGrep(strPath, @"[^\\]+");
                string strCreatePath = "";
                for (int i = 0; i < lpath.Count; i++)
                {
                    strCreatePath += lpath[i] + System.IO.Path.DirectorySeparatorChar;
                    System.IO.Directory.CreateDirectory(strCreatePath);//创建目录，若已存在，则不会重复创建
                }
            }
            catch (Exception e)
            {
                CLog.fnLog(e.Message);
                return false;
            }
            return true;
        }
    }


}
