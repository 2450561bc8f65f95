/*
 * Handles a mouse click on a CDataGridCell with its WinForms event data.
 */
using System.Windows.Forms;

namespace TorvaNor
{
    public interface ITreeListCellClick
    {
        void fnTreeListCellClick(CDataGridCell cell, DataGridViewCellMouseEventArgs e);
    }
}
