/*
 * Base for configurable views: a user control that joins the message tree, keeps its settings in
 * m_default and is bound to a target control through fnInit. fnSendMessage reacts to role and
 * language changes and to text, enable, show, image and colour commands. The commands act only
 * when obj1 names this view through m_default.Value and a target is bound. They run through Invoke
 * on the control's thread and call virtual hooks, several of which are empty here. A right-click
 * on the bound control opens a settings menu like CBasePage's, walking up CBaseUI parents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TorvaNor
{
    public class CBaseUI : UserControl, IBase
    {
        /// <summary>
        /// Target of the image, colour and mouse handling. It is set only by fnInit, and the
        /// targeted commands are ignored while it is null.
        /// </summary>
        protected Control mControl = null;
        protected List<IBase> _child = new List<IBase>();
        public CCfgBase m_default = new CCfgBase();
        public ERole m_RoleEnable = ERole.Operator;    //保存 启动值
        /// <summary>
        /// Starts as Unknow and is updated by MSG_Role_Change.
        /// </summary>
        public ERole m_RoleCurrent = ERole.Unknow;    //当前 登录权限
        public bool m_bMultipleLanguage = false;
        ContextMenuStrip mrcMenu = new ContextMenuStrip();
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
        }
        public CBaseUI()
        {
            // Seeds the two settings every view starts with. fnSetValue returns the node it
            // created or found, so the node's editor attributes and description can be set on the
            // same line. Margin takes one number or four, which fnInit parses.
            m_default.fnSetValue("Role", ERole.Operator.ToString()).fnSetValueEditor(ELEditType.Menu,"Role").Descript = "用户权限";
            m_default.fnSetValue("Margin", "0").fnSetValueEditor(ELEditType.Text,"").Descript = "间隔,可填一个数，或数组:左,上,右,下";
        }
        /// <summary>
        /// Maps the nine ContentAlignment names. Any other text, including empty, falls back to
        /// MiddleCenter.
        /// </summary>
        protected ContentAlignment fnStringToAlign(string strType)
        {
            switch (strType)
            {
                case "TopLeft": return ContentAlignment.TopLeft;
                case "TopCenter": return ContentAlignment.TopCenter;
                case "TopRight": return ContentAlignment.TopRight;

                case "MiddleLeft": return ContentAlignment.MiddleLeft;
                case "MiddleCenter": return ContentAlignment.MiddleCenter;
                case "MiddleRight": return ContentAlignment.MiddleRight;

                case "BottomLeft": return ContentAlignment.BottomLeft;
                case "BottomCenter": return ContentAlignment.BottomCenter;
                case "BottomRight": return ContentAlignment.BottomRight;
                default: return ContentAlignment.MiddleCenter;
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
            // Each branch handles one message, but every message, handled or not, still reaches
            // the child loop at the end.
            if (strMsg == "MSG_Role_Change")
            {
                m_RoleCurrent = (ERole)obj2;
                // A role change re-enables the view, and fnEnable applies the role limit.
                fnEnable(true);
            }
            else if(strMsg == "Msg_TL_EventEditBegin")
            {
                // Only a bound view with a non-empty Value answers. It adds an entry named by that
                // Value, with an empty value, to the CCfgBase in obj2, so each such view in the
                // tree adds its name.
                if (obj1.ToString() == "UI_Views" && m_default.Value!="")
                {
                    if (mControl != null)
                    {
                        CCfgBase cfgEdit = (CCfgBase)obj2;
                        cfgEdit.fnSetValue(m_default.Value, "");
                    }
                }
            }
            else if (strMsg == "Msg_ChangeLanguage")
            {
                // The language hook runs only for views whose MultLanguage setting is the exact
                // text "True".
                if (m_default.fnGetValue("MultLanguage", "") == "True")
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnChangeLanguage();
                    }
                    ));
                }
            }
            else if ("TextShow" == strMsg)
            {
                // obj1 picks the view by its Value, obj2 is the text and ob3 is a colour in hex
                // digits. "FF0000FF" parses to 0xFF0000FF, which is passed as the uint colour;
                // text that is not hex throws inside Invoke.
                if (mControl !=null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnSetText(obj2.ToString(), uint.Parse(ob3.ToString(), System.Globalization.NumberStyles.HexNumber) );
                    }
                    ));
                }
            }
            else if ("TextAdd" == strMsg)
            {
                // Takes the same arguments as TextShow, but the text is passed to fnAddText.
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnAddText(obj2.ToString(), uint.Parse(ob3.ToString(), System.Globalization.NumberStyles.HexNumber));
                    }
                    ));
                }
            }
            else if ("TextClear" == strMsg)
            {
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnClearText();
                    }
                    ));
                }
            }
            else if ("UI_ViewEnable" == strMsg)
            {
                // obj2 must be a boxed bool. Enabling still passes through fnEnable's role limit.
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnEnable((bool)obj2);
                    }
                    ));
                }
            }
            else if ("UI_ViewShow" == strMsg)
            {
                // obj2 must be a boxed bool.
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnShow((bool)obj2);
                    }
                    ));
                }
            }
            else if ("UI_SetImage" == strMsg)
            {
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        fnSetImage(obj2.ToString());
                    }
                    ));
                }
            }
            else if ("UI_SetBkColor" == strMsg)
            {
                if (mControl != null && m_default.Value != "" && m_default.Value == obj1.ToString())
                {
                    this.Invoke(new EventHandler((object a, EventArgs b) =>
                    {
                        // obj2 holds eight ARGB hex digits. Hex parsing into a signed int lets
                        // "FFFF0000" become the negative int that Color.FromArgb reads as opaque
                        // red.
                        fnSetBkColor(Color.FromArgb( int.Parse(obj2.ToString(), System.Globalization.NumberStyles.HexNumber)));
                    }
                    ));
                }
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
         * 方法。设置背景图片
         * @sPath: 图片路径
         * 
         */
        public virtual void fnSetImage(string sPath)
        {
            // The path is resolved against the startup folder unless it contains a colon. The
            // image is stretched to fill the control, and the image it replaces is released.
            Image imgOld = mControl.BackgroundImage;
            mControl.BackgroundImage = Image.FromFile(CBase.fnGetLocalPath(sPath));
            // The old image is disposed only after the new one is assigned; if loading the new
            // file throws, the old image stays in place.
            if (null != imgOld) imgOld.Dispose();
            mControl.BackgroundImageLayout = ImageLayout.Stretch;
        }
        public virtual void fnSetBkColor(Color clr)
        {
            mControl.BackColor = clr;
        }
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
            // The requested state applies only when m_RoleEnable is at least the user's role;
            // otherwise the view is disabled. With m_RoleEnable at Operator, a user role above
            // Operator disables the view even when true is requested.
            this.Enabled = m_RoleEnable >= User.Instance.mRole ? bEnable : false;
        }
        /*
         * 方法。根据提供的CCfg生成配置界面视图
         * @param： 生成配置界面视图配置项
         * @return：初始化后的控件
         * 
         */
        public virtual CBaseUI fnCopy(CCfgBase cfg, Control parent)
        {
            // Reads only the Role entry into m_RoleEnable and returns null; no view is built here.
            m_RoleEnable = User.Instance.fnStringToRole(cfg.fnGetValue("Role", ""));
            return null;
        }
        #endregion

        protected virtual void fnInit(CCfgBase cfg, Control parent)
        {
            // Each call adds another MouseUp handler to the given control.
            mControl = parent;
            if(mControl!=null)
            {
                mControl.MouseUp +=new MouseEventHandler(OnMouseClick);
            }
            try
            {
                string csMargin = cfg.fnGetValue("Margin","0");
                // Every run of digits counts as one number. "5" gives padding 5 on all sides, and
                // "1,2,3,4" gives left 1, top 2, right 3, bottom 4. Two or three numbers leave
                // Padding unchanged, and any failure is swallowed with Padding left as it was.
                List<string> lpMargin = CRegex.fnGrep(csMargin, @"\d+");
                if (lpMargin.Count == 1)
                {
                    this.Padding = new Padding(int.Parse(lpMargin[0]));
                }
                else if (lpMargin.Count == 4)
                {
                    this.Padding = new Padding(int.Parse(lpMargin[0]), int.Parse(lpMargin[1]), int.Parse(lpMargin[2]), int.Parse(lpMargin[3]));
                }
            }
            catch (Exception )
            { }
        }
        protected virtual void OnMouseClick(Object obj, MouseEventArgs e)
        {
            // Only the right button opens the settings menu.
            if (e.Button == MouseButtons.Right)
            {
                fnOnRClick();
            }
        }
        /// <summary>
        /// These hooks are empty here and do nothing unless a subclass overrides them.
        /// fnSendMessage calls them through Invoke.
        /// </summary>
        protected virtual void fnChangeLanguage()
        {
        }
        /// <summary>
        /// The default colour 0xff000000 is opaque black in ARGB.
        /// </summary>
        protected virtual void fnSetText(string strText,uint iColor = 0xff000000)
        {
        }
        protected virtual void fnAddText(string sText, uint iColor = 0xff000000)
        {

        }
        protected virtual void fnClearText()
        {
        }
        /*
         * 方法。处理鼠标RClick消息
         * 
         */
        public virtual void fnOnRClick()
        {
            // Unlike CBasePage, this checks the logged-in user's role rather than m_RoleCurrent.
            if (User.Instance.mRole > ERole.Operator) return;

            if (m_default != null)
            {
                CBaseUI pPage = this;
                mrcMenu.Items.Clear();
                // Walks from this view up through CBaseUI parents and adds one numbered item per
                // level. A parent of another type fails the cast, which ends the walk, and a null
                // parent ends the loop.
                while (pPage != null)
                {
                    string strCaption = string.Format("{0}->{1}:{2}", mrcMenu.Items.Count, pPage.m_default.Name, pPage.m_default.Value);
                    ToolStripMenuItem menu = new ToolStripMenuItem(strCaption);
                    menu.Tag = pPage.m_default;
                    menu.Click += new EventHandler(fnOnRMenuClicked);
                    mrcMenu.Items.Add(menu);
                    try
                    {
                        pPage = (CBaseUI)pPage.miParent;
                    }
                    catch (Exception)
                    {
                        break;//已经到顶层，没有父控件
                    }

                }
                mrcMenu.Show(Control.MousePosition);
            }
        }

        private void fnOnRMenuClicked(object sender, EventArgs e)
        {
            CCfgBase cfg = (CCfgBase)((ToolStripMenuItem)sender).Tag;
            // Goes to the root and is broadcast from there, carrying the chosen level's settings.
            fnUploadMessage("UI_ShowConfig", cfg);
        }
    }
}
