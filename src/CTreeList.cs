/*
 * Shows a CCfgBase config tree in a read-only DataGridView as an indented, foldable list. Each
 * CDataGridRow mirrors one config node and keeps its parent in mpParent and its child rows in
 * mlSubRow, even while those rows are out of the grid. Expanding inserts child rows just below
 * their parent, and collapsing removes them. Left clicks open an editor chosen by the node's
 * edit-type attributes. Right clicks open a menu whose items create, insert, delete, fold or run
 * nodes, consulting the owner through fnUploadMessage. fnSetCfg must run first, since the rows all
 * grow from the top row it adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;


namespace TorvaNor
{
    public class CTreeList :CBaseUI
    {
        /// <summary>
        /// Root config set by fnSetCfg; fnGetCfg falls back to a new CCfgBase built from it when no
        /// top-level row exists.
        /// </summary>
        protected CCfgBase mcfgShow = null;
        private ITreeListCellClick m_iCellClicked = null; //增加对外的的 响应事件

        private ContextMenuStrip mrcMenu = new ContextMenuStrip();
        private DataGridView mGrid = new DataGridView();
        /// <summary>
        /// One shared editor per ELEditType, filled by fnInitEditor; the same control is moved over
        /// whichever cell is clicked.
        /// </summary>
        private Dictionary<ELEditType,IEditControl> mdEdit = new Dictionary<ELEditType,IEditControl>();
        /// <summary>
        /// Holds the copied row's config object itself; fnInsertCfg builds a new CCfgBase from it
        /// only at insert time, so it takes the state the config has then.
        /// </summary>
        private CCfgBase mcfgCopy = null;
        public CTreeList()
        {
            mGrid.AllowUserToAddRows = false;
            mGrid.AllowUserToDeleteRows = false;
            mGrid.ReadOnly = true;
            mGrid.RowHeadersVisible = false;
            mGrid.Dock = DockStyle.Fill;
            mGrid.MultiSelect = false;
            Controls.Add(mGrid);

            // Single and double clicks share one handler, which tells them apart by e.Clicks.
            mGrid.CellMouseClick += new DataGridViewCellMouseEventHandler(OnCellMouseClick);
            mGrid.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(OnCellMouseClick);

            fnInitEditor();
        }

        public void fnSetCellClicked(ITreeListCellClick iCellClicked)
        {
            this.m_iCellClicked = iCellClicked;
        }
        public void fnSetHeader(string[] header)
        {
            mGrid.Columns.Clear();
            foreach(var item in header)
            {
                mGrid.Columns.Add(item, item);
            }
            // Sorting is turned off because the tree depends on child rows staying directly below
            // their parent.
            foreach (DataGridViewColumn item in mGrid.Columns)
            {
                item.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }

        public void fnResizeHeader()
        {
            foreach (DataGridViewColumn item in mGrid.Columns)
            {
                // Integer division: three columns in a 301-pixel grid get 100 pixels each. With no
                // columns the loop body never runs, so nothing divides by zero.
                item.Width = mGrid.Width / mGrid.Columns.Count;
            }
        }

        public void fnSetCfg(CCfgBase cfg)
        {
            Type dgvType = mGrid.GetType();
            // DoubleBuffered is protected, so it is set on the grid through reflection.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(mGrid, true, null);
            mcfgShow = cfg;
            fnSetHeader(new string[] { "Name", "Value", "Descript" });

            // fnShowCfg builds the whole row subtree, but only this top row enters the grid, and
            // its children appear on expansion. Existing rows are not cleared, so a second call
            // adds another top-level row.
            CDataGridRow rowItem = new CDataGridRow(this);
            rowItem.fnShowCfg(null, null, mcfgShow);
            mGrid.Rows.Add(rowItem);
            
        }


        /// <summary>
        /// 更新 已经在 顶层的cfg
        /// </summary>
        public void fnUpdateCfg()
        {
            // Only rows now in the grid are refreshed; rows of collapsed children keep their old
            // cell text.
            for (int i = 0; i < mGrid.Rows.Count; i++)
            {
                CDataGridRow row = (CDataGridRow)mGrid.Rows[i];
                row.Cells[0].Value = row.mcfg.Name;
                row.Cells[1].Value = row.mcfg.Value;
                row.Cells[2].Value = row.mcfg.Descript;
            }
        }

        public CCfgBase fnGetSelectedCfg()
        {
            if (mGrid.SelectedCells.Count > 0)
            {
                return ((CDataGridCell)mGrid.SelectedCells[0]).mpCurCfg;
            }
            return null;
        }

        /// <summary>
        /// With no row, rebuilds the whole tree from the top-level row; with a row, copies its
        /// config and rebuilds the children from mlSubRow, so the result follows the rows rather
        /// than the live config children.
        /// </summary>
        public CCfgBase fnGetCfg(CDataGridRow row = null)
        {
            CCfgBase cfg=null;
            if (row == null) //取出所有的Cfg
            {
                // If no row lacks a parent, this childless CCfgBase built from mcfgShow is
                // returned; if several rows lack one, the last one found wins.
                cfg = new CCfgBase(this.mcfgShow);
                cfg.SubNodes.Clear();
                for (int i = 0; i < mGrid.Rows.Count; i++)
                {
                    CDataGridRow tmpRow = (CDataGridRow)mGrid.Rows[i];
                    if (tmpRow.mpParent == null)
                    {
                        cfg = this.fnGetCfg(tmpRow);
                    }
                }
            }
            else //取出Row的子集Cfg
            {
                cfg = new CCfgBase(row.mcfg);
                cfg.SubNodes.Clear();
                for (int i = 0; i < row.mlSubRow.Count; i++)
                {
                    CDataGridRow sub = row.mlSubRow[i];
                    cfg.SubNodes.Add(new CCfgBase(this.fnGetCfg(sub)));
                }
            }
            return cfg;
        }

        /// <summary>
        /// Seven editors are built, one per edit type. Each goes through fnAddChild, into mdEdit
        /// and into the grid's controls so it can be laid over a cell. Dictionary.Add throws on a
        /// repeated key, so each type appears only once.
        /// </summary>
        protected void fnInitEditor()
        {
            CEditText editText = new CEditText();
            fnAddChild(editText);
            this.mdEdit.Add(ELEditType.Text, editText);//将编辑控件加入到Form和Dict中
            mGrid.Controls.Add(editText);

            CEditMenu editMenu = new CEditMenu();
            fnAddChild(editMenu);
            this.mdEdit.Add(ELEditType.Menu, editMenu);
            mGrid.Controls.Add(editMenu);

            CEditRadio editRadio = new CEditRadio();
            fnAddChild(editRadio);
            mdEdit.Add(ELEditType.Radio, editRadio);
            mGrid.Controls.Add(editRadio);

            CEditFile editInputFile = new CEditFile(ELEditType.InputFile);
            fnAddChild(editInputFile);
            this.mdEdit.Add(ELEditType.InputFile, editInputFile);
            mGrid.Controls.Add(editInputFile);

            CEditFile editOutputFile = new CEditFile(ELEditType.OutputFile);
            fnAddChild(editOutputFile);
            this.mdEdit.Add(ELEditType.OutputFile, editOutputFile);
            mGrid.Controls.Add(editOutputFile);

            CEditFile editFolder = new CEditFile(ELEditType.Folder);
            fnAddChild(editFolder);
            this.mdEdit.Add(ELEditType.Folder, editFolder);
            mGrid.Controls.Add(editFolder);

            CEditColor editColor = new CEditColor();
            fnAddChild(editColor);
            this.mdEdit.Add(ELEditType.Color, editColor);
            mGrid.Controls.Add(editColor);
        }

        /// <summary>
        /// Maps the cell to an editor. Column 0 reads NameEditType, 1 reads ValueEditType and 2
        /// reads DescEditType; other columns or unmatched attribute text give null. Example:
        /// ValueEditType "Color" on column 1 gives the colour editor on a single click. On a double
        /// click that editor is hidden and the text editor is returned instead.
        /// </summary>
        protected CBaseUI fnGetControlByCell(int iRow, int iCol , int iClicks)
        {
            CDataGridRow row = (CDataGridRow)mGrid.Rows[iRow];

            string cellType = "";
            switch (iCol)
            {
                case 0:
                    cellType = row.mcfg.fnGetAttribute("NameEditType");
                    break;
                case 1:
                    cellType = row.mcfg.fnGetAttribute("ValueEditType");
                    break;
                case 2:
                    cellType = row.mcfg.fnGetAttribute("DescEditType");
                    break;
                default:
                    return null;
            }

            // Matches the attribute text to enum names from Text up to End; a type that is
            // missing from mdEdit would throw here.
            for (ELEditType iType = ELEditType.Text; iType < ELEditType.End; iType++)
			{
                if (cellType == iType.ToString())
                {
                    if (iClicks == 1) //1. 双击IFile会出现两个 文件选择界面  2. 单击的时候才触发文件浏览器   
                    {
                        return this.mdEdit[iType];
                    }
                    else
                    {
                        this.mdEdit[iType].fnShow(false);
                        return this.mdEdit[ELEditType.Text];
                    }	 
                }
			}
            
         return null;
        }

        /// <summary>
        /// Appends a new CCfgBase built from cfg to the row's config and a matching row, linked
        /// both ways, to mlSubRow. The new row reaches the grid only if the parent is expanded.
        /// </summary>
        public void fnCreateSubCfg(CDataGridRow row, CCfgBase cfg)
        {
            CCfgBase subCfg = new CCfgBase(cfg);
            row.mcfg.fnAddNode(subCfg);

            CDataGridRow subRow = new CDataGridRow(this);
            subRow.fnShowCfg((CDataGridCell)row.Cells[0], null, subCfg);
            row.mlSubRow.Add(subRow);
            subRow.mpParent = row;

            int iRow = row.Index;
            fnShowCreateCfg(row, ref iRow);
        }

        /// <summary>
        /// Walks an expanded row's children in display order, advancing iIndex once per child. It
        /// recurses into children already shown so their visible descendants count too, and a child
        /// not in the grid is inserted at the current index. Example: parent at 3 with shown
        /// children A and B, where A is expanded with one shown child: A is 4, its child 5, B 6,
        /// and a new last child goes in at 7.
        /// </summary>
        public void fnShowCreateCfg(CDataGridRow row, ref int iIndex)
        {
            if (row.mbExpand)
            {
                foreach (CDataGridRow subRow in row.mlSubRow)
                {
                    iIndex = iIndex + 1;
                    if (mGrid.Rows.Contains(subRow))
                    {
                        fnShowCreateCfg(subRow, ref iIndex);
                    }
                    else
                    {
                        mGrid.Rows.Insert(iIndex, subRow);
                    }
                }
            }
        }

        /// <summary>
        /// Puts a new CCfgBase built from cfg just before row among the parent's child rows, and
        /// into the grid at row's index, which pushes row down by one. row needs a parent: for a
        /// top-level row the mpParent access throws.
        /// </summary>
        public void fnInsertCfg(CDataGridRow row, CCfgBase cfg)
        {
            CCfgBase subCfg = new CCfgBase(cfg);
            CDataGridRow subRow = new CDataGridRow(this);
            subRow.fnShowCfg((CDataGridCell)row.mpParent.Cells[0], (CDataGridCell)row.Cells[0], subCfg);
            for (int i = 0; i < row.mpParent.mlSubRow.Count; i++)
            {
                if (row.mpParent.mlSubRow[i] == row)
                {
                    row.mpParent.mlSubRow.Insert(i, subRow);
                    row.mpParent.mcfg.fnAddNode(subCfg,row.mcfg);
                    subRow.mpParent = row.mpParent;
                    break;
                }
            }
            mGrid.Rows.Insert(row.Index, subRow);
        }

        /// <summary>
        /// Collapses the row first so its visible descendants leave the grid too, then detaches it
        /// from the parent's config and child list. A top-level row only leaves the grid.
        /// </summary>
        public void fnDeleteCfg(CDataGridRow row)
        {
            int index = 0;
            fnExpand(row,false,ref index);
            mGrid.Rows.Remove(row);
            if (row.mpParent != null)
            {
                row.mpParent.mcfg.fnRemoveNode(row.mcfg);
                row.mpParent.mlSubRow.Remove(row);
            }
        }

        protected void OnCellMouseClick(object obj, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1) return;

            CDataGridRow curRow = (CDataGridRow)mGrid.Rows[e.RowIndex];
            CDataGridCell cell = (CDataGridCell)curRow.Cells[e.ColumnIndex];
            if (this.m_iCellClicked != null)
            {
                this.m_iCellClicked.fnTreeListCellClick(cell,e);
            }
            if (e.Button == MouseButtons.Left )
            {
                // The flag is flipped before fnExpand, whose expand branch acts only when the row
                // is already marked expanded.
                if (e.ColumnIndex == 0 && cell.fnIsPtInExpand(e.Location))
                {
                    curRow.mbExpand = !curRow.mbExpand;
                    int iRow = e.RowIndex;
                    fnExpand(curRow, curRow.mbExpand, ref iRow);
                }
                else
                {
                    Rectangle rc = cell.fnGetEditorRect();
                    CBaseUI editControl = fnGetControlByCell(e.RowIndex, e.ColumnIndex, e.Clicks);
                    if (editControl != null)
                    {
                        editControl.Bounds = rc;
                        editControl.Tag = cell;
                        editControl.fnShow(true);
                        editControl.Focus();
                    }
                    else if(e.Clicks==2)
                    {
                        int index = e.RowIndex;
                        curRow.mbExpand = !curRow.mbExpand;
                        fnExpand(curRow, curRow.mbExpand, ref index);
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                fnPopupRClicked(curRow);
            }
        }

        /// <summary>
        /// 控制树形Tree List菜单的折叠与挂起
        /// </summary>
        public void fnExpand(CDataGridRow row ,bool bExpand , ref int iIndex)
        {
            // Expanding inserts each child missing from the grid at the next index and recurses
            // with the child's own flag, so children left expanded bring their rows back too.
            // Example: row at 2 with children A and B, where A is expanded with child A1: A goes
            // in at 3, A1 at 4, B at 5.
            if (row.mbExpand && bExpand)
            {
                foreach (var item in row.mlSubRow)
                {
                    iIndex = iIndex + 1;
                    if (!this.mGrid.Rows.Contains(item))
                    {
                        this.mGrid.Rows.Insert(iIndex, item);
                        fnExpand(item, item.mbExpand,ref iIndex);
                    }
                }
            }
            else if (!bExpand) //已经折叠和收起
            {
                // Collapsing removes every visible descendant but leaves their mbExpand flags
                // alone, so the next expand restores the same nested layout.
                foreach (var item in row.mlSubRow)
                {
                    if (this.mGrid.Rows.Contains(item))
                    {
                        this.mGrid.Rows.Remove(item);
                        fnExpand(item, bExpand,ref iIndex);        
                    }
                }    
            }
        }

        /// <summary>
        /// Sets mbExpand on the row and its whole subtree. When expanding, rows missing from the
        /// grid go in at the next index, and a row already shown resets the index to its own
        /// position so its children follow it. When collapsing, the row reached with index 0 is
        /// kept and every row reached with a larger index is removed. The collapse menu item passes
        /// 0, so the clicked row stays while each descendant, reached with 1 or more, goes.
        /// </summary>
        public void fnExpandAll(CDataGridRow row, bool bExpand, ref int iIndex)
        {
            row.mbExpand = bExpand;
            if (bExpand)
            {
                if (!this.mGrid.Rows.Contains(row)) 
                {
                    iIndex = iIndex + 1;
                    this.mGrid.Rows.Insert(iIndex, row);
                }
                else
                {
                    iIndex = row.Index;
                }
                foreach (var item in row.mlSubRow)
                {
                    fnExpandAll(item, bExpand,ref iIndex);
                }
            }
            else
            {
                if (iIndex != 0) {
                    if (this.mGrid.Rows.Contains(row))
                    {
                        this.mGrid.Rows.Remove(row);
                    }
                }
                foreach (var item in row.mlSubRow)
                {
                    iIndex = iIndex + 1;
                    fnExpandAll(item, bExpand,ref iIndex);
                }
            }
        }
        /// <summary>
        /// Menu text is the row's RClickMenu attribute, followed after a comma by any text the
        /// owner returns for RClickBegin; null means the attribute alone. fnGrep splits on commas
        /// and drops empty pieces, so "A,B" plus "C" gives items A, B and C. Each item carries the
        /// row in Tag.
        /// </summary>
        protected void fnPopupRClicked(CDataGridRow row)
        {
            CDataGridCell curTestCell = (CDataGridCell)row.Cells[0];
            string strMenu = (string)fnUploadMessage("RClickBegin", curTestCell.mpCurCfg);
            if (strMenu == null)
            {
                strMenu = curTestCell.mpCurCfg.fnGetAttribute("RClickMenu");
            }
            else
            {
                strMenu = curTestCell.mpCurCfg.fnGetAttribute("RClickMenu") +"," +strMenu;
            }
            List<string> lstMenu = CRegex.fnGrep(strMenu, "[^,]+");
            mrcMenu.Items.Clear();
            foreach (var item in lstMenu)
            {
                ToolStripMenuItem rMenu = new ToolStripMenuItem(item);
                rMenu.Tag = row;
                rMenu.Click += new EventHandler(fnRClicked);
                mrcMenu.Items.Add(rMenu);
            }
            Point pt = Control.MousePosition;
            pt.Offset(2, 0);
            mrcMenu.Show(pt);
        }

        /// <summary>
        /// Dispatches on the exact item text, so RClickMenu labels must match these strings. Any
        /// other label goes to the owner as RClickNewItems, and a config it returns becomes a new
        /// last child.
        /// </summary>
        protected void fnRClicked(object obj, EventArgs e)
        {
            ToolStripMenuItem rMenu = (ToolStripMenuItem)(obj);
            CDataGridRow curRow = (CDataGridRow)rMenu.Tag;
            CDataGridCell curTestCell = (CDataGridCell)curRow.Cells[0];
            if (rMenu.Text == "新建(&N)")
            {
                CCfgBase newSubNode = (CCfgBase)fnUploadMessage("RClickNew", curTestCell.mpCurCfg,rMenu.Text);
                if (newSubNode != null)
                {
                    fnCreateSubCfg(curRow, newSubNode);
                }
            }
            else if (rMenu.Text == "删除(&D)")
            {
                fnDeleteCfg(curRow);
            }
            else if (rMenu.Text == "展开(&X)")
            {
                int iRow = curRow.Index;
                fnExpandAll(curRow, true, ref iRow);
            }
            else if (rMenu.Text == "收缩(&O)")
            {
                int iRow = 0;
                fnExpandAll(curRow, false, ref iRow);
            }
            else if (rMenu.Text == "拷贝(&C)")
            {
                this.mcfgCopy = curRow.mcfg; 
            }
            else if (rMenu.Text == "插入(&I)")
            {
                // Insert needs a copied config whose PropertType attribute equals this row's.
                if (this.mcfgCopy != null && curRow.mcfg.fnGetAttribute("PropertType") == this.mcfgCopy.fnGetAttribute("PropertType")) 
                {
                    fnInsertCfg(curRow, this.mcfgCopy);
                }	
            }
            else if (rMenu.Text == "运行(&R)")
            {
                fnUploadMessage("RClickRun", curTestCell.mpCurCfg);//此时的CuTestCell 是Cell[0]
            }
            else if (rMenu.Text == "停止(&S)")
            {
                fnUploadMessage("RClickStop", curTestCell.mpCurCfg);//此时的CuTestCell 是Cell[0]
            }
            else
            {
                CCfgBase newSubNode = (CCfgBase)fnUploadMessage("RClickNewItems", curTestCell.mpCurCfg,rMenu.Text);
                if (newSubNode != null)
                {
                    fnCreateSubCfg(curRow, newSubNode);
                }
            }
        }
    }

    /// <summary>
    /// A grid row bound to one config node. mpParent and mlSubRow mirror the config tree whether or
    /// not the rows are in the grid, and mbExpand keeps the row's open state while it is hidden.
    /// </summary>
    public class CDataGridRow : DataGridViewRow
    {
        public CCfgBase mcfg ;
        public CDataGridRow mpParent=null;
        public bool mbExpand = false;
        public List<CDataGridRow> mlSubRow = new List<CDataGridRow>();
        public CTreeList mTreeList = null;
        public CDataGridRow(CTreeList tl)
        {
            this.mTreeList = tl;
        }

        /// <summary>
        /// Fills the name, value and description cells, all bound to cfg, then recursively builds a
        /// row for each child config without adding any to the grid. Each child's name cell gets
        /// this row's name cell as parent and the previous child's name cell as sibling, chained
        /// through the returned cell.
        /// </summary>
        public CDataGridCell fnShowCfg(CDataGridCell cParent, CDataGridCell cSib, CCfgBase cfg)
        {
            mcfg = cfg;
            CDataGridCell curCell = new CDataGridCell(cfg.Name, cfg);
            curCell.mpParent = cParent;
            curCell.mpPreSib = cSib;
            this.Cells.Add(curCell);
            this.Cells.Add(new CDataGridCell(cfg.Value, cfg));
            this.Cells.Add(new CDataGridCell(cfg.Descript, cfg));
            this.Resizable = DataGridViewTriState.False;
            CDataGridCell preSib = null;
            foreach (var subCfg in cfg.SubNodes)
            {
                CDataGridRow subRow = new CDataGridRow(mTreeList);
                subRow.mpParent = this;
                preSib = subRow.fnShowCfg(curCell, preSib, subCfg);
                this.mlSubRow.Add(subRow);
            }
            return curCell;
        }

        /// <summary>
        /// Replaces the children with rows for cfgModify's children. The description cell is
        /// refreshed from this row's own config, not from cfgModify, and the other cells are
        /// untouched. Visible descendants are collapsed out of the grid first; fnCreateSubCfg then
        /// adds a new node for each child to the config and shows it if this row is expanded.
        /// </summary>
        public void fnModify(CCfgBase cfgModify)
        {
            this.Cells[2].Value = this.mcfg.Descript;
            int index = this.Index;
            mTreeList.fnExpand(this, false, ref index);
            mlSubRow.Clear();
            mcfg.SubNodes.Clear();
            for (int i = 0; i < cfgModify.SubNodes.Count; i++)
            {
                mTreeList.fnCreateSubCfg(this, cfgModify.SubNodes[i]);
            }
        }
    }
}
