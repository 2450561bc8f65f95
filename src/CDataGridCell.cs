/*
 * A text cell that draws column 0 as an indented tree node, with a 15-pixel indent for each level
 * of its mpParent chain. fnGetDeep finds that depth by recursion. Paint, GetPreferredSize,
 * fnGetEditorRect and fnIsPtInExpand all shift by the same amount, so the drawn text, the editor
 * and the expand hit area line up. When the node's config has sub-nodes, fnDrawLine reads the
 * owning CDataGridRow's mbExpand flag to pick a small dotted arrow, so mpCurCfg must be set before
 * a column-0 cell paints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CDataGridCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Parent cell in the tree; null marks a root, which fnGetDeep counts as depth 1.
        /// </summary>
        public CDataGridCell mpParent;
        public CDataGridCell mpPreSib;
        /// <summary>
        /// Config node shown by this cell; fnDrawLine reads its SubNodes on every column-0 paint,
        /// so it must not be null there.
        /// </summary>
        public CCfgBase mpCurCfg;

        SolidBrush mbBack = new SolidBrush(Color.White);
        /// <summary>
        /// Brush kept for the cell's lifetime; Paint resets its colour on each column-0 paint to
        /// follow selection.
        /// </summary>
        SolidBrush mbText = new SolidBrush(Color.White);
        StringFormat msfText = new StringFormat();
        /// <summary>
        /// Pixel width of one indent level; also the width of the expand hit strip and the extra
        /// padding in GetPreferredSize.
        /// </summary>
        int            miOffset = 15;

        public CDataGridCell(string strValue = "", CCfgBase cfg = null)
        {
            this.Value = strValue;
            mpCurCfg = cfg;
        }
        /// <summary>
        /// The hit strip is the miOffset-wide band just before the text, from (depth-1)*15 to
        /// depth*15; at depth 2 a cell-relative x of 15 to 29 hits, since Rectangle.Contains
        /// excludes the right edge.
        /// </summary>
        public bool  fnIsPtInExpand(Point pt)
        {
            Rectangle rc = new Rectangle();
            rc.X = (fnGetDeep() - 1) * miOffset;
            rc.Y = 0;
            rc.Width = miOffset;
            rc.Height = this.Size.Height;
            return rc.Contains(pt);
        }
        /// <summary>
        /// Only column 0 is narrowed, so the editor never covers the indent; at depth 2 X moves
        /// right by 30 and Width shrinks by 30.
        /// </summary>
        public Rectangle  fnGetEditorRect()
        {
            Rectangle rc = this.DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, true);
            if (ColumnIndex == 0)
            {
                rc.X += miOffset * fnGetDeep();
                rc.Width -= miOffset * fnGetDeep();
            }
            return rc;
        }
        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (ColumnIndex == 0)
            {
                mbBack.Color = Color.Gray;
                // The base call gets an empty value so it paints background and borders without
                // its own unindented text.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, "", "", errorText, cellStyle, advancedBorderStyle, paintParts);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Text colour follows selection state.
                mbText.Color = Selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
                msfText.Alignment = StringAlignment.Near;
                msfText.LineAlignment = StringAlignment.Center;
                msfText.FormatFlags = StringFormatFlags.NoWrap;

                // The text starts after depth*15 pixels; the expand marker is drawn in the half
                // step just before that point.
                cellBounds.X += miOffset * fnGetDeep();
                cellBounds.Width -= miOffset * fnGetDeep();
                if (value != null)
                {
                    graphics.DrawString(value.ToString(), cellStyle.Font, mbText, new RectangleF(cellBounds.Location, cellBounds.Size), msfText);
                }

                fnDrawLine(graphics, cellBounds);
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }
        
        public override void PositionEditingControl(bool setLocation, bool setSize, System.Drawing.Rectangle cellBounds, System.Drawing.Rectangle cellClip,
                                                   DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded,
                                                   bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
        }
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);
        }
        protected override void OnMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }
        /// <summary>
        /// Width is measured text plus the indent plus one more step; 40-pixel text at depth 2
        /// gives 40 + 30 + 15 = 85.
        /// </summary>
        protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            if (this.Value == null)
            {
                return base.GetPreferredSize(graphics, cellStyle, this.RowIndex, constraintSize);
            }

            graphics.PageUnit = GraphicsUnit.Pixel;
            SizeF sizef = graphics.MeasureString(this.Value.ToString(), cellStyle.Font);
            return new Size((int)sizef.Width + miOffset * fnGetDeep() + miOffset, (int)sizef.Height);
        }
        /// <summary>
        /// Counts this cell and every ancestor; the parent chain must end in a null mpParent for
        /// the recursion to stop.
        /// </summary>
        public int  fnGetDeep()
        {
            if (mpParent == null)
                return 1;
            return 1 + mpParent.fnGetDeep();
        }

        protected  void  fnDrawLine(System.Drawing.Graphics graphics, System.Drawing.Rectangle rc)
        {
            // The marker is drawn only for nodes that have children.
            if (mpCurCfg.SubNodes.Count > 0)
            {
                System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                p.DashPattern = new float[] { 1, 3 };
                p.Width = 1;
                p.SetLineCap(System.Drawing.Drawing2D.LineCap.SquareAnchor, System.Drawing.Drawing2D.LineCap.Custom, System.Drawing.Drawing2D.DashCap.Flat);
                System.Drawing.Drawing2D.AdjustableArrowCap cap = new System.Drawing.Drawing2D.AdjustableArrowCap(4, 3, true);
                p.CustomEndCap = cap;

                // rc is already shifted past the indent, so x = rc.X - 7 centres the marker in the
                // last indent step.
                int x = rc.X - miOffset/2;
                int y = rc.Y + rc.Height/2;
                // The cast requires the grid's rows to be CDataGridRow instances.
                CDataGridRow row = (CDataGridRow)this.DataGridView.Rows[RowIndex];
                // Expanded nodes get a 3-pixel downward arrow and collapsed nodes a 3-pixel
                // rightward one.
                if(row.mbExpand)
                {
                    graphics.DrawLine(p, x, y, x, y+3);
                }
                else
                {
                    graphics.DrawLine(p, x, y, x+3, y);
                }
                // The pen and cap are created on every paint, so they are released here.
                cap.Dispose();
                p.Dispose();
            }
        }
    }


}
