/*
 * Makes a user control a node of the message tree that carries its own settings as a CCfgBase in
 * m_default. It records role changes from broadcasts and shows or enables itself on request. On a
 * right-click it builds a menu listing its own settings and those of each CBasePage ancestor.
 * Picking an entry uploads UI_ShowConfig with that level's CCfgBase, so the root broadcasts it to
 * the whole tree. fnCopy here returns null and reads nothing from its arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CBasePage : UserControl, IBase
    {

        protected List<IBase> _child = new List<IBase>();
        /// <summary>
        /// Settings shown in the right-click menu and returned by fnGetDefault. The same instance
        /// is handed out each time, so callers that change it change this page's settings.
        /// </summary>
        public CCfgBase m_default = new CCfgBase();
        public ERole m_RoleEnable = ERole.Unknow;    //保存 启动值
        public ERole m_RoleCurrent = ERole.Unknow;    //保存 启动值
        /// <summary>
        /// A single menu that is reused for every right-click; its items are rebuilt each time it
        /// opens.
        /// </summary>
        ContextMenuStrip mrcMenu = new ContextMenuStrip();

        #region IBase Members
        public IBase miParent
        {
            get;
            set;
        }
        /// <summary>
        /// There is no setter here, unlike CBase, so the list instance stays the one created with
        /// the page.
        /// </summary>
        public List<IBase> mlChild
        {
            get
            {
                return _child;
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
         * 方法。移除所有子对象
         * 
         */
        public virtual void fnClear()
        {
            // Children are dropped from the list, but their miParent is not reset.
            mlChild.Clear();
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
            // obj2 must hold the new role; m_RoleCurrent is the value fnOnRClick checks later.
            if (strMsg == "MSG_Role_Change")
            {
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
         * 方法。获取用户配置文件
         * @return：用户配置文
         */
        public virtual CCfgBase fnGetDefault()
        {
            return m_default;
        }
        /*
         * 方法。显示或隐藏窗口
         * @bShow: true显示 false隐藏
         * 
         */
        public virtual void fnShow(bool bShow)
        {
            this.Visible = bShow;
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
        #region IBase Interface
        /*
         * 方法。根据提供的CCfg生成配置界面视图
         * @param： 生成配置界面视图配置项
         * @return：初始化后的控件
         * 
         */
        public virtual CBasePage fnCopy(CCfgBase cfg, Control parent)
        {
            return null;
        }
        /*
         * 方法。右键菜单
         * 
         * 
         */ 
        public virtual void fnOnRClick()
        {
            // A page whose current role is greater than Operator gets no menu.
            if (m_RoleCurrent > ERole.Operator) return;

            if (m_default != null)
            {
                CBasePage pPage = this;
                mrcMenu.Items.Clear();
                // Each pass adds one item and moves to the parent. A parent that is not a
                // CBasePage fails the cast, which ends the walk, and a null parent ends the loop
                // test. A page named Speed under a page named Axis yields items "0->Speed:value"
                // and "1->Axis:value".
                while (pPage != null)
                {
                    string strCaption = string.Format("{0}->{1}:{2}", mrcMenu.Items.Count, pPage.m_default.Name, pPage.m_default.Value);
                    ToolStripMenuItem menu = new ToolStripMenuItem(strCaption);
                    // The Tag carries that level's settings to fnOnRMenuClicked.
                    menu.Tag = pPage.m_default;
                    menu.Click += new EventHandler(fnOnRMenuClicked);
                    mrcMenu.Items.Add(menu);
                    try
                    {
                        pPage = (CBasePage)pPage.miParent;
                    }
                    catch (Exception)
                    {
                        break;//已经到顶层，没有父控件
                    }

                }
                // Opens at the current cursor position on screen.
                mrcMenu.Show(Control.MousePosition);
            }
        }

        private void fnOnRMenuClicked(object sender, EventArgs e)
        {
            CCfgBase cfg = (CCfgBase)((ToolStripMenuItem)sender).Tag;
            // The message is uploaded, so it goes to the root and is broadcast from there to the
            // whole tree.
            fnUploadMessage("UI_ShowConfig",cfg);
        }
        #endregion
    }
}
