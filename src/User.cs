using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Windows.Forms;
namespace TorvaNor
{
    public class User
    {
        public static User Instance = new User();


        protected CCfgBase mcfgUser;
        public const string MSG_Role_Change = "MSG_Role_Change";

        public ERole mRole = ERole.Operator;
        public string mCurUser = "";

        public User()
        {

        }

        public void fnSetCfg(CCfgBase cfg)
        {
            mcfgUser = cfg.fnGetNodeByName("User");
            if (null == mcfgUser)
            {
                mcfgUser = new CCfgBase("User", "");
                cfg.fnAddNode(mcfgUser);
            }
        }


        public ERole fnGetRole()
        {
            return mRole;
        }

        public ERole fnCheckUser(string strName, string strPwd)
        {
            CCfgBase User = mcfgUser.fnGetNodeByName(strName);
            if (User == null)
            {
                MessageBox.Show("此用户不存在");
                return ERole.Unknow;
            }
            string strEncript = fnCalcMd5(strPwd);
            if (User.Value != strEncript)
            {
                MessageBox.Show("用户或密码不正确");
                return ERole.Unknow;
            }
            string strRole = User.fnGetAttribute(MsgDefine.UI_Role);
            for (ERole RoleTmp = ERole.Super; RoleTmp < ERole.Unknow; RoleTmp++)
            {
                if (strRole == RoleTmp.ToString())
                {
                    mRole = RoleTmp;
                    mCurUser = strName;
                    return RoleTmp;
                }
            }
            return ERole.Unknow;
        }

        public bool fnAddUser(string strName, string strPwd,string strConfirm, ERole eRole)
        {
            if (strPwd != strConfirm)
            {
                MessageBox.Show("两次输入的密码不一样，请重新输入");
                return false;
            }

            if (null != mcfgUser.fnGetNodeByName(strName))
            {
                MessageBox.Show("此用户已经存在。");
                return false;
            }
            if (ERole.Operator == mRole)
            {
                MessageBox.Show("操作者不能创建用户");
                return false;
            }
            if (mRole > eRole)
            {
                MessageBox.Show("当前用户不能新建权限比自己高的用户");
                return false;
            }
            CCfgBase User = new CCfgBase(strName, fnCalcMd5(strPwd));
            User.fnSetAttribute(MsgDefine.UI_Role, eRole.ToString());
            mcfgUser.fnAddNode(User);
            return true;
        }

        public bool fnUpdateUser(string strName,  string strPwd, string strConfirm, ERole eRole)
        {
            if (strPwd != strConfirm)
            {
                MessageBox.Show("两次输入的密码不一样，请重新输入");
                return false;
            }

            CCfgBase User = mcfgUser.fnGetNodeByName(strName);
            if (null == User)
            {
                MessageBox.Show("此用户不存在。");
                return false;
            }

            if (mRole > eRole || mRole > fnGetUserRole(strName))
            {
                MessageBox.Show("当前用户不能修改权限比自己高的用户");
                return false;
            }
            User.Value = fnCalcMd5(strPwd);
            User.fnSetAttribute(MsgDefine.UI_Role, eRole.ToString());
            return true;
        }

        public  ERole fnGetUserRole(string strName)
        {
            CCfgBase User = mcfgUser.fnGetNodeByName(strName);
            if (User == null)
            {
                return ERole.Unknow;
            }
            string strRole = User.fnGetAttribute(MsgDefine.UI_Role);
            for (ERole RoleTmp = ERole.Super; RoleTmp < ERole.Unknow; RoleTmp++)
            {
                if (strRole == RoleTmp.ToString())
                {

                    return RoleTmp;
                }

            }
            return ERole.Unknow;
        }

        public bool fnDeleteUser(string strName)
        {

            ERole eRoleTmp = fnGetUserRole(strName);
            if (!(mRole < eRoleTmp))
            {
                MessageBox.Show("当前用户权限没有高于被删除用户的权限");
                return false;
            }

            CCfgBase User = mcfgUser.fnGetNodeByName(strName);
            if (null == User)
            {
                MessageBox.Show("没有此用户");
                return false;
            }
            mcfgUser.fnRemoveNode(User);
            return true;
            
        }

        public ERole fnStringToRole(string sRole)
        {
            for (ERole RoleTmp = ERole.Super; RoleTmp <= ERole.Unknow; RoleTmp++)
            {
                if(RoleTmp.ToString() == sRole)
                {
                    return RoleTmp;
                }
            }
            return ERole.Operator;
        }

        public List<string> fnGetRoleList()
        {
            List<string> lstRole = new List<string>();
            for (ERole RoleTmp = ERole.Super; RoleTmp <= ERole.Unknow; RoleTmp++)
            {
                lstRole.Add(RoleTmp.ToString());
            }
            return lstRole;
        }

        static public string fnCalcMd5(string strValue)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] b1 = System.Text.Encoding.Default.GetBytes(strValue);
            byte[] b2 = md5.ComputeHash(b1);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < b2.Length; i++)
            {
                sb.Append(b2[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }


}
