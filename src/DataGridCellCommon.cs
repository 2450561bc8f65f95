/*
 * Editor controls that a grid shows over the CDataGridCell held in their Tag, plus menu caption
 * constants. IEditControl brackets an edit: fnEntryGetSelect sends "Msg_TL_EventEditBegin" so a
 * handler can fill mcfgSelect with choices for the cell's column. fnLeaveSetValue sends
 * "Msg_TL_EventEditEnd", takes any replacement text sent back, and writes the result to the
 * config's Name, Value or Descript for columns 0, 1 and 2 and to the cell. The subclasses differ
 * in how they collect the text: a text box, a nested menu built from mcfgSelect, a True/False
 * menu, file or folder dialogs, or a colour dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace TorvaNor
{
    /// <summary>
    /// Menu captions; the &amp; marks each item's keyboard access key.
    /// </summary>
    public class  RC_Menu
    {
        public const string New = "新建(&N)";
        public const string Delete = "删除(&D)";
        public const string Copy = "拷贝(&C)";
        public const string Insert = "插入(&I)";
        public const string Run = "运行(&R)";
        public const string Stop = "停止(&S)";
        public const string Expand = "展开(&X)";
        public const string Collection = "收缩(&O)";
		public const string Show = "显示(&S)";
    }
    //////////////////////////////////////////////////////////////////////////
    public class IEditControl : CBaseUI
    {
        /// <summary>
        /// Reused for every edit: cleared by fnEntryGetSelect and then filled by the message
        /// handler.
        /// </summary>
        public CCfgBase mcfgSelect = new CCfgBase();

        protected  void  fnEntryGetSelect()
        {
            CDataGridCell cell = (CDataGridCell)Tag;
            if (cell != null)
            {
                mcfgSelect.fnClear();
                // The column picks which attribute of the config names the content type; other
                // columns send no message.
                switch (cell.ColumnIndex)
                {
                    case 0:
                        fnUploadMessage("Msg_TL_EventEditBegin", cell.mpCurCfg.fnGetAttribute("NameContentType"), mcfgSelect, cell.mpCurCfg);
                        break;
                    case 1:
                        fnUploadMessage("Msg_TL_EventEditBegin", cell.mpCurCfg.fnGetAttribute("ValueContentType"), mcfgSelect, cell.mpCurCfg);
                        break;
                    case 2:
                        fnUploadMessage("Msg_TL_EventEditBegin", cell.mpCurCfg.fnGetAttribute("DescContentType"), mcfgSelect, cell.mpCurCfg);
                        break;
                }
            }
        }
        protected string fnLeaveSetValue(string strText)
        {
            CDataGridCell cell = (CDataGridCell)Tag;

            // A non-null reply replaces the edited text; null keeps strText.
            object obj = fnUploadMessage("Msg_TL_EventEditEnd", cell.mpCurCfg, strText, cell.ColumnIndex);
            string  str = (obj == null) ? strText : obj.ToString();
            // Columns past 2 change only the cell's displayed value.
            switch(cell.ColumnIndex)
            {
                case 0:
                    cell.mpCurCfg.Name = str;
                    break;
                case 1:
                    cell.mpCurCfg.Value = str;
                    break;
                case 2:
                    cell.mpCurCfg.Descript = str;
                    break;
            }
            cell.Value = str;
            return str;
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public class CEditText : IEditControl
    {
        protected TextBox mTextBox = new TextBox();

        public CEditText()
        {
            Controls.Add(mTextBox);
            mTextBox.Dock = DockStyle.Fill;
            mTextBox.Multiline = false;
			mTextBox.Margin = new Padding(0,0,0,0);
            mTextBox.KeyDown += OnKeyDown;
            Visible = false;
        }
        public override  void fnShow(bool bShow)
        {
            base.fnShow(bShow);
            CDataGridCell cell = (CDataGridCell)Tag;
            if (cell != null)
            {
                // Loads the cell's current value and selects all of it, so typing replaces it.
                mTextBox.Text = cell.Value.ToString();
                mTextBox.SelectAll();
            }
        }
        protected override void OnLeave(EventArgs e)
        {
            // Leaving the editor commits the text through fnLeaveSetValue before hiding.
            fnLeaveSetValue(mTextBox.Text);
            Visible = false;
            base.OnLeave(e);
        }
        protected void OnKeyDown(object obj, KeyEventArgs e)
        {
            // Escape restores the text box to the cell's value and hides the editor; this handler
            // makes no commit call itself.
            if (e.KeyCode == Keys.Escape)
            {
                CDataGridCell cell = (CDataGridCell)Tag;
                mTextBox.Text = cell.Value.ToString();
                Visible = false;
            }
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public class CEditMenu : IEditControl
    {
        ContextMenuStrip mMenu = new ContextMenuStrip();
        public CEditMenu()
        {
            Visible = false;
        }
        public override void fnShow(bool bShow)
        {
            // The control stays hidden; only the popup menu appears, 2 pixels right of the mouse.
            Visible = false;
            if (bShow)
            {
                fnEntryGetSelect();

                mMenu.Items.Clear();
                fnInitMenu(mcfgSelect);

                Point pt = Control.MousePosition;
                pt.Offset(2, 0);
                mMenu.Show(pt);
            }
            else
            {
                mMenu.Hide();
            }
        }
        /// <summary>
        /// Recursive: each sub-node becomes an item and its own sub-nodes become that item's
        /// drop-down, so every item gets the click handler, including those with children.
        /// </summary>
        protected void fnInitMenu(CCfgBase cfgSelect, ToolStripMenuItem parent = null)
        {
            foreach (CCfgBase sub in cfgSelect.SubNodes)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(sub.Name);
                item.Click += fnItemClicked;
                fnInitMenu(sub, item);
                if (parent == null)
                {
                    mMenu.Items.Add(item);
                }
                else
                {
                    parent.DropDownItems.Add(item);
                }
            }
        }
        protected void fnItemClicked(object obj, EventArgs e)
        {
            CDataGridCell cell = (CDataGridCell)Tag;
            ToolStripMenuItem menu = (ToolStripMenuItem)obj;

            string str = "";
            // Walks from the clicked item up through OwnerItem, which is null at the top level,
            // building a dotted path; clicking B under A gives "A.B.", then the trailing dot is
            // cut to "A.B".
            for(; menu != null;)
            {
                str = menu.Text + "." + str;
                menu = (ToolStripMenuItem)menu.OwnerItem;
            }
            str = str.Substring(0, str.Length - 1);

            // For a "StepFun" config the path is resolved to a config through "Fun_GetCfgByName",
            // and the row is rebuilt from it before the value is stored.
            if (cell.mpCurCfg.Name == "StepFun")
            {
                CCfgBase cfgSelect = (CCfgBase)fnUploadMessage("Fun_GetCfgByName", str, null, null);
                if (null != cfgSelect)
                {
                    CDataGridRow row = (CDataGridRow)cell.OwningRow;
                    row.fnModify(cfgSelect);
                }
            }

            fnLeaveSetValue(str);
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public class CEditRadio : IEditControl
    {
        ContextMenuStrip mMenu = new ContextMenuStrip();
        public CEditRadio()
        {
            Visible = false;
        }
        public override void fnShow(bool bShow)
        {
            Visible = false;
            if (bShow)
            {
                fnInitMenu();

                Point pt = Control.MousePosition;
                pt.Offset(2, 0);
                mMenu.Show(pt);
            }
            else
            {
                mMenu.Hide();
            }
        }
        protected  void  fnInitMenu()
        {
            // Cleared first, so showing the menu again does not duplicate the two items.
            mMenu.Items.Clear();
            mMenu.Items.Add("True").Click += fnItemClicked;
            mMenu.Items.Add("False").Click += fnItemClicked;
        }
        protected void fnItemClicked(object obj, EventArgs e)
        {
            CDataGridCell cell = (CDataGridCell)Tag;
            ToolStripMenuItem menu = (ToolStripMenuItem)obj;
            // The value set here is then overwritten with whatever fnLeaveSetValue settles on.
            cell.Value = menu.Text;
            fnLeaveSetValue(menu.Text);
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public class CEditFile : IEditControl
    {
        /// <summary>
        /// Picks the dialog; types other than InputFile, OutputFile and Folder open nothing when
        /// clicked.
        /// </summary>
        ELEditType miFileType = ELEditType.Static;
        Button mbtnOpenFile = new Button();
        public CEditFile(ELEditType iFileType)
        {
            miFileType = iFileType;
            Visible = false;
            mbtnOpenFile.Dock = DockStyle.Fill;
            mbtnOpenFile.Text = "...";
            mbtnOpenFile.Click += fnClicked;
            Controls.Add(mbtnOpenFile);
        }
        public override void fnShow(bool bShow)
        {
            CDataGridCell cell = (CDataGridCell)Tag;
            Rectangle rc = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true);
            // The button covers the cell's right quarter: a cell at X 100 that is 200 wide gives X
            // 250 and width 50.
            rc.X = rc.X + rc.Width * 3 / 4;
            rc.Width = rc.Width / 4;
            Bounds = rc;
            Visible = bShow;
        }
        
        protected override void OnLeave(EventArgs e)
        {
            Visible = false;
            base.OnLeave(e);
        }
        protected void fnClicked(object obj, EventArgs e)
        {
            string strPath = null;

            if (ELEditType.InputFile == miFileType)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.InitialDirectory = System.Environment.CurrentDirectory;
                ofd.Filter = "所有文件|*.*";
                ofd.RestoreDirectory = false;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    strPath = System.IO.Path.GetFullPath(ofd.FileName);
                }
                ofd.Dispose();
            }
            else if (miFileType == ELEditType.OutputFile)
            {
                SaveFileDialog ofd = new SaveFileDialog();
                ofd.InitialDirectory = System.Environment.CurrentDirectory;
                ofd.RestoreDirectory = false;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    strPath = System.IO.Path.GetFullPath(ofd.FileName);
                }
                ofd.Dispose();
            }
            else if(miFileType == ELEditType.Folder)
            {
                FolderBrowserDialog fdd = new FolderBrowserDialog();
                fdd.SelectedPath = System.Environment.CurrentDirectory;
                if (fdd.ShowDialog() == DialogResult.OK)
                {
                    strPath = fdd.SelectedPath;
                }
                fdd.Dispose();
            }

            // A cancelled dialog leaves strPath null, and nothing is committed.
            if(strPath != null)
            {
                // The chosen path goes through CBase.fnSpliteAbsPath before it is committed.
                strPath = CBase.fnSpliteAbsPath(strPath);
                fnLeaveSetValue(strPath);
            }
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public class CEditColor : IEditControl
    {
        Button mbtnOpenFile = new Button();
        public CEditColor()
        {
            Visible = false;
            mbtnOpenFile.Dock = DockStyle.Fill;
            mbtnOpenFile.Text = "...";
            mbtnOpenFile.Click += fnClicked;
            Controls.Add(mbtnOpenFile);
        }
        public override void fnShow(bool bShow)
        {
            CDataGridCell cell = (CDataGridCell)Tag;
            Rectangle rc = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true);
            rc.X = rc.X + rc.Width * 3 / 4;
            rc.Width = rc.Width / 4;
            Bounds = rc;
            Visible = bShow;
        }

        protected override void OnLeave(EventArgs e)
        {
            Visible = false;
            base.OnLeave(e);
        }
        protected void fnClicked(object obj, EventArgs e)
        {
            CDataGridCell cell = (CDataGridCell)Tag;

            ColorDialog cd = new ColorDialog();
            if (cd.ShowDialog() == DialogResult.OK)
            {
                cell.Style.BackColor = cd.Color;
                // The colour is stored as hex ARGB, so opaque red becomes "FFFF0000" because the
                // negative int is formatted as its two's complement.
                cell.Value = cd.Color.ToArgb().ToString("X");
                fnLeaveSetValue(cell.Value.ToString());

                Visible = false;
                // Raises the leave processing directly, since closing the dialog does not move
                // focus away from the button.
                base.OnLeave(e);
            }
            cd.Dispose();
        }
    }
}
