/*
 * Drives the running site over HTTP for the tests. Every call goes through Send, which adds a
 * Bearer token when one is given, blocks on the response and parses its body as a JSON object.
 * Login and AddManager build on Post and Get, and Assert fails a test when the answer has IsError
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace GALRALIX.Velvatro.Tests
{
    /// <summary>
    /// 通过 HTTP 调用已启动的站点（地址取环境变量 VELVATRO_URL）
    /// </summary>
    internal static class Api
    {
        /// <summary>
        /// All tests share one client, and VELVATRO_URL overrides the local default address.
        /// </summary>
        public static readonly HttpClient Client = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("VELVATRO_URL") ?? "http://127.0.0.1:8080")
        };

        public static JObject Get(string path, string token = null)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, path), token);
        }

        public static JObject Post(string path, string token = null, params string[] form)
        {
            // Form arguments come in name, value order, and a name may repeat. An odd trailing
            // name is dropped by the integer division: for example, 5 strings give 2 pairs.
            var pairs = Enumerable.Range(0, form.Length / 2).Select(i => new KeyValuePair<string, string>(form[2 * i], form[2 * i + 1]));
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(pairs) }, token);
        }

        public static JObject Send(HttpRequestMessage request, string token)
        {
            if (token != null) request.Headers.Add("Authorization", "Bearer " + token);
            return JObject.Parse(Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        public static string Login(string name = "admin", string pwd = "admin123")
        {
            var result = Post("managelogin", null, "username", name, "pwd", pwd);
            // When the cast gives null, the whole failed answer becomes the exception message.
            return (string)result["Data"]["tokenString"] ?? throw new InvalidOperationException(result.ToString());
        }

        /// <summary>新增管理员并返回其编号</summary>
        public static int AddManager(string token, string name, string pwd = "pw", bool isSystemManager = false)
        {
            Assert(Post("manager", token, "LoginName", name, "LoginPwd", pwd, "IsSystemManager", isSystemManager.ToString()));
            // Single picks the entry whose LoginName is exactly name and throws unless there is
            // exactly one.
            return (int)Get("manager?LoginName=" + name, token)["Data"]["Collection"].Single(m => (string)m["LoginName"] == name)["Id"];
        }

        public static JObject Assert(JObject result)
        {
            Xunit.Assert.False((bool)result["IsError"], result.ToString());
            return result;
        }

        public static string NewName(string prefix)
        {
            // Eight hex characters of a new GUID keep names apart across test runs.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
