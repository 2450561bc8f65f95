/*
 * Tests the role-based user table on the shared User.Instance singleton. fnLoginAdmin puts a new
 * config tree in place and logs in an Admin, and fnRefused checks that a refused call shows
 * exactly one message box. Since login changes the singleton's role, the tests that log in set
 * mRole back to Operator when they finish.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace TorvaNor.Tests
{
    public class UserTests
    {
        /// <summary>
        /// A fresh user table with one Admin "boss" (password "pw"), logged in as that Admin.
        /// </summary>
        static CCfgBase fnLoginAdmin()
        {
            CCfgBase project = new CCfgBase("Project", "");
            // The role starts at Super so that fnAddUser may create an Admin; this test file does
            // not show that any lower role can.
            User.Instance.mRole = ERole.Super;
            User.Instance.fnSetCfg(project);
            Assert.True(User.Instance.fnAddUser("boss", "pw", "pw", ERole.Admin));
            // A successful fnCheckUser also sets mRole and mCurUser on the singleton, as the next
            // test asserts.
            Assert.Equal(ERole.Admin, User.Instance.fnCheckUser("boss", "pw"));
            return project;
        }

        /// <summary>
        /// The call shows one message box and answers false.
        /// </summary>
        static void fnRefused(Func<bool> call)
        {
            // ok starts true, so if the call never runs inside fnCloseBoxes, Assert.False fails.
            // Assert.Single requires exactly one box text.
            bool ok = true;
            Assert.Single(Ui.fnCloseBoxes(() => ok = call()));
            Assert.False(ok);
        }

        [Fact]
        public void LoginByMd5PasswordSetsRoleAndUser()
        {
            CCfgBase project = fnLoginAdmin();
            // Users are stored as child nodes of a "User" node, and each node's Value holds the
            // MD5 of the password.
            CCfgBase boss = project.fnGetNodeByName("User").fnGetNodeByName("boss");
            Assert.Equal(User.fnCalcMd5("pw"), boss.Value);
            // The fixed expected hash of "abc" requires lowercase hex with no separators.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", User.fnCalcMd5("abc"));
            Assert.Equal(ERole.Admin, User.Instance.mRole);
            Assert.Equal("boss", User.Instance.mCurUser);
            User.Instance.mRole = ERole.Operator;
        }

        [Fact]
        public void LoginRefusesUnknownUserAndWrongPassword()
        {
            fnLoginAdmin();
            ERole role = ERole.Super;
            Assert.Single(Ui.fnCloseBoxes(() => role = User.Instance.fnCheckUser("nobody", "pw")));
            Assert.Equal(ERole.Unknow, role);
            Assert.Single(Ui.fnCloseBoxes(() => role = User.Instance.fnCheckUser("boss", "bad")));
            Assert.Equal(ERole.Unknow, role);
            // Failed logins do not touch the role set by the earlier Admin login.
            Assert.Equal(ERole.Admin, User.Instance.mRole);
            User.Instance.mRole = ERole.Operator;
        }

        [Fact]
        public void AddingUsersFollowsTheRoleRules()
        {
            fnLoginAdmin();
            // The password and the confirmation differ.
            fnRefused(() => User.Instance.fnAddUser("eng", "a", "b", ERole.Engineer));
            // "boss" already exists.
            fnRefused(() => User.Instance.fnAddUser("boss", "a", "a", ERole.Engineer));
            // An Admin may not create a Super.
            fnRefused(() => User.Instance.fnAddUser("top", "a", "a", ERole.Super));
            Assert.True(User.Instance.fnAddUser("peer", "a", "a", ERole.Admin));
            Assert.True(User.Instance.fnAddUser("op", "a", "a", ERole.Operator));

            // Drops to Operator. Operators may not add users, and the refused name is never
            // stored.
            User.Instance.mRole = ERole.Operator;
            fnRefused(() => User.Instance.fnAddUser("op2", "a", "a", ERole.Operator));
            Assert.Equal(ERole.Unknow, User.Instance.fnGetUserRole("op2"));
        }

        [Fact]
        public void UpdatingAndDeletingFollowTheRoleRules()
        {
            fnLoginAdmin();
            Assert.True(User.Instance.fnAddUser("eng", "a", "a", ERole.Engineer));
            // The password and the confirmation differ.
            fnRefused(() => User.Instance.fnUpdateUser("eng", "b", "c", ERole.Engineer));
            fnRefused(() => User.Instance.fnUpdateUser("ghost", "b", "b", ERole.Engineer));
            // Raising a user to Super is refused, but lowering Engineer to Operator succeeds.
            fnRefused(() => User.Instance.fnUpdateUser("eng", "b", "b", ERole.Super));
            Assert.True(User.Instance.fnUpdateUser("eng", "b", "b", ERole.Operator));
            Assert.Equal(ERole.Operator, User.Instance.fnGetUserRole("eng"));
            // This login as eng sets mRole to Operator, which is why it is set back to Admin
            // before the deletions.
            Assert.Equal(ERole.Operator, User.Instance.fnCheckUser("eng", "b"));
            fnRefused(() => User.Instance.fnUpdateUser("boss", "x", "x", ERole.Operator));
            Assert.Equal(ERole.Admin, User.Instance.fnGetUserRole("boss"));

            User.Instance.mRole = ERole.Admin;
            fnRefused(() => User.Instance.fnDeleteUser("boss"));
            fnRefused(() => User.Instance.fnDeleteUser("ghost"));
            Assert.True(User.Instance.fnDeleteUser("eng"));
            Assert.Equal(ERole.Unknow, User.Instance.fnGetUserRole("eng"));
            User.Instance.mRole = ERole.Operator;
        }

        [Fact]
        public void RolesConvertFromTheirNames()
        {
            Assert.Equal(ERole.Engineer, User.Instance.fnStringToRole("Engineer"));
            Assert.Equal(ERole.Unknow, User.Instance.fnStringToRole("Unknow"));
            // An unrecognised name maps to Operator, not to Unknow.
            Assert.Equal(ERole.Operator, User.Instance.fnStringToRole("nonsense"));
            // The list follows the enum order from highest to lowest, with Unknow last.
            Assert.Equal(new List<string> { "Super", "Admin", "Engineer", "Operator", "Unknow" }, User.Instance.fnGetRoleList());
        }
    }
}
