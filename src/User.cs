/*
 * Keeps the logged-in user and role for the process, with accounts stored as child nodes of a User
 * node in a CCfgBase tree. Each account node's value is an MD5 hex hash of the password, and its
 * Role attribute names an ERole. fnSetCfg must run first, because every lookup goes through
 * mcfgUser, which is null until then. fnCheckUser sets the current role, and the add, update and
 * delete methods compare it against the target role, treating a role earlier in ERole order as the
 * stronger one.
 */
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

        /// <summary>
        /// Until a successful fnCheckUser the current role is Operator, which fnAddUser refuses
        /// outright.
        /// </summary>
        public ERole mRole = ERole.Operator;
        public string mCurUser = "";

        public User()
        {

        }

        public void fnSetCfg(CCfgBase cfg)
        {
            // Reuses an existing User child, otherwise creates and attaches an empty one, so
            // accounts always have a parent node before any is added.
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
            CCfgBase cfgUser = mcfgUser.fnGetNodeByName(strName);
            if (cfgUser == null)
            {
                MessageBox.Show("此用户不存在");
                return ERole.Unknow;
            }
            // Only hashes are compared, so an account node whose value holds a plain-text password
            // never matches.
            string strPwdMd5 = fnCalcMd5(strPwd);
            if (cfgUser.Value != strPwdMd5)
            {
                MessageBox.Show("用户或密码不正确");
                return ERole.Unknow;
            }
            string strRole = cfgUser.fnGetAttribute(MsgDefine.UI_Role);
            // Scans from Super up to but not including Unknow; a stored role matching none of them
            // returns Unknow and leaves mRole and mCurUser unchanged.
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
            // A current role that comes after Super asking to create a Super account gives mRole >
            // eRole and is refused, while an equal role passes.
            if (mRole > eRole)
            {
                MessageBox.Show("当前用户不能新建权限比自己高的用户");
                return false;
            }
            CCfgBase cfgUser = new CCfgBase(strName, fnCalcMd5(strPwd));
            cfgUser.fnSetAttribute(MsgDefine.UI_Role, eRole.ToString());
            mcfgUser.fnAddNode(cfgUser);
            return true;
        }

        public bool fnUpdateUser(string strName,  string strPwd, string strConfirm, ERole eRole)
        {
            if (strPwd != strConfirm)
            {
                MessageBox.Show("两次输入的密码不一样，请重新输入");
                return false;
            }

            CCfgBase cfgUser = mcfgUser.fnGetNodeByName(strName);
            if (null == cfgUser)
            {
                MessageBox.Show("此用户不存在。");
                return false;
            }

            // Neither the new role nor the account's existing role may come before the current
            // role; after that, the hash and role are overwritten even if the password is
            // unchanged.
            if (mRole > eRole || mRole > fnGetUserRole(strName))
            {
                MessageBox.Show("当前用户不能修改权限比自己高的用户");
                return false;
            }
            cfgUser.Value = fnCalcMd5(strPwd);
            cfgUser.fnSetAttribute(MsgDefine.UI_Role, eRole.ToString());
            return true;
        }

        public  ERole fnGetUserRole(string strName)
        {
            CCfgBase cfgUser = mcfgUser.fnGetNodeByName(strName);
            if (cfgUser == null)
            {
                return ERole.Unknow;
            }
            string strRole = cfgUser.fnGetAttribute(MsgDefine.UI_Role);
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
            // Deletion needs a strictly earlier role than the target, so users of equal role
            // cannot delete each other. A missing name yields Unknow here, so a caller whose role
            // comes before Unknow passes and gets the no-such-user message below.
            if (!(mRole < eRoleTmp))
            {
                MessageBox.Show("当前用户权限没有高于被删除用户的权限");
                return false;
            }

            CCfgBase cfgUser = mcfgUser.fnGetNodeByName(strName);
            if (null == cfgUser)
            {
                MessageBox.Show("没有此用户");
                return false;
            }
            mcfgUser.fnRemoveNode(cfgUser);
            return true;
            
        }

        public ERole fnStringToRole(string sRole)
        {
            // Unlike fnGetUserRole, this loop includes Unknow, and text matching no role falls
            // back to Operator.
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
            // Encoding.Default decides which bytes are hashed, so stored hashes match only where
            // the same default encoding is in effect; the 16-byte digest becomes 32 lowercase hex
            // characters.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(strValue);
            byte[] hash = md5.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }


}
