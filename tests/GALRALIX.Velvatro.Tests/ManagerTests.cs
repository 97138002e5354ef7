/*
 * Exercises login, token checking and manager administration on the running site through Api. Each
 * test creates managers under fresh names so that runs do not collide. The tests expect ErrorCode
 * -1000 for an unknown login name and 10000 for every refused token. One test signs and stores a
 * token in-process with OAuthIssuer and ManagerTokenService. For that, the test process needs the
 * same OAuth2Provider.TokenKey setting as the site, or that token would be refused for its
 * signature rather than its age.
 */
using System;
using System.Linq;
using GALRALIX.ELROLIX.Service.Manager;
using GALRALIX.OAuth2Provider.Issuer;
using GALRALIX.Velvatro.Base.Managers;
using Xunit;

namespace GALRALIX.Velvatro.Tests
{
    /// <summary>
    /// 登录、令牌验证与管理员管理（/managelogin、/manager）
    /// </summary>
    public class ManagerTests
    {
        [Fact]
        public void Login_AnswersATokenThatTheTokenCheckAccepts()
        {
            var result = Api.Assert(Api.Post("managelogin", null, "username", "admin", "pwd", "admin123"));
            Assert.Equal("admin", (string)result["Data"]["managerInfo"]["MemberName"]);
            Api.Assert(Api.Get("manager", (string)result["Data"]["tokenString"]));
        }

        [Fact]
        public void Login_RefusesUnknownNameWrongPasswordAndDisabledManager()
        {
            Assert.Equal(-1000, (int)Api.Post("managelogin", null, "username", Api.NewName("nobody"), "pwd", "x")["ErrorCode"]);
            // A wrong password only has to be refused; no particular code is checked.
            Assert.True((bool)Api.Post("managelogin", null, "username", "admin", "pwd", "wrong")["IsError"]);

            var token = Api.Login();
            var name = Api.NewName("disabled");
            var id = Api.AddManager(token, name);
            // CurStatus 1 is Disable in the CurStatus enum, so the login below must fail.
            Api.Assert(Api.Post("manager/" + id, token, "CurStatus", "1"));
            Assert.True((bool)Api.Post("managelogin", null, "username", name, "pwd", "pw")["IsError"]);
        }

        [Fact]
        public void TokenCheck_RefusesMissingAlteredExpiredAndDeletedManagerTokens()
        {
            var token = Api.Login();
            // Swaps the sixth character of the payload part, choosing A or B so it always differs,
            // which makes the signature check fail.
            var altered = token.Substring(0, 5) + (token[5] == 'A' ? 'B' : 'A') + token.Substring(6);
            // Signed like a real token but dated two years back, so it decodes and is refused for
            // any expiration length under two years.
            var expired = new OAuthIssuer().GenerateAccessToken(new TokenData { ConsumerId = 10000, MemberId = 1, TeamId = -1, RedirectUri = "", Timestamp = DateTime.UtcNow.AddYears(-2).Ticks });
            // Stored as manager 1's token, so the refusal has to come from its age.
            new ManagerTokenService().Save(new ManagerToken { ManagerId = 1, Token = expired });
            var name = Api.NewName("deleted");
            var id = Api.AddManager(token, name);
            // Taken before the manager is deleted, so the token is still validly signed and young
            // when it is sent.
            var deleted = Api.Login(name, "pw");
            Api.Assert(Api.Post("manager/batchdel", token, "ids", id.ToString()));

            // The null entry sends no Authorization header, which covers the missing-token case.
            foreach (var refused in new[] { null, altered, expired, deleted })
            {
                var result = Api.Get("manager", refused);
                Assert.True((bool)result["IsError"]);
                Assert.Equal(10000, (int)result["ErrorCode"]);
            }
        }

        [Fact]
        public void Search_ListsManagersByNameStatusAndIdWithCanEdit()
        {
            var token = Api.Login();
            var name = Api.NewName("listed");
            var id = Api.AddManager(token, name);
            // Filters by name, status 0 (Enabled) and id together; a manager just created by admin
            // must show CanEdit as true.
            var page = Api.Assert(Api.Get($"manager?LoginName={name}&CurStatus=0&MemberId={id}", token))["Data"];
            Assert.Equal(1, (int)page["TotalCount"]);
            Assert.True((bool)page["Collection"][0]["CanEdit"]);
            // Status 1 must leave out the enabled new manager.
            Assert.Equal(0, (int)Api.Get($"manager?LoginName={name}&CurStatus=1", token)["Data"]["TotalCount"]);
        }

        [Fact]
        public void Insert_AddsAManagerWhoCanLogIn()
        {
            var token = Api.Login();
            var name = Api.NewName("added");
            Api.AddManager(token, name, "secret");
            Api.Login(name, "secret");
        }

        [Fact]
        public void Insert_RefusesDuplicateOrEmptyNamesAndNonSystemManagers()
        {
            var token = Api.Login();
            var name = Api.NewName("dup");
            Api.AddManager(token, name);
            // A repeated name, a name of only a space, and an empty password must each be refused.
            Assert.True((bool)Api.Post("manager", token, "LoginName", name, "LoginPwd", "pw")["IsError"]);
            Assert.True((bool)Api.Post("manager", token, "LoginName", " ", "LoginPwd", "pw")["IsError"]);
            Assert.True((bool)Api.Post("manager", token, "LoginName", Api.NewName("nopwd"), "LoginPwd", "")["IsError"]);

            var plain = Api.Login(name, "pw");
            var other = Api.NewName("other");
            // A manager added with the default flag, not a system manager, may not add others, and
            // the refused name must not have been stored.
            Assert.True((bool)Api.Post("manager", plain, "LoginName", other, "LoginPwd", "pw")["IsError"]);
            Assert.False((bool)Api.Get("manager/exist?loginname=" + other, token)["Data"]);
        }

        [Fact]
        public void Update_ChangesPasswordStatusAndSystemFlag()
        {
            var token = Api.Login();
            var name = Api.NewName("changed");
            var id = Api.AddManager(token, name);
            // Logging in with newpw below proves the password was saved; status 2 is TempDisable
            // in the enum.
            Api.Assert(Api.Post("manager/" + id, token, "LoginPwd", "newpw", "IsSystemManager", "true", "CurStatus", "0"));
            var manager = Api.Get("manager/" + id, token)["Data"];
            Assert.True((bool)manager["IsSystemManager"]);
            Api.Login(name, "newpw");
            Api.Assert(Api.Post("manager/" + id, token, "CurStatus", "2"));
            Assert.Equal(2, (int)Api.Get("manager/" + id, token)["Data"]["CurStatus"]);
        }

        [Fact]
        public void Update_LetsANonSystemManagerChangeOnlyTheirOwnPassword()
        {
            var token = Api.Login();
            var name = Api.NewName("plain");
            var id = Api.AddManager(token, name);
            var plain = Api.Login(name, "pw");
            // A plain manager may not raise their own flag or change manager 1's password, but may
            // change their own.
            Assert.True((bool)Api.Post("manager/" + id, plain, "IsSystemManager", "true", "CurStatus", "0")["IsError"]);
            Assert.True((bool)Api.Post("manager/1", plain, "LoginPwd", "taken", "CurStatus", "0")["IsError"]);
            Assert.False((bool)Api.Get("manager/" + id, token)["Data"]["IsSystemManager"]);
            Api.Assert(Api.Post("manager/" + id, plain, "LoginPwd", "mine", "CurStatus", "0"));
            Api.Login(name, "mine");
            // Logging in with the defaults again shows that admin's password stayed admin123.
            Api.Login();
        }

        [Fact]
        public void GetSingle_AnswersOneManager()
        {
            var manager = Api.Assert(Api.Get("manager/1", Api.Login()))["Data"];
            Assert.Equal("admin", (string)manager["LoginName"]);
        }

        [Fact]
        public void BatchDelete_RemovesManagersAndRefusesNoIds()
        {
            var token = Api.Login();
            var names = new[] { Api.NewName("del"), Api.NewName("del") };
            var ids = names.Select(n => Api.AddManager(token, n).ToString()).ToArray();
            // ids is repeated as a form field, once per manager.
            Api.Assert(Api.Post("manager/batchdel", token, "ids", ids[0], "ids", ids[1]));
            Assert.All(names, n => Assert.False((bool)Api.Get("manager/exist?loginname=" + n, token)["Data"]));
            // A post with no form fields must be an error.
            Assert.True((bool)Api.Post("manager/batchdel", token)["IsError"]);
        }

        [Fact]
        public void ExistLoginName_TellsWhetherANameIsTaken()
        {
            var token = Api.Login();
            // The seeded admin name must be reported as taken.
            Assert.True((bool)Api.Assert(Api.Get("manager/exist?loginname=admin", token))["Data"]);
            Assert.False((bool)Api.Get("manager/exist?loginname=" + Api.NewName("free"), token)["Data"]);
        }
    }
}
