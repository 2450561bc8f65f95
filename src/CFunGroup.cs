/*
 * A named group holding a list of IFun function objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CFunGroup
    {
        public string Name = "";
        public List<IFun> mListFun = new List<IFun>();
    }
}
