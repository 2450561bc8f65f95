/*
 * Checks the CLanguage string table and its ControlLanguage editor. The table keeps keys as rows
 * with one value per language, answers lookups in the current language and saves to a file in the
 * project folder. The editor form works on the shared CLanguage.Instance, so both tests restore
 * the current language or the project folder in finally blocks.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TorvaNor.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void StringsComeBackInTheCurrentLanguageAndSurviveSaveAndLoad()
        {
            Ui.fnRemoveProject();
            try
            {
                CLanguage lang = new CLanguage();
                // With the project folder removed, a new table starts with these three languages.
                Assert.Equal(new[] { "中文", "English", "한국어" }, lang.fnGetLangNames());
                lang.fnInsertLanguage("Deutsch");
                lang.fnInsertString("Hello");
                lang.fnUpdateString("Hello", "English", "Hello!");
                lang.fnUpdateString("Hello", "Deutsch", "Hallo!");
                lang.fnSetCurLanguage("Deutsch");
                Assert.Equal("Hallo!", lang.fnGetCurString("Hello"));
                Assert.Equal("Missing", lang.fnGetCurString("Missing"));
                lang.fnUpdateString("Hello", "Deutsch", "");
                // A lookup falls back to the key itself when the key is missing or its value in
                // the current language is empty.
                Assert.Equal("Hello", lang.fnGetCurString("Hello"));
                lang.fnChangeStringName("Hello", "Greeting");
                lang.fnDeleteLanguage("한국어");
                Assert.True(lang.fnToFile());

                // A new CLanguage reads the saved file back. That covers the current language, the
                // keys with the built-in key first, and the languages in order. It also covers the
                // renamed key's values per language: Chinese empty, English "Hello!", and Deutsch
                // emptied above.
                CLanguage loaded = new CLanguage();
                Assert.Equal("Deutsch", loaded.fnGetCurLanguage());
                Assert.Equal(new[] { "语言选择", "Greeting" }, loaded.fnGetStringNames());
                Assert.Equal(new[] { "中文", "English", "Deutsch" }, loaded.fnGetLangNames());
                Assert.Equal(new[] { "", "Hello!", "" }, loaded.fnGetStringValue("Greeting"));
                loaded.fnDeleteString("Greeting");
                Assert.Equal(new[] { "语言选择" }, loaded.fnGetStringNames());

                CLanguage.Instance.fnSetCurLanguage("English");
                // The static fnGet answers from the shared instance in its current language.
                Assert.Equal("Language", CLanguage.fnGet("语言选择"));
            }
            finally
            {
                // Puts the shared instance back on Chinese so later tests and forms see the same
                // texts.
                CLanguage.Instance.fnSetCurLanguage("中文");
                Ui.fnRemoveProject();
            }
        }

        [Fact]
        public void EditorButtonsAndCellsChangeTheTable()
        {
            ControlLanguage form = new ControlLanguage();
            try
            {
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgLanguage", true)[0];
                TextBox text = (TextBox)form.Controls.Find("tbValue", true)[0];
                // One column per language plus the key column, and one row per key.
                Assert.Equal(CLanguage.Instance.fnGetLangNames().Count + 1, grid.Columns.Count);
                Assert.Equal(CLanguage.Instance.fnGetStringNames().Count, grid.Rows.Count);

                // The tbValue box names the language or key that the New and Delete buttons act
                // on.
                text.Text = "Klingon";
                ((Button)form.Controls.Find("btnNewLang", true)[0]).PerformClick();
                text.Text = "Key1";
                ((Button)form.Controls.Find("btnNewString", true)[0]).PerformClick();
                Assert.Contains("Klingon", CLanguage.Instance.fnGetLangNames());
                Assert.Equal("Key1", grid.Rows[grid.Rows.Count - 1].Cells[0].Value);

                fnEditCell(grid, grid.Rows.Count - 1, grid.Columns["Klingon"].Index, "nuqneH");
                grid.Sort(grid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                // After sorting, the row is found by its key. Editing column 0 renames the key,
                // which keeps its place at the end of the table.
                fnEditCell(grid, grid.Rows.Cast<DataGridViewRow>().First(r => "Key1".Equals(r.Cells[0].Value)).Index, 0, "Key2");
                Assert.Equal("Key2", CLanguage.Instance.fnGetStringNames().Last());
                Assert.Equal("nuqneH", CLanguage.Instance.fnGetStringValue("Key2").Last());

                Ui.fnRemoveProject();
                // fnCloseBoxes closes the message boxes shown during the click and returns their
                // texts; Save shows exactly one.
                Assert.Equal(new[] { "保存成功" }, Ui.fnCloseBoxes(() => ((Button)form.Controls.Find("btnSave", true)[0]).PerformClick()));
                Assert.True(File.Exists(Ui.mProject + "/Language.prisatro"));

                text.Text = "Klingon";
                ((Button)form.Controls.Find("btnDelLang", true)[0]).PerformClick();
                text.Text = "Key2";
                ((Button)form.Controls.Find("btnDelString", true)[0]).PerformClick();
                Assert.DoesNotContain("Klingon", CLanguage.Instance.fnGetLangNames());
                Assert.DoesNotContain("Key2", CLanguage.Instance.fnGetStringNames());
                Assert.False(grid.Columns.Contains("Klingon"));
            }
            finally
            {
                form.Dispose();
                Ui.fnRemoveProject();
            }
        }

        /// <summary>
        /// Drives the grid's own editor as a user would, so the edit reaches the table through
        /// EndEdit.
        /// </summary>
        static void fnEditCell(DataGridView grid, int row, int col, string value)
        {
            grid.CurrentCell = grid.Rows[row].Cells[col];
            grid.BeginEdit(true);
            grid.EditingControl.Text = value;
            grid.EndEdit();
        }
    }
}
