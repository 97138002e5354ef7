/*
 * Runs three xUnit checks against the management API through the shared Api helper: an invalid
 * post must return a JSON error that also appears in the API log, preflight and authorized GET
 * must echo only the permitted Origin, and the root path must serve a page linking to the login
 * route.
 */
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
            // An empty PlatformName is expected to be rejected.
            var result = Api.Post("Platform", Api.Login(), "PlatformName", "");
            Assert.True((bool)result["IsError"]);
            Assert.Equal(0, (int)result["ErrorCode"]);

            // Five levels up from the test output folder reaches the API project, so this depends
            // on the repository layout.
            var log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/GALRALIX.Velvatro.Manage.Api/App_Data/logs/api.log"));
            // The logged exception must carry the same message as the response.
            Assert.Contains("ERROR HandleApiError GALRALIX.Velvatro.Base.DsException: " + result["Msg"], log);
        }

        [Fact]
        public void Cors_AnswersOptionsAtOnceAndEchoesOnlyAnAllowedOrigin()
        {
            foreach (var origin in new[] { "http://127.0.0.1:8080", "http://a.test" })
            {
                // For the second origin, no header should be sent at all.
                var allowed = origin == "http://127.0.0.1:8080" ? new[] { origin } : new string[0];
                var options = new HttpRequestMessage(HttpMethod.Options, "manager");
                options.Headers.Add("Origin", origin);
                var preflight = Api.Client.SendAsync(options).Result;
                Assert.Equal(allowed, preflight.Headers.TryGetValues("Access-Control-Allow-Origin", out var values) ? values : new string[0]);
                Assert.Equal("", preflight.Content.ReadAsStringAsync().Result);

                var get = new HttpRequestMessage(HttpMethod.Get, "manager");
                get.Headers.Add("Origin", origin);
                // The token makes this an authorized request, not a rejected one.
                get.Headers.Add("Authorization", "Bearer " + Api.Login());
                Assert.Equal(allowed, Api.Client.SendAsync(get).Result.Headers.TryGetValues("Access-Control-Allow-Origin", out values) ? values : new string[0]);
            }
        }

        [Fact]
        public void Root_ServesTheIndexPage()
        {
            var page = Api.Client.GetStringAsync("/").Result;
            Assert.Contains("/managelogin", page);
        }
    }
}
