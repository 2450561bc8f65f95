/*
 * Finds extension assemblies beside the executable and turns each one into an IExtern through
 * IExtern.fnLoad. The loaded list is then attached to this object as children.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using TorvaNor;

namespace TorvaNor
{
    public class CMgrExtern : CBase  
    {
        /// <summary>
        /// 加载全部扩展
        /// </summary>
        public List<IExtern> fnLoadAll()
        {
            List<IExtern> szExterns = new List<IExtern>();
            DirectoryInfo theFolder = new DirectoryInfo(Application.StartupPath);
            FileInfo[] szFiles = theFolder.GetFiles("*.dll");
            for (int i = 0; i < szFiles.Length; i++)
            {
                // A DLL that fails to load or lacks the expected entry type gives null and is
                // skipped. The order follows GetFiles.
                IExtern ex = IExtern.fnLoad(szFiles[i].FullName);
                if (null != ex)
                {
                    szExterns.Add(ex);
                    ex.Date = szFiles[i].LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }

            return szExterns;
        }

        /// <summary>
        /// 加载扩展
        /// </summary>
        /// <param name="path"></param>
        public void fnLoad(List<IExtern> path)
        {
            for (int i = 0; i < path.Count; i++)
            {
                fnAddChild(path[i]);
            }
        }
    }
}
