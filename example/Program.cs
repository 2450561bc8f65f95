/*
 * Starts the program with the last saved project, or a freshly built one, and shows it in a tree
 * list inside the main window. Main reads the default project name and falls back to fnNewProject
 * when nothing loads. It hands the tree to User, loads the plugins, and links them and the tree
 * list under the form so that messages reach them. The form answers the tree list's requests for
 * new nodes and role lists. On closing it writes the tree back and makes that file the default for
 * the next start.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorvaNor;

namespace Example
{
    /// <summary>
    /// Main window: shows the project tree and answers the tree list's messages as the host.
    /// </summary>
    class MainForm : CBaseForm
    {
        CTreeList mTree = new CTreeList();
        ControlLanguage mLanguage = new ControlLanguage();

        public MainForm(CCfgBase cfg)
        {
            Text = "TorvaNor";
            ClientSize = new Size(640, 400);
            Button btnLanguage = new Button();
            btnLanguage.Text = CLanguage.fnGet("语言选择");
            btnLanguage.Dock = DockStyle.Bottom;
            btnLanguage.Click += (s, e) => mLanguage.fnShow(true);
            // The Fill tree is added before the Bottom button. WinForms docks later-added controls
            // first, so the button keeps its strip and the tree takes the rest.
            mTree.Dock = DockStyle.Fill;
            Controls.Add(mTree);
            Controls.Add(btnLanguage);
            // Linking the tree as a child is what lets its messages reach this form's
            // fnSendMessage.
            fnAddChild(mTree);
            mTree.fnSetCfg(cfg);
        }

        public override object fnSendMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            if (strMsg == MsgDefine.Msg_TL_RClickNew)
            {
                return new CCfgBase("Node", "").fnSetValueEditor(ELEditType.Text).fnSetRClickMenu(RC_Menu.New, RC_Menu.Delete);
            }
            // Fills obj2 with one empty-valued entry per role, which gives the Role value's menu
            // editor, keyed by UI_Role in fnNewProject, its choices.
            if (strMsg == MsgDefine.Msg_TL_EventEditBegin && (string)obj1 == MsgDefine.UI_Role)
            {
                foreach (string strRole in User.Instance.fnGetRoleList())
                {
                    ((CCfgBase)obj2).fnSetValue(strRole, "");
                }
            }
            return base.fnSendMessage(strMsg, obj1, obj2, ob3);
        }

        // Saves the edited tree and lets the window close, which ends the program.
        protected override void OnClosing(CancelEventArgs e)
        {
            CMgrProject.fnToFile(mTree.fnGetCfg(), "Example.prisatro");
            CMgrProject.fnSetDefaultName("Example.prisatro");
        }
    }

    static class Program
    {
        static CCfgBase fnNewProject()
        {
            CCfgBase cfg = new CCfgBase("Project", "Example");
            cfg.fnSetValue("Title", "Line 1").fnSetValueEditor(ELEditType.Text);
            cfg.fnSetValue("Role", ERole.Operator.ToString()).fnSetValueEditor(ELEditType.Menu, MsgDefine.UI_Role);
            cfg.fnSetValue("AutoStart", MsgDefine.False).fnSetValueEditor(ELEditType.Radio);
            cfg.fnSetValue("Recipe", "").fnSetValueEditor(ELEditType.InputFile);
            cfg.fnSetValue("LogFolder", "Log").fnSetValueEditor(ELEditType.Folder);
            cfg.fnSetValue("BackColor", "FFFFFFFF").fnSetValueEditor(ELEditType.Color);
            foreach (CCfgBase node in cfg.SubNodes)
            {
                node.fnSetRClickMenu(RC_Menu.New, RC_Menu.Delete, RC_Menu.Copy, RC_Menu.Insert);
            }
            return cfg.fnSetRClickMenu(RC_Menu.New, RC_Menu.Expand, RC_Menu.Collection);
        }

        [STAThread]
        static void Main()
        {
            string strName = CMgrProject.fnGetDefaultName();
            // An empty default name skips loading, and a file that does not parse also yields
            // null, so both cases end in a new project.
            CCfgBase cfg = strName == "" ? null : CMgrProject.fnFromFile(strName);
            if (cfg == null)
            {
                cfg = fnNewProject();
            }
            User.Instance.fnSetCfg(cfg);

            CMgrExtern mgrExtern = new CMgrExtern();
            mgrExtern.fnLoad(mgrExtern.fnLoadAll());
            MainForm form = new MainForm(cfg);
            // Plugins hang under the form, so messages the form passes down also reach them.
            form.fnAddChild(mgrExtern);
            Application.Run(form);
        }
    }
}
