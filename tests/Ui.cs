using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TorvaNor.Tests
{
    /// <summary>
    /// Helpers for tests that pass through message boxes, private menus and the Project folder.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs the action and closes each message box it shows, from a timer on the same thread;
        /// gives the texts of the boxes.
        /// </summary>
        public static List<string> fnCloseBoxes(Action action)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                        form.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>
        /// Clicks the item of a menu that the library keeps in a private field.
        /// </summary>
        public static void fnClickMenu(object owner, string field, string text)
        {
            FieldInfo info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
                ?? owner.GetType().BaseType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            ContextMenuStrip menu = (ContextMenuStrip)info.GetValue(owner);
            ToolStripMenuItem item = menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text.StartsWith(text));
            menu.Hide();
            item.PerformClick();
        }

        public static string mProject = Application.StartupPath + "/Project";

        /// <summary>
        /// Removes the Project folder that the library writes beside the program.
        /// </summary>
        public static void fnRemoveProject()
        {
            if (Directory.Exists(mProject))
            {
                Directory.Delete(mProject, true);
            }
        }
    }
}
