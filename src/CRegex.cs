/*
 * Wraps Regex so that any failure gives an empty result instead of an exception: fnGrep collects
 * every non-empty match, fnSearch the groups of the first match and fnReplace the replaced text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TorvaNor
{
    public class CRegex
    {
        /// <summary>
        /// An invalid pattern or null input is caught and the list built so far is returned, empty
        /// in those cases. Example: "a,,b" with "[^,]+" gives "a" and "b".
        /// </summary>
        public static List<string> fnGrep(string Src, string Reg)
        {
            List<string> lstRes = new List<string>();
            try
            {
                Regex rg = new Regex(Reg);
                MatchCollection match = rg.Matches(Src);
                foreach (Match item in match)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        lstRes.Add(item.Value);
                    }
                }
            }
            catch (Exception ){ }
            return lstRes;
        }

        /// <summary>
        /// Group 0, the whole match, comes first.
        /// </summary>
        public static List<string> fnSearch(string Src, string Reg)
        {
            List<string> lstRes = new List<string>();
            try
            {
                Regex rg = new Regex(Reg);
                Match match = rg.Match(Src);
                foreach (Group item in match.Groups)
                {
                    lstRes.Add(item.Value);
                }
            }
            catch (Exception ) { }
            return lstRes;
        }

        /// <summary>
        /// Returns "" on any exception, so a failure looks the same as input that became empty.
        /// </summary>
        public static string fnReplace(string Src ,string Reg ,string strNew)
        {
            try
            {
                Regex rg = new Regex(Reg);
                return rg.Replace(Src, strNew);
            }
            catch (Exception ) { }
            return "";
        }
    }
}
