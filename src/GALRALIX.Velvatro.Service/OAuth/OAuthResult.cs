/*
 * An MVC ActionResult that writes an OAuth response to the HTTP response, copying its headers,
 * content type and body. When the request has a callback query parameter that passes
 * IsCallbackName, the body is wrapped as a JSONP call; otherwise it is written as is. In both
 * branches the status is set to 200.
 */
using System.Web.Mvc;
using System.Web.Routing;
using GALRALIX.OAuth2Provider;
using GALRALIX.OAuth2Provider.Issuer;
using GALRALIX.OAuth2Provider.Repository;
using GALRALIX.OAuth2Provider.Response;
using GALRALIX.Velvatro.Service.Manager;

namespace GALRALIX.Velvatro.Service.OAuth
{
    /// <summary>
    /// OAuth 结果
    /// </summary>
    public class OAuthResult : ActionResult
    {
        public OAuthResult(OAuthResponse response)
        {
            OAuthResponse = response;
        }

        /// <summary>
        /// OAuth 响应
        /// </summary>
        public OAuthResponse OAuthResponse { get; private set; }

        /// <summary>
        /// 执行结果
        /// </summary>
        /// <param name="context"></param>
        public override void ExecuteResult(ControllerContext context)
        {
            // Drops any headers set earlier, so the OAuth headers are added to a clean set.
            context.HttpContext.Response.ClearHeaders();


            foreach (var key in OAuthResponse.Headers)
                context.HttpContext.Response.AddHeader(key.Key, key.Value);

            context.HttpContext.Response.ContentType = OAuthResponse.ContentType;
            context.HttpContext.Response.ClearContent();

            var data = OAuthResponse.Body;

            // A whitespace-only callback counts as absent; the value is trimmed before both the
            // check and the output.
            var callback = context.HttpContext.Request.QueryString["callback"];
            if (!string.IsNullOrWhiteSpace(callback) && IsCallbackName(callback.Trim()))
            {
                // nosniff tells browsers not to guess another content type for the script body.
                context.HttpContext.Response.AddHeader("X-Content-Type-Options", "nosniff");
                context.HttpContext.Response.Write("/**/" + callback.Trim() + "(" + data + ");");
                context.HttpContext.Response.StatusCode = 200;
            }
            else
            {
                context.HttpContext.Response.Write(data);
                context.HttpContext.Response.StatusCode = 200;
            }
        }

        /// <summary>
        /// Accepts dot-separated identifiers in which each segment starts with a letter, _ or $ and
        /// may then contain digits: app.cb_1 passes, while 1cb, a..b, a. and the empty string fail.
        /// </summary>
        private static bool IsCallbackName(string name)
        {
            bool segmentStart = true;
            foreach (var ch in name)
            {
                if (ch == '.')
                {
                    if (segmentStart) return false;
                    segmentStart = true;
                    continue;
                }
                bool isWordChar = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || ch == '_' || ch == '$';
                bool isDigit = ch >= '0' && ch <= '9';
                if (!isWordChar && !(isDigit && !segmentStart)) return false;
                segmentStart = false;
            }
            // If segmentStart is still true here, the name was empty or ended with a dot.
            return !segmentStart;
        }
    }

}
