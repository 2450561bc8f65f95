/*
 * Checks CTreeList, which shows a CCfgBase tree as rows of a DataGridView and edits it in place.
 * Tree exposes the grid and fakes clicks and right-click menu choices by row. Host sits above it
 * as the window does in a program, answering requests for new nodes, extra menu items and role
 * lists, and logging every message. The tests expand and collapse rows, edit values through typed
 * editors, copy and insert nodes, and check that each change lands in the CCfgBase the tree was
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TorvaNor.Tests
{
    /// <summary>
    /// The tree list as a caller's subclass sees it: the grid, and clicks and menus by row.
    /// </summary>
    class Tree : CTreeList
    {
        public DataGridView mGrid { get { return (DataGridView)Controls[0]; } }
        public CDataGridRow fnRow(int i)
        {
            return (CDataGridRow)mGrid.Rows[i];
        }
        public string fnShown()
        {
            // Row order as names, for example "Project,A,B,D" once the root is open.
            return string.Join(",", mGrid.Rows.Cast<CDataGridRow>().Select(r => r.mcfg.Name));
        }
        /// <summary>
        /// x is the offset inside the cell: 5 hits the root's expand mark in column 0, 20 hits the
        /// one a level deeper, and 60 lies past both.
        /// </summary>
        public void fnClick(int row, int col, int x = 60, int clicks = 1, MouseButtons button = MouseButtons.Left)
        {
            OnCellMouseClick(mGrid, new DataGridViewCellMouseEventArgs(col, row, x, 5, new MouseEventArgs(button, clicks, 0, 0, 0)));
        }
        public void fnMenu(int row, string text)
        {
            // Opens the menu for that row's node, then clicks the item with the given text.
            fnPopupRClicked(fnRow(row));
            Ui.fnClickMenu(this, "mrcMenu", text);
        }
        public T fnEditor<T>()
        {
            return mGrid.Controls.OfType<T>().First();
        }
    }

    /// <summary>
    /// The host window that answers the tree list's messages, as a program does.
    /// </summary>
    class Host : CBaseForm, ITreeListCellClick
    {
        public Tree mTree = new Tree();
        public List<string> mlGot = new List<string>();
        public Host(CCfgBase cfg)
        {
            mTree.Dock = DockStyle.Fill;
            Controls.Add(mTree);
            fnAddChild(mTree);
            mTree.fnSetCfg(cfg);
            // Registers Host for fnTreeListCellClick callbacks.
            mTree.fnSetCellClicked(this);
            Show();
        }
        public override object fnSendMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            // Logged as the message, then the node name (or obj1 as it is), then obj2, for example
            // "RClickRun Project ".
            mlGot.Add(strMsg + " " + (obj1 is CCfgBase ? ((CCfgBase)obj1).Name : obj1) + " " + obj2);
            if (strMsg == MsgDefine.Msg_TL_RClickNew || strMsg == MsgDefine.Msg_TL_RClickNewItems)
            {
                return new CCfgBase("New", "");
            }
            if (strMsg == MsgDefine.Msg_TL_RClickBegin)
            {
                // A string returned at RClickBegin shows up as an extra menu item, and choosing it
                // sends RClickNewItems with that text.
                return "Extra";
            }
            if (strMsg == MsgDefine.Msg_TL_EventEditBegin && (string)obj1 == "Role")
            {
                foreach (string role in User.Instance.fnGetRoleList())
                {
                    ((CCfgBase)obj2).fnSetValue(role, "");
                }
            }
            return base.fnSendMessage(strMsg, obj1, obj2, ob3);
        }
        public void fnTreeListCellClick(CDataGridCell cell, DataGridViewCellMouseEventArgs e)
        {
            mlGot.Add("cell " + cell.mpCurCfg.Name + " " + e.ColumnIndex);
        }
    }

    public class TreeListTests
    {
        /// <summary>
        /// Project{A{A1}, B{C}, D}, with every right-click menu item and one editor per value.
        /// </summary>
        static CCfgBase fnSample()
        {
            CCfgBase root = new CCfgBase("Project", "");
            CCfgBase a = root.fnSetValue("A", "1").fnSetValueEditor(ELEditType.Text);
            a.fnSetValue("A1", "").fnSetValueEditor(ELEditType.InputFile);
            // B's Menu editor takes its list from Host's answer for "Role". fnSetValueEditor
            // returns the node it marks, so C is set under B.
            root.fnSetValue("B", "Operator").fnSetValueEditor(ELEditType.Menu, "Role").fnSetValue("C", "").fnSetValueEditor(ELEditType.Radio);
            root.fnSetValue("D", "");
            // A1 and C get no menu.
            foreach (CCfgBase node in new[] { root, a, root.SubNodes[1], root.SubNodes[2] })
            {
                node.fnSetRClickMenu(RC_Menu.New, RC_Menu.Delete, RC_Menu.Copy, RC_Menu.Insert, RC_Menu.Run, RC_Menu.Stop, RC_Menu.Expand, RC_Menu.Collection);
            }
            return root;
        }

        [Fact]
        public void GridEditsLandInTheShownTree()
        {
            CCfgBase cfg = fnSample();
            using (Host host = new Host(cfg))
            {
                Tree tree = host.mTree;
                Assert.Equal("Project", tree.fnShown());
                tree.fnClick(0, 0, 5);
                // Only the root shows at first, and a click at x=5 on its name opens one level.
                Assert.Equal("Project,A,B,D", tree.fnShown());

                tree.fnClick(1, 1);
                TextBox text = tree.fnEditor<CEditText>().Controls.OfType<TextBox>().First();
                Assert.Equal("1", text.Text);
                text.Text = "42";
                tree.mGrid.Focus();
                // Leaving the editor and pumping messages commits "42" to both the config and the
                // row.
                Application.DoEvents();
                Assert.Equal("42", cfg.fnGetValue("A"));
                Assert.Equal("42", tree.fnRow(1).Cells[1].Value);

                tree.fnClick(2, 1);
                Ui.fnClickMenu(tree.fnEditor<CEditMenu>(), "mMenu", "Admin");
                // New on B appends Host's "New" node after C, and Delete on A removes A together
                // with its child.
                tree.fnMenu(2, RC_Menu.New);
                tree.fnMenu(1, RC_Menu.Delete);

                CCfgBase shown = tree.fnGetCfg();
                Assert.Equal("Project", shown.Name);
                Assert.Equal(new[] { "B", "D" }, shown.SubNodes.Select(n => n.Name));
                Assert.Equal("Admin", shown.SubNodes[0].Value);
                Assert.Equal(new[] { "C", "New" }, shown.SubNodes[0].SubNodes.Select(n => n.Name));
                // fnGetCfg gives a tree equal to the one passed in, which took every edit.
                Assert.True(shown.fnEqual(cfg));
            }
        }

        [Fact]
        public void ExpandAllPlacesRowsUnderTheirParentsAndCollapseKeepsTheRow()
        {
            using (Host host = new Host(fnSample()))
            {
                Tree tree = host.mTree;
                tree.fnClick(0, 0, 5);
                tree.fnMenu(0, RC_Menu.Expand);
                // Expand opens every level and puts each child directly under its parent.
                Assert.Equal("Project,A,A1,B,C,D", tree.fnShown());
                tree.fnMenu(3, RC_Menu.Delete);
                Assert.Equal("Project,A,A1,D", tree.fnShown());
                tree.fnMenu(0, RC_Menu.Collection);
                Assert.Equal("Project", tree.fnShown());

                tree.fnClick(0, 0, 5);
                // Reopening the root after Collection shows A closed again, and x=20 hits A's
                // deeper expand mark.
                Assert.Equal("Project,A,D", tree.fnShown());
                tree.fnClick(1, 0, 20);
                Assert.Equal("Project,A,A1,D", tree.fnShown());
                tree.fnClick(0, 0, 5);
                Assert.Equal("Project", tree.fnShown());
                int index = 0;
                tree.fnRow(0).mbExpand = true;
                // Redrawing the root with mbExpand set brings back A's open state, so A1 returns
                // under A.
                tree.fnExpand(tree.fnRow(0), true, ref index);
                Assert.Equal("Project,A,A1,D", tree.fnShown());
            }
        }

        [Fact]
        public void CopyInsertsBeforeTheRowOnlyForTheSamePropertyType()
        {
            CCfgBase cfg = fnSample();
            using (Host host = new Host(cfg))
            {
                Tree tree = host.mTree;
                tree.fnClick(0, 0, 5);
                tree.fnMenu(3, RC_Menu.Copy);
                // D copied from row 3 and inserted at B on row 2 lands before B as a separate
                // node, both in the grid and in the config.
                tree.fnMenu(2, RC_Menu.Insert);
                Assert.Equal("Project,A,D,B,D", tree.fnShown());
                Assert.Equal(new[] { "A", "D", "B", "D" }, cfg.SubNodes.Select(n => n.Name));
                Assert.NotSame(cfg.SubNodes[1], cfg.SubNodes[3]);

                cfg.SubNodes[0].fnSetAttribute(MsgDefine.Msg_Cfg_PropertType, "Group");
                // Once A is of type "Group", the D copy no longer matches A's type, and nothing is
                // inserted.
                tree.fnMenu(1, RC_Menu.Insert);
                Assert.Equal("Project,A,D,B,D", tree.fnShown());

                tree.fnMenu(1, RC_Menu.Copy);
                tree.fnMenu(2, RC_Menu.Insert);
                Assert.Equal("Project,A,D,B,D", tree.fnShown());
                // A copy of A goes in only at A itself, the one row of the same type.
                tree.fnMenu(1, RC_Menu.Insert);
                Assert.Equal("Project,A,A,D,B,D", tree.fnShown());
            }
        }

        [Fact]
        public void MenuItemsAskTheHost()
        {
            using (Host host = new Host(fnSample()))
            {
                Tree tree = host.mTree;
                tree.fnMenu(0, RC_Menu.Run);
                tree.fnMenu(0, RC_Menu.Stop);
                tree.fnMenu(0, "Extra");
                Assert.Contains("RClickRun Project ", host.mlGot);
                Assert.Contains("RClickStop Project ", host.mlGot);
                Assert.Contains("RClickNewItems Project Extra", host.mlGot);
                Assert.Equal("Project", tree.fnShown());
                // The host's node is appended to the tree, but no row appears until the root is
                // reopened.
                Assert.Equal("New", tree.fnGetCfg().SubNodes[3].Name);
                tree.fnClick(0, 0, 5);
                Assert.Equal("Project,A,B,D,New", tree.fnShown());
            }
        }

        [Fact]
        public void CellsOpenTheEditorOfTheirType()
        {
            CCfgBase cfg = fnSample();
            using (Host host = new Host(cfg))
            {
                Tree tree = host.mTree;
                tree.fnMenu(0, RC_Menu.Expand);
                tree.fnClick(2, 1);
                // A single click on a file value reports the cell to Host with its column and
                // shows the file editor; a double click switches to the text editor.
                Assert.Contains("cell A1 1", host.mlGot);
                Assert.True(tree.fnEditor<CEditFile>().Visible);
                tree.fnClick(2, 1, 60, 2);
                Assert.True(tree.fnEditor<CEditText>().Visible);
                Assert.False(tree.fnEditor<CEditFile>().Visible);

                tree.fnClick(4, 1);
                Ui.fnClickMenu(tree.fnEditor<CEditRadio>(), "mMenu", "True");
                // Choosing True in the radio editor writes it to C.
                Assert.Equal("True", cfg.SubNodes[1].SubNodes[0].Value);

                tree.fnClick(5, 0, 60, 2);
                Assert.True(tree.fnEditor<CEditText>().Visible);
                tree.fnClick(5, 1, 60, 2);
                // Double-clicking D's value leaves the rows alone, while a double click in column
                // 2 of A closes A.
                Assert.Equal("Project,A,A1,B,C,D", tree.fnShown());
                tree.fnClick(1, 2, 60, 2);
                Assert.Equal("Project,A,B,C,D", tree.fnShown());

                cfg.SubNodes[2].Value = "changed";
                tree.fnUpdateCfg();
                // fnUpdateCfg rewrites the shown values from the tree, so D's row shows the
                // changed value.
                Assert.Equal("changed", tree.fnRow(4).Cells[1].Value);
                tree.mGrid.CurrentCell = tree.fnRow(4).Cells[1];
                // fnGetSelectedCfg returns the node of the current cell's row.
                Assert.Same(cfg.SubNodes[2], tree.fnGetSelectedCfg());

                tree.fnResizeHeader();
                // fnResizeHeader splits the grid width evenly over the three columns.
                Assert.All(tree.mGrid.Columns.Cast<DataGridViewColumn>(), c => Assert.Equal(tree.mGrid.Width / 3, c.Width));
            }
        }
    }
}
