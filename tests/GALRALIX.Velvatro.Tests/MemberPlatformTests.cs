/*
 * Checks member search and platform management over HTTP. Member rows are seeded straight into the
 * database with Dapper through DbConnectionManipulator, while platforms are created through the
 * API. AddPlatform and Ids find a platform again by listing with PlatformName and reading RecId
 * from Data.Collection. The tests expect the name filter to match by prefix and the list to come
 * newest first.
 */
using System;
using System.Linq;
using Dapper;
using GALRALIX.Velvatro.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GALRALIX.Velvatro.Tests
{
    /// <summary>
    /// 会员查询（/member）与平台管理（/Platform）
    /// </summary>
    public class MemberPlatformTests
    {
        [Fact]
        public void MemberSearch_FiltersByNamePlaceAndCreationTime()
        {
            // An empty prefix leaves an eight-character code, which the new province, city and
            // area rows share.
            var code = Api.NewName("");
            var name = Api.NewName("会员");
            DbConnectionManipulator.RunMainDatabase(conn =>
            {
                // These inserts give no column list, so each of the three tables must have exactly
                // two columns.
                conn.Execute("insert into sys_province values (@code, '浙江省'); insert into sys_city values (@code, '杭州市'); insert into sys_area values (@code, '西湖区')", new { code });
                // Passing an array makes Dapper run the insert once per element, giving two
                // members that differ only in CreateTime.
                conn.Execute("insert into basic_meminfo (MemName, ShopName, Phone, Address, ProvinceCode, CityCode, AreaCode, CreateTime) values (@name, '店', '1', '路', @code, @code, @code, @time)",
                    new[] { new { name, code, time = new DateTime(2020, 1, 1) }, new { name, code, time = new DateTime(2020, 6, 1) } });
            });
            // Only the June row falls in the March-to-December window, and partial place names
            // such as 浙江 must still match. PageSize=1 would hide a second hit, but TotalCount
            // would still count it.
            var page = Api.Assert(Api.Get($"member?MemberName={name}&ProvinceName=浙江&CityName=杭州&AreaName=西湖&CreateTimeStart=2020-03-01&CreateTimeEnd=2020-12-31&PageSize=1", Api.Login()))["Data"];
            Assert.Equal(1, (int)page["TotalCount"]);
            Assert.Equal("杭州市", (string)page["Collection"][0]["CityName"]);
            // The same member, searched under another province, must give no hits.
            Assert.Equal(0, (int)Api.Get($"member?MemberName={name}&ProvinceName=江苏", Api.Login())["Data"]["TotalCount"]);
        }

        [Fact]
        public void PlatformSearch_FiltersByNameAndIsStop()
        {
            var token = Api.Login();
            var prefix = Api.NewName("p");
            var running = AddPlatform(token, prefix + "a");
            var stopped = AddPlatform(token, prefix + "b");
            // The update posts the record with its RecId and marks the second platform stopped.
            Api.Assert(Api.Post("Platform/" + stopped, token, "RecId", stopped.ToString(), "PlatformName", prefix + "b", "IsStop", "true"));

            // stopped comes before running because it was added later.
            Assert.Equal(new[] { stopped, running }, Ids(Api.Get("Platform?PlatformName=" + prefix, token)));
            Assert.Equal(new[] { stopped }, Ids(Api.Get($"Platform?PlatformName={prefix}&IsStop=true", token)));
            Assert.Equal(new[] { running }, Ids(Api.Get($"Platform?PlatformName={prefix}&IsStop=false", token)));
        }

        [Fact]
        public void PlatformInsert_AddsAPlatform()
        {
            var token = Api.Login();
            var name = Api.NewName("p");
            Api.Assert(Api.Post("Platform", token, "PlatformName", name, "AppKey", "key"));
            Assert.Equal("key", (string)Api.Get("Platform?PlatformName=" + name, token)["Data"]["Collection"][0]["AppKey"]);
        }

        [Fact]
        public void PlatformInsertAndUpdate_RefuseDuplicateRunningOrEmptyNames()
        {
            var token = Api.Login();
            var name = Api.NewName("p");
            var id = AddPlatform(token, name);
            var other = AddPlatform(token, name + "x");
            // A name held by a running platform is refused both on insert and when another
            // platform is renamed to it; an empty name is refused as well.
            Assert.True((bool)Api.Post("Platform", token, "PlatformName", name)["IsError"]);
            Assert.True((bool)Api.Post("Platform/" + other, token, "RecId", other.ToString(), "PlatformName", name)["IsError"]);
            Assert.True((bool)Api.Post("Platform/" + other, token, "RecId", other.ToString(), "PlatformName", "")["IsError"]);

            // Once the first platform is stopped, its name may be used by a new one.
            Api.Assert(Api.Post("Platform/" + id, token, "RecId", id.ToString(), "PlatformName", name, "IsStop", "true"));
            Api.Assert(Api.Post("Platform", token, "PlatformName", name));
        }

        [Fact]
        public void PlatformUpdate_ChangesThePlatformNamedInTheBody()
        {
            var token = Api.Login();
            var id = AddPlatform(token, Api.NewName("p"));
            var name = Api.NewName("renamed");
            Api.Assert(Api.Post("Platform/" + id, token, "RecId", id.ToString(), "PlatformName", name, "CallBackUrl", "http://cb.test/"));
            var platform = Api.Get("Platform/" + id, token)["Data"];
            Assert.Equal(name, (string)platform["PlatformName"]);
            Assert.Equal("http://cb.test/", (string)platform["CallBackUrl"]);
        }

        [Fact]
        public void PlatformDelete_RemovesThePlatform()
        {
            var token = Api.Login();
            var id = AddPlatform(token, Api.NewName("p"));
            Api.Assert(Api.Post("Platform/delete/" + id, token));
            // After deletion, the lookup must answer with Data as JSON null.
            Assert.Equal(JTokenType.Null, Api.Get("Platform/" + id, token)["Data"].Type);
        }

        [Fact]
        public void PlatformGetSingle_AnswersThePlatformWithDatesInUnixMilliseconds()
        {
            var token = Api.Login();
            var name = Api.NewName("p");
            var platform = Api.Assert(Api.Get("Platform/" + AddPlatform(token, name), token))["Data"];
            Assert.Equal(name, (string)platform["PlatformName"]);
            // Counted from 1970 on the local clock, so the site must use the same reckoning;
            // 120000 ms allows two minutes either way.
            var now = (DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.InRange((long)platform["CreateTime"], now - 120000, now + 120000);
        }

        [Fact]
        public void PlatformExist_TellsWhetherAnotherPlatformHasTheName()
        {
            var token = Api.Login();
            var name = Api.NewName("p");
            var id = AddPlatform(token, name);
            // recid=0 excludes no platform, so the name shows as taken; passing the platform's own
            // id excludes it, so the same name is free.
            Assert.True((bool)Api.Assert(Api.Get($"Platform/exist?name={name}&recid=0", token))["Data"]);
            Assert.False((bool)Api.Get($"Platform/exist?name={name}&recid={id}", token)["Data"]);
        }

        private static int AddPlatform(string token, string name)
        {
            Api.Assert(Api.Post("Platform", token, "PlatformName", name));
            // The newest match comes first, so First picks the platform just added.
            return Ids(Api.Get("Platform?PlatformName=" + name, token)).First();
        }

        private static int[] Ids(JObject result)
        {
            // Fails the test on an error answer before reading RecId from each listed platform.
            return Api.Assert(result)["Data"]["Collection"].Select(p => (int)p["RecId"]).ToArray();
        }
    }
}
