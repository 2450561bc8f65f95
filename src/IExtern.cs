/*
 * Base type for extensions, together with the loader that creates them. fnLoad loads an assembly
 * from a file and instantiates its PRISATRO.StdApi type. The public fields hold descriptive data,
 * of which CMgrExtern sets Date.
 */
using System;
using System.Reflection;

namespace TorvaNor
{
    public class IExtern : CBase 
    {  
        public string Name = "";
        public bool Enable = false;
        public String Path = "";
        public String Version = "";
        public String Description = "";
        public String Date = "";

        public IExtern()
        {
            this.Name = "";
            this.Path = "";
            this.Version = "";
            this.Description = "";
            this.Date = "";
        }

        /// <summary>
        /// 加载扩展
        /// </summary>
        /// <param name="strPath">路径</param>
        public static IExtern fnLoad(string strPath)
        {
            Assembly asm = null;
            try
            {
                // Files that are not .NET assemblies throw here and also end in null.
                asm = System.Reflection.Assembly.LoadFile(strPath);

                //生成一个T类实例
                Type type = asm.GetType("PRISATRO.StdApi");
                if (null == type)
                {
                    return null;
                }
                // The type needs a public parameterless constructor and must derive from IExtern.
                // Otherwise the exception is caught and null is returned.
                IExtern ex = (IExtern)Activator.CreateInstance(type); 
                if (null != ex)
                {                    
                    return ex;
                }
            }
            catch (System.Exception)
            {
               return null;
            }

            return null;
        }
    }
}
