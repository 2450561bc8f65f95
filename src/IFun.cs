/*
 * Base class for runnable functions: subclasses override fnExecute for a list of name/value
 * parameters, fnCopy and fnGetDefaultCfg. fnStop only sets m_bStop. fnDelay waits in 100 ms steps
 * while m_bPause is set, then sleeps the requested time. fnGetTick subtracts m_dwPauseTime, so it
 * is meant to hold pause length in DateTime ticks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace TorvaNor
{
    public class IFun: CBase
    {
        public int  m_menuID;
        public bool m_bStop;
        public bool m_bPause;
        public long m_dwPauseBegin = 0; 
        public long m_dwPauseTime = 0;

        public CCfgBase  m_default = new CCfgBase();
        public IFun()
        {

        }
        public virtual CCfgBase  fnGetDefaultCfg() { return m_default; }
        public virtual bool fnExecute(List<CCfgBase> listParam) { return false; }
        public virtual void fnStop() { m_bStop = true; }
        public virtual IFun fnCopy() { return null; }

        /// <summary>
        /// Milliseconds since the clock epoch minus accumulated pause time.
        /// </summary>
        public virtual long fnGetTick()
        {
            // The subtraction happens before the division, so m_dwPauseTime is in 100-ns ticks; 2
            // s of pause (20,000,000 ticks) lowers the result by 2000.
            return (DateTime.Now.Ticks - m_dwPauseTime) / TimeSpan.TicksPerMillisecond;
        }
        public virtual void fnDelay(int iMillSec)
        {
            while (m_bPause)
            {
                System.Threading.Thread.Sleep(100);
            }
            System.Threading.Thread.Sleep(iMillSec);
        }
        /// <summary>
        /// The first parameter whose Name matches wins; sDefault is returned when none does.
        /// </summary>
        public string fnGetValueByName(List<CCfgBase> lParam, string sName, string sDefault = "")
        {
            for (int i = 0; i < lParam.Count; i++)
            {
                if (lParam[i].Name == sName)
                {
                    return lParam[i].Value;
                }
            }
            return sDefault;
        }
    }
}
