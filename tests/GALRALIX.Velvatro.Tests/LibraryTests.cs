/*
 * Calls library code in-process rather than over HTTP: OAuthResult writing into a fake request
 * context, the OAuth repositories and password hasher, and PagedList paging. FakeContext records
 * what the result writes, so assertions read its buffer and header collection instead of a real
 * response.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using GALRALIX.OAuth2Provider.Response;
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.OAuth;
using Xunit;

namespace GALRALIX.Velvatro.Tests
{
    /// <summary>
    /// 类库的公开调用：OAuthResult、OAuth 仓储、PagedList
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// The cases expect JSONP only for a dotted identifier. A call expression, an empty dotted
        /// segment or a missing callback each fall back to the plain JSON body.
        /// </summary>
        [Theory]
        [InlineData("app.on_token1", "/**/app.on_token1({\"a\":1});")]
        [InlineData("alert(1)//", "{\"a\":1}")]
        [InlineData("a..b", "{\"a\":1}")]
        [InlineData(null, "{\"a\":1}")]
        public void OAuthResult_WritesJsonpOnlyForAValidCallbackName(string callback, string expected)
        {
            var response = new OAuthResponse { ContentType = "application/json", Body = "{\"a\":1}" };
            response.Headers["Cache-Control"] = "no-store";
            // A null value here leaves QueryString["callback"] null, as for a request without a
            // callback.
            var context = new FakeContext(new NameValueCollection { { "callback", callback } });

            new OAuthResult(response).ExecuteResult(new ControllerContext { HttpContext = context });

            Assert.Equal(expected, context.Written.ToString());
            Assert.Equal("application/json", context.Response.ContentType);
            // The header set on OAuthResponse must reach the response through AddHeader.
            Assert.Equal("no-store", context.Headers["Cache-Control"]);
        }

        /// <summary>
        /// 不触及 System.Web 运行时的请求上下文（Mono 下 HttpUtility、HttpRequest 一经使用，ConfigurationManager 便不再读取测试的配置文件）
        /// </summary>
        private class FakeContext : HttpContextBase
        {
            /// <summary>
            /// FakeResponse writes into these two collections, so the assertions read them
            /// directly.
            /// </summary>
            public readonly StringBuilder Written = new StringBuilder();
            public readonly NameValueCollection Headers = new NameValueCollection();

            public FakeContext(NameValueCollection query)
            {
                Request = new FakeRequest(query);
                Response = new FakeResponse(this);
            }

            public override HttpRequestBase Request { get; }
            public override HttpResponseBase Response { get; }

            private class FakeRequest : HttpRequestBase
            {
                public FakeRequest(NameValueCollection query) { QueryString = query; }
                public override NameValueCollection QueryString { get; }
            }

            /// <summary>
            /// Overrides only the content type, status, header and write members. Any other
            /// HttpResponseBase member throws NotImplementedException by default, so OAuthResult
            /// calling another one makes this test fail.
            /// </summary>
            private class FakeResponse : HttpResponseBase
            {
                private readonly FakeContext _context;
                public FakeResponse(FakeContext context) { _context = context; }
                public override string ContentType { get; set; }
                public override int StatusCode { get; set; }
                public override void ClearHeaders() { _context.Headers.Clear(); }
                public override void AddHeader(string name, string value) { _context.Headers.Add(name, value); }
                public override void ClearContent() { _context.Written.Clear(); }
                public override void Write(string s) { _context.Written.Append(s); }
            }
        }

        /// <summary>
        /// Expects seeded data: a manager with user id 1 named admin with password admin123, and a
        /// consumer whose client id is 10000.
        /// </summary>
        [Fact]
        public void Repositories_FindTheManagerTheConsumerAndCheckPasswords()
        {
            var owners = new ResourceOwnerRepository();
            var owner = (ResourceOwner)owners.GetByUsername(10000, "admin", "admin123");
            Assert.Equal(1, owner.UserId);
            Assert.Equal("admin", owner.Username);
            // Assert.Same requires the very object returned by GetByUsername, not an equal copy.
            Assert.Same(owner, owners.GetByResourceOwnerId(10000, 1));
            Assert.False(owners.IsConsumerApproved(1, 10000));
            // Approval is checked before and after, so the test shows that ApproveConsumer changes
            // the repository's state.
            owners.ApproveConsumer(1, 10000);
            Assert.True(owners.IsConsumerApproved(1, 10000));
            // A wrong password must throw DsException, while an unknown client id below gives
            // null.
            Assert.Throws<DsException>(() => new ResourceOwnerRepository().GetByUsername(10000, "admin", "wrong"));

            Assert.Equal("10000", ((Consumer)new ConsumerRepository().GetByClientId("10000")).ClientId);
            Assert.Null(new ConsumerRepository().GetByClientId("any"));

            // Expects two strings that differ only in letter case to match.
            Assert.True(new Md5PasswordHasher().CheckPassword("Secret", "secret"));
            Assert.False(new Md5PasswordHasher().CheckPassword("secret", "secret2"));
        }

        [Fact]
        public void PagedList_CountsPagesAndTakesThePage()
        {
            var items = Enumerable.Range(1, 45).ToList();

            // Page 3 of 20 over 45 items: 45/20 rounded up gives 3 pages, and the page holds items
            // 41 to 45, so there is a previous page but no next one.
            var queried = new PagedList<int>(items.AsQueryable(), 3, 20);
            Assert.Equal(new[] { 3, 45 }, new[] { queried.TotalPages, queried.TotalCount });
            Assert.Equal(Enumerable.Range(41, 5), queried.Collection);
            Assert.True(queried.HasPreviousPage);
            Assert.False(queried.HasNextPage);

            // Expects a page index of 0 to be treated as page 1, giving items 1 to 20.
            var first = new PagedList<int>(items, 0, 20);
            Assert.Equal(1, first.PageIndex);
            Assert.Equal(Enumerable.Range(1, 20), first.Collection);
            Assert.True(first.HasNextPage);

            // With a given total of 45, page 2 still skips 20 items and gives 21 to 40; the extra
            // true argument makes it take from the start instead.
            Assert.Equal(Enumerable.Range(21, 20), new PagedList<int>(items, 2, 20, 45).Collection);
            Assert.Equal(Enumerable.Range(1, 20), new PagedList<int>(items, 2, 20, 45, true).Collection);
            // Here the three items are kept whole as the page, while the page count comes from the
            // given total: 45/2 rounded up is 23.
            var counted = new PagedList<int>(items.Take(3), 2, 2, 45, 0);
            Assert.Equal(new[] { 1, 2, 3 }, counted.Collection);
            Assert.Equal(23, counted.TotalPages);
        }
    }
}
