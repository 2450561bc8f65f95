/*
 * Makes a top-level window a node of the same message tree as CBase. It adds role-gated showing
 * and a context menu that toggles always-on-top. Its fnSendMessage answers the save-hotkey query
 * for its own window handle and records role changes, then forwards every message to its children.
 * Closing the window only hides it, so the form object survives and can be shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CBaseForm : Form, IBase
    {
        protected List<IBase> _child = new List<IBase>();
        ContextMenuStrip menuMain;
        private IContainer components;
        private ToolStripMenuItem menuTop;
        /// <summary>
        /// Roles are compared numerically in fnShow: a logged-in user whose role is greater than
        /// this value may not show the form.
        /// </summary>
        public ERole m_RoleEnable = ERole.Operator;      //登录角色
        public ERole m_RoleCurrent = ERole.Operator;    //当前角色
        public string m_UserName = "";
        public CBaseForm()
        {
            InitializeComponent();
        }
        #region IBase Members

        public IBase miParent
        {
            get;
            set;
        }
        public List<IBase> mlChild
        {
            get
            {
                return _child;
            }
            set
            {
                _child = value;
            }
        }
        /*
         * 方法。增加一个子对象
         * @leaf:待添加的子对象
         * 
         */
        public virtual void fnAddChild(IBase leaf)
        {
            for (int i = 0; i < mlChild.Count; i++)
            {
                if (mlChild[i] == leaf)
                {
                    return; //已经创建，无需创建
                }
            }
            mlChild.Add(leaf);
            leaf.miParent = this;
        }
        /*
        * 方法。移除一个子对象
        * @leaf:待移除的子对象
        * 
        */
        public virtual void fnRemoveChild(IBase leaf)
        {
            mlChild.Remove(leaf);
        }
        /*
        * 方法。发送消息
        * @strMsg:消息
        * @obj1： 参数1
        * @obj2： 参数2
        * @obj3： 参数3
        * 
        */
        public virtual Object fnSendMessage(String strMsg, Object obj1 = null, Object obj2 = null, Object ob3 = null)
        {
            // Answers true when obj1, which must be a boxed long, equals this form's window
            // handle, and that ends the broadcast. Any other handle falls through to the children.
            if (strMsg == "Msg_Hotkey_Save")
            {
                long lhandle = (long)obj1;
                long handle = this.Handle.ToInt64(); //当前主窗口 处理函数
                if (lhandle == handle)
                {
                    return true;
                }
            }
            else if (strMsg == "MSG_Role_Change")
            {
                // obj2 must hold the new role. The message still goes on to the children so they
                // can update too.
                m_RoleCurrent = (ERole)obj2;
            }

            for (int i = 0; i < mlChild.Count; i++)
            {
                Object obj = mlChild[i].fnSendMessage(strMsg, obj1, obj2, ob3);
                if (obj != null) return obj;
            }
            return null;
        }
        /*
        * 方法。上传消息
        * @strMsg:消息
        * @obj1： 参数1
        * @obj2： 参数2
        * @obj3： 参数3
        * 
        */
        public virtual object fnUploadMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            if (this.miParent != null)
            {
                return this.miParent.fnUploadMessage(strMsg, obj1, obj2, ob3);
            }
            else
            {
                return this.fnSendMessage(strMsg, obj1, obj2, ob3);
            }
        }
        /*
         * 方法。显示或隐藏窗口
         * @bShow: true显示 false隐藏
         * 
         */
        public virtual void fnShow(bool bShow)
        {
            // Hiding is never refused; only showing checks the user's role against m_RoleEnable,
            // and a refused show displays a message box instead.
            if (bShow && User.Instance.mRole > m_RoleEnable)
            {
                MessageBox.Show("当前用户权限不足，请登录后再试", "权限不足");
            }
            else
            {
                this.Visible = bShow;
            }
        }
        /*
         * 方法。禁用窗口
         * @bEnable: true允许 false禁用
         * 
         */
        public virtual void fnEnable(bool bEnable)
        {
            this.Enabled = bEnable;
        }
        #endregion


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuTop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTop});
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(139, 28);
            // 
            // menuTop
            // 
            this.menuTop.Name = "menuTop";
            this.menuTop.Size = new System.Drawing.Size(138, 24);
            this.menuTop.Text = "顶层显示";
            this.menuTop.Click += new System.EventHandler(this.menuTop_Click);
            // 
            // CBaseForm
            // 
            this.ClientSize = new System.Drawing.Size(340, 231);
            this.ContextMenuStrip = this.menuMain;
            this.Name = "CBaseForm";
            this.menuMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void menuTop_Click(object sender, EventArgs e)
        {
            // Each click flips always-on-top.
            this.TopMost = !this.TopMost;
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // The close is cancelled and the form is hidden instead, so the form and its children
            // stay alive. fnShow(false) skips the role check.
            e.Cancel = true;
            fnShow(false);
        }

    }
}
