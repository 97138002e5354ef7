using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace GALRALIX.Velvatro.Tests
{
    /// <summary>
    /// 站点：错误处理与日志、跨域、首页
    /// </summary>
    public class SiteTests
    {
        [Fact]
        public void ApiError_AnswersJsonErrorAndWritesTheLog()
        {
            var result = Api.Post("Platform", Api.Login(), "PlatformName", "");
            Assert.True((bool)result["IsError"]);
            Assert.Equal(0, (int)result["ErrorCode"]);

            var log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../003_GALRALIXVelvatro/src/Manage/Api/App_Data/logs/api.log"));
            Assert.Contains("ERROR HandleApiError GALRALIX.Velvatro.Base.DsException: " + result["Msg"], log);
        }

        [Fact]
        public void Cors_AnswersOptionsAtOnceAndEchoesTheOrigin()
        {
            var options = new HttpRequestMessage(HttpMethod.Options, "manager");
            options.Headers.Add("Origin", "http://a.test");
            var preflight = Api.Client.SendAsync(options).Result;
            Assert.Equal("http://a.test", preflight.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("", preflight.Content.ReadAsStringAsync().Result);

            var get = new HttpRequestMessage(HttpMethod.Get, "manager");
            get.Headers.Add("Origin", "http://b.test");
            get.Headers.Add("Authorization", "Bearer " + Api.Login());
            Assert.Equal("http://b.test", Api.Client.SendAsync(get).Result.Headers.GetValues("Access-Control-Allow-Origin").Single());
        }

        [Fact]
        public void Root_ServesTheIndexPage()
        {
            var page = Api.Client.GetStringAsync("/").Result;
            Assert.Contains("/managelogin", page);
        }
    }
}
