/*
 * Checks how messages travel through the CBase tree and its window types. fnSendMessage passes a
 * message to each child in turn and stops at the first non-null answer. fnUploadMessage climbs to
 * the root and sends from there. The later tests cover CBaseForm, CBasePage and CBaseUI: role
 * changes, showing and enabling by role, messages aimed at a view by name, and right-click menus
 * that send a view's config upward. Leaf and View are small subclasses that record what reaches
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TorvaNor.Tests
{
    /// <summary>
    /// A leaf that records what reaches it and answers one message.
    /// </summary>
    class Leaf : CBase
    {
        public List<string> mlGot = new List<string>();
        /// <summary>
        /// mAnswerTo names the one message that gets mAnswer. Every other message answers null, so
        /// it passes on to later siblings.
        /// </summary>
        public string mAnswerTo;
        public object mAnswer;
        public override object fnSendMessage(string strMsg, object obj1 = null, object obj2 = null, object ob3 = null)
        {
            mlGot.Add(strMsg);
            return strMsg == mAnswerTo ? mAnswer : null;
        }
    }

    /// <summary>
    /// A caller's view: it builds itself with fnInit and records the hooks that messages reach.
    /// </summary>
    class View : CBaseUI
    {
        public List<string> mlCalls = new List<string>();
        public View(string strName, string strMargin = "0")
        {
            // The view's name is the value of its default config, and messages such as UI_TextShow
            // match obj1 against it.
            m_default.Value = strName;
            m_default.fnSetValue("Margin", strMargin);
            m_default.fnSetValue("MultLanguage", "True");
            // fnInit builds the view from the config, which is where the Margin string becomes
            // Padding.
            fnInit(m_default, this);
            CreateControl();
        }
        public void fnRightClick()
        {
            OnMouseClick(this, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        }
        /// <summary>
        /// The color is recorded in hex, so "FF00FF00" sent as obj3 shows as FF00FF00 in mlCalls.
        /// </summary>
        protected override void fnSetText(string strText, uint iColor = 0xff000000) { mlCalls.Add("set " + strText + " " + iColor.ToString("X")); }
        protected override void fnAddText(string sText, uint iColor = 0xff000000) { mlCalls.Add("add " + sText); }
        protected override void fnClearText() { mlCalls.Add("clear"); }
        protected override void fnChangeLanguage() { mlCalls.Add("language"); }
    }

    public class MessageTests
    {
        [Fact]
        public void MessagesGoDownToChildrenAndUploadsReachTheRoot()
        {
            CBase root = new CBase();
            CBase middle = new CBase();
            Leaf first = new Leaf { mAnswerTo = "Ask", mAnswer = "first" };
            Leaf second = new Leaf { mAnswerTo = "Ask", mAnswer = "second" };
            root.fnAddChild(middle);
            middle.fnAddChild(first);
            middle.fnAddChild(second);
            // Adding the same child again keeps a single entry, so middle still has two children.
            middle.fnAddChild(first);
            Assert.Equal(2, middle.mlChild.Count);
            Assert.Same(middle, first.miParent);

            // first answers, so second is never asked. With no answer, "Tell" reaches both leaves
            // and the result is null.
            Assert.Equal("first", root.fnSendMessage("Ask"));
            Assert.Equal(new[] { "Ask" }, first.mlGot);
            Assert.Empty(second.mlGot);
            Assert.Null(root.fnSendMessage("Tell"));
            Assert.Equal(new[] { "Tell" }, second.mlGot);

            // The upload from second climbs to root and comes back down, where first answers.
            Assert.Equal("first", second.fnUploadMessage("Ask"));
            middle.fnRemoveChild(first);
            // With first removed, second is the first to answer.
            Assert.Equal("second", root.fnSendMessage("Ask"));
        }

        [Fact]
        public void FormsPagesAndViewsPassMessagesOn()
        {
            using (CBaseForm form = new CBaseForm())
            using (CBasePage page = new CBasePage())
            using (CBaseUI view = new CBaseUI())
            {
                Leaf leaf = new Leaf { mAnswerTo = "Ask", mAnswer = 1 };
                form.fnAddChild(page);
                page.fnAddChild(view);
                view.fnAddChild(leaf);
                Assert.Equal(1, leaf.fnUploadMessage("Ask"));
                // MSG_Role_Change carries the role in obj2. Each level stores it and still passes
                // the message on to the leaf.
                form.fnSendMessage(User.MSG_Role_Change, null, ERole.Admin);
                Assert.Equal(ERole.Admin, form.m_RoleCurrent);
                Assert.Equal(ERole.Admin, page.m_RoleCurrent);
                Assert.Equal(ERole.Admin, view.m_RoleCurrent);
                Assert.Equal(new[] { "Ask", User.MSG_Role_Change }, leaf.mlGot);
                page.fnRemoveChild(view);
                Assert.Null(form.fnSendMessage("Ask"));
            }
        }

        [Fact]
        public void BaseWindowShowsByRoleHidesOnCloseAndAnswersItsHotkey()
        {
            using (CBaseForm form = new CBaseForm())
            {
                Leaf leaf = new Leaf { mAnswerTo = MsgDefine.Msg_Hotkey_Save, mAnswer = "child" };
                form.fnAddChild(leaf);
                User.Instance.mRole = ERole.Operator;
                form.fnShow(true);
                Assert.True(form.Visible);
                // Closing hides the form without disposing it, so it can be shown again.
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);

                form.m_RoleEnable = ERole.Engineer;
                // An m_RoleEnable above the user's role makes fnShow show a message box and leave
                // the form hidden.
                Assert.Equal(new[] { "当前用户权限不足，请登录后再试" }, Ui.fnCloseBoxes(() => form.fnShow(true)));
                Assert.False(form.Visible);
                User.Instance.mRole = ERole.Engineer;
                form.fnShow(true);
                Assert.True(form.Visible);
                User.Instance.mRole = ERole.Operator;

                form.fnEnable(false);
                Assert.False(form.Enabled);
                form.fnEnable(true);

                ToolStripItem top = form.ContextMenuStrip.Items[0];
                Assert.Equal("顶层显示", top.Text);
                // The first context menu item toggles TopMost on each click.
                top.PerformClick();
                Assert.True(form.TopMost);
                top.PerformClick();
                Assert.False(form.TopMost);

                // With the form's own handle, the hotkey is answered here with true and never
                // reaches the children; any other handle goes down to the leaf.
                Assert.Equal(true, form.fnSendMessage(MsgDefine.Msg_Hotkey_Save, form.Handle.ToInt64()));
                Assert.Empty(leaf.mlGot);
                Assert.Equal("child", form.fnSendMessage(MsgDefine.Msg_Hotkey_Save, form.Handle.ToInt64() + 1));
            }
        }

        [Fact]
        public void ViewsReceiveOnlyTheMessagesAimedAtTheirName()
        {
            CBase root = new CBase();
            View lamp = new View("Lamp", "5");
            View other = new View("Other", "1,2,3,4");
            root.fnAddChild(lamp);
            root.fnAddChild(other);
            // A single Margin number pads all sides; four comma-separated numbers are left, top,
            // right and bottom.
            Assert.Equal(new Padding(5), lamp.Padding);
            Assert.Equal(new Padding(1, 2, 3, 4), other.Padding);

            // obj1 names the target view, obj2 the text and obj3 an ARGB hex color; Other ignores
            // all of these.
            root.fnSendMessage(MsgDefine.UI_TextShow, "Lamp", "on", "FF00FF00");
            root.fnSendMessage(MsgDefine.UI_TextAdd, "Lamp", "more", "FF000000");
            root.fnSendMessage(MsgDefine.UI_TextClear, "Lamp");
            string image = Path.Combine(Application.StartupPath, "probe.png");
            using (Bitmap bitmap = new Bitmap(4, 4))
            {
                bitmap.Save(image);
            }
            try
            {
                root.fnSendMessage(MsgDefine.UI_SetImage, "Lamp", "probe.png");
            }
            finally
            {
                File.Delete(image);
            }
            // The image file is gone by now, yet the view keeps a 4x4 background image.
            Assert.Equal(new Size(4, 4), lamp.BackgroundImage.Size);
            Assert.Null(other.BackgroundImage);
            root.fnSendMessage(MsgDefine.UI_SetBkColor, "Lamp", "FFFF0000");
            root.fnSendMessage(MsgDefine.UI_ViewShow, "Lamp", false);
            root.fnSendMessage(MsgDefine.UI_ViewEnable, "Lamp", false);
            // Msg_ChangeLanguage carries no name and reaches every view.
            root.fnSendMessage(MsgDefine.Msg_ChangeLanguage);
            Assert.Equal(new[] { "set on FF00FF00", "add more", "clear", "language" }, lamp.mlCalls);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), lamp.BackColor.ToArgb());
            Assert.False(lamp.Visible);
            Assert.False(lamp.Enabled);
            Assert.Equal(new[] { "language" }, other.mlCalls);
            Assert.True(other.Enabled);
        }

        [Fact]
        public void ViewsFollowTheRoleLimit()
        {
            View view = new View("Lamp");
            User.Instance.mRole = ERole.Operator;
            view.m_RoleEnable = ERole.Engineer;
            // Operator is below the Engineer limit, so fnEnable(true) leaves the view disabled
            // until a role change to Engineer arrives.
            view.fnEnable(true);
            Assert.False(view.Enabled);
            User.Instance.mRole = ERole.Engineer;
            view.fnSendMessage(User.MSG_Role_Change, null, ERole.Engineer);
            Assert.True(view.Enabled);
            Assert.Equal(ERole.Engineer, view.m_RoleCurrent);
            User.Instance.mRole = ERole.Operator;

            View open = new View("Open");
            User.Instance.mRole = ERole.Unknow;
            // Unknow disables a view whose limit was not set here; a change to Operator enables it
            // again.
            open.fnSendMessage(User.MSG_Role_Change, null, ERole.Unknow);
            Assert.False(open.Enabled);
            User.Instance.mRole = ERole.Operator;
            open.fnSendMessage(User.MSG_Role_Change, null, ERole.Operator);
            Assert.True(open.Enabled);

            CCfgBase edited = new CCfgBase();
            // On an edit of UI_Views, the view adds its own name with an empty value to the list
            // in obj2.
            view.fnSendMessage(MsgDefine.Msg_TL_EventEditBegin, MsgDefine.UI_Views, edited);
            Assert.Equal("", edited.fnGetValue("Lamp", "none"));
            CCfgBase cfg = new CCfgBase("View", "");
            cfg.fnSetValue("Role", "Admin");
            // fnCopy takes the Role value as the view's role limit and returns null here.
            Assert.Null(view.fnCopy(cfg, null));
            Assert.Equal(ERole.Admin, view.m_RoleEnable);
        }

        [Fact]
        public void RightClickMenusSendTheChosenConfig()
        {
            Leaf top = new Leaf { mAnswerTo = MsgDefine.UI_ShowConfig, mAnswer = "shown" };
            CBase root = new CBase();
            root.fnAddChild(top);
            View outer = new View("Outer");
            View inner = new View("Inner");
            root.fnAddChild(outer);
            outer.fnAddChild(inner);
            inner.fnRightClick();
            // Choosing the item sends UI_ShowConfig, which climbs from inner past outer to root
            // and reaches the top leaf.
            Ui.fnClickMenu(inner, "mrcMenu", "1->");
            Assert.Equal(new[] { MsgDefine.UI_ShowConfig }, top.mlGot);

            CBasePage page = new CBasePage();
            CBasePage sub = new CBasePage();
            root.fnAddChild(page);
            page.fnAddChild(sub);
            sub.m_default.Value = "Sub";
            sub.fnOnRClick();
            // Before a role change reaches the pages, clicking "0->" throws. Afterwards the item
            // "0->:Sub" exists and sends a second UI_ShowConfig.
            Assert.Throws<InvalidOperationException>(() => Ui.fnClickMenu(sub, "mrcMenu", "0->"));
            page.fnSendMessage(User.MSG_Role_Change, null, ERole.Operator);
            sub.fnOnRClick();
            Ui.fnClickMenu(sub, "mrcMenu", "0->:Sub");
            Assert.Equal(2, top.mlGot.Count);

            sub.fnShow(false);
            Assert.False(sub.Visible);
            sub.fnEnable(false);
            Assert.False(sub.Enabled);
        }
    }
}
