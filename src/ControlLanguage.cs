/*
 * Edits the string table held by CLanguage.Instance in a grid whose first column, Item, lists the
 * string keys and whose other columns each hold one language. The buttons read the text box as a
 * key or language name and change the grid and the singleton together. Cell edits are pushed to
 * the singleton as soon as they end. Nothing reaches disk until Save calls fnToFile.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace TorvaNor
{
    public class ControlLanguage : CBaseForm
    {
        /// <summary>
        /// Key of the row as it stood when the current edit began; dgLanguage_CellEndEdit hands it
        /// to fnChangeStringName as the old name.
        /// </summary>
        string mOldKey = "";
        public ControlLanguage()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // fnToFile reports success as a bool, which picks the success or failure message.
            MessageBox.Show(CLanguage.Instance.fnToFile()?"保存成功":"保存失败");
        }

        private void btnNewString_Click(object sender, System.EventArgs e)
        {
            // The new row holds only the key cell, and its language cells stay empty until edited.
            // The text is not checked for being empty or already present.
            dgLanguage.Rows.Add(tbValue.Text);
            CLanguage.Instance.fnInsertString(tbValue.Text);
        }

        private void btnDelString_Click(object sender, System.EventArgs e)
        {
            // Removes the first row whose key matches and returns at once, since continuing the
            // foreach after changing the row collection would throw.
            foreach (DataGridViewRow row in dgLanguage.Rows)
            {
                if( row.Cells[0].Value.ToString() == tbValue.Text)
                {
                    dgLanguage.Rows.Remove(row);
                    CLanguage.Instance.fnDeleteString(tbValue.Text);
                    return;
                }
            }
        }

        private void btnNewLang_Click(object sender, System.EventArgs e)
        {
            if(tbValue.Text.Length > 0)
            {
                // The language name serves as both column name and header, and btnDelLang_Click
                // matches on the name.
                dgLanguage.Columns.Add(tbValue.Text, tbValue.Text);
                CLanguage.Instance.fnInsertLanguage(tbValue.Text);
            }
        }

        private void btnDelLang_Click(object sender, System.EventArgs e)
        {
            if(tbValue.Text.Length > 0)
            {
                // Returns right after removing, as in btnDelString_Click, so the changed column
                // collection is not enumerated further.
                foreach (DataGridViewColumn col in dgLanguage.Columns)
                {
                    if (col.Name == tbValue.Text)
                    {
                        dgLanguage.Columns.Remove(col);
                        CLanguage.Instance.fnDeleteLanguage(tbValue.Text);
                        return;
                    }
                }
            }
        }

        private void dgLanguage_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            mOldKey = (string)dgLanguage.Rows[e.RowIndex].Cells[0].Value;
        }

        private void dgLanguage_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // For column 0 the cell already holds the new key; for any other column it holds the
            // row's key, and the column name is the language. Example: typing Hello under column
            // en in row Title calls fnUpdateString("Title", "en", "Hello"), and a cleared cell
            // sends an empty string.
            string curKey = dgLanguage.Rows[e.RowIndex].Cells[0].Value.ToString();
            string langKey = dgLanguage.Columns[e.ColumnIndex].Name;
            object langValue = dgLanguage.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            string langText = langValue == null? "" : langValue.ToString();
            if (e.ColumnIndex == 0)
            {
                // The old key is the one the cell held when the edit began, so a sorted grid
                // renames the right entry.
                CLanguage.Instance.fnChangeStringName(mOldKey, curKey);
            }
            else
            {
                CLanguage.Instance.fnUpdateString(curKey, langKey, langText);
            }
        }

        private void ControlLanguage_Load(object sender, System.EventArgs e)
        {
            var lstLang = CLanguage.Instance.fnGetLangNames();
            // Item comes first, then one column per language in the order fnGetLangNames gives.
            dgLanguage.Columns.Add("Item", "Item");
            foreach (var item in lstLang)
            {
                dgLanguage.Columns.Add(item,item);
            }

            var lstStr = CLanguage.Instance.fnGetStringNames();
            for(int i = 0; i < lstStr.Count; i++)
            {
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                cell.Value = lstStr[i];
                row.Cells.Add(cell);
                var lstVal = CLanguage.Instance.fnGetStringValue(lstStr[i]);
                // Values are appended in list order, so the j-th value lands under the j-th
                // language column.
                for(int j = 0; j < lstVal.Count; j++)
                {
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = lstVal[j];
                    row.Cells.Add(cell);
                }
                dgLanguage.Rows.Add(row);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgLanguage = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnNewLang = new System.Windows.Forms.Button();
            this.btnDelLang = new System.Windows.Forms.Button();
            this.btnNewString = new System.Windows.Forms.Button();
            this.btnDelString = new System.Windows.Forms.Button();
            this.tbValue = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgLanguage)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgLanguage
            // 
            this.dgLanguage.AllowUserToAddRows = false;
            this.dgLanguage.AllowUserToDeleteRows = false;
            this.dgLanguage.AllowUserToResizeRows = false;
            this.dgLanguage.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgLanguage.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgLanguage.Location = new System.Drawing.Point(0, 0);
            this.dgLanguage.Margin = new System.Windows.Forms.Padding(0);
            this.dgLanguage.Name = "dgLanguage";
            this.dgLanguage.RowTemplate.Height = 27;
            this.dgLanguage.Size = new System.Drawing.Size(621, 225);
            this.dgLanguage.TabIndex = 0;
            this.dgLanguage.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgLanguage_CellBeginEdit);
            this.dgLanguage.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgLanguage_CellEndEdit);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.dgLanguage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(621, 260);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 6;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.btnSave, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnNewLang, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnDelLang, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnNewString, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnDelString, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.tbValue, 5, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 225);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(621, 35);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSave.Location = new System.Drawing.Point(0, 0);
            this.btnSave.Margin = new System.Windows.Forms.Padding(0);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 35);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnNewLang
            // 
            this.btnNewLang.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNewLang.Location = new System.Drawing.Point(100, 0);
            this.btnNewLang.Margin = new System.Windows.Forms.Padding(0);
            this.btnNewLang.Name = "btnNewLang";
            this.btnNewLang.Size = new System.Drawing.Size(100, 35);
            this.btnNewLang.TabIndex = 0;
            this.btnNewLang.Text = "新增语种";
            this.btnNewLang.UseVisualStyleBackColor = true;
            this.btnNewLang.Click += new System.EventHandler(this.btnNewLang_Click);
            // 
            // btnDelLang
            // 
            this.btnDelLang.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelLang.Location = new System.Drawing.Point(200, 0);
            this.btnDelLang.Margin = new System.Windows.Forms.Padding(0);
            this.btnDelLang.Name = "btnDelLang";
            this.btnDelLang.Size = new System.Drawing.Size(100, 35);
            this.btnDelLang.TabIndex = 0;
            this.btnDelLang.Text = "删除语种";
            this.btnDelLang.UseVisualStyleBackColor = true;
            this.btnDelLang.Click += new System.EventHandler(this.btnDelLang_Click);
            // 
            // btnNewString
            // 
            this.btnNewString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNewString.Location = new System.Drawing.Point(300, 0);
            this.btnNewString.Margin = new System.Windows.Forms.Padding(0);
            this.btnNewString.Name = "btnNewString";
            this.btnNewString.Size = new System.Drawing.Size(100, 35);
            this.btnNewString.TabIndex = 0;
            this.btnNewString.Text = "新增字段";
            this.btnNewString.UseVisualStyleBackColor = true;
            this.btnNewString.Click += new System.EventHandler(this.btnNewString_Click);
            // 
            // btnDelString
            // 
            this.btnDelString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelString.Location = new System.Drawing.Point(400, 0);
            this.btnDelString.Margin = new System.Windows.Forms.Padding(0);
            this.btnDelString.Name = "btnDelString";
            this.btnDelString.Size = new System.Drawing.Size(100, 35);
            this.btnDelString.TabIndex = 0;
            this.btnDelString.Text = "删除字段";
            this.btnDelString.UseVisualStyleBackColor = true;
            this.btnDelString.Click += new System.EventHandler(this.btnDelString_Click);
            // 
            // tbValue
            // 
            this.tbValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbValue.Location = new System.Drawing.Point(500, 0);
            this.tbValue.Margin = new System.Windows.Forms.Padding(0);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(121, 25);
            this.tbValue.TabIndex = 1;
            // 
            // ControlLanguage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(621, 260);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ControlLanguage";
            this.Load += new System.EventHandler(this.ControlLanguage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgLanguage)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgLanguage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnNewLang;
        private System.Windows.Forms.Button btnDelLang;
        private System.Windows.Forms.Button btnNewString;
        private System.Windows.Forms.Button btnDelString;
        private System.Windows.Forms.TextBox tbValue;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
