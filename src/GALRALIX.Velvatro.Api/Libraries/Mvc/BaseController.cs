/*
 * Base class for API controllers that need a signed-in caller. Before each action not marked
 * AllowAnonymous, it validates the OAuth access token and looks up the stored token record, then
 * puts that record in HttpContext.Items["TOKEN_DATA"]. If any step fails it throws DsException
 * 10000, which the global HandleApiError filter turns into a JSON error. After each action it
 * echoes an allowed Origin back as Access-Control-Allow-Origin. Every JSON reply from Ok, Error or
 * Json is wrapped in a ResultModel and written by JsonNetResult.
 */
using GALRALIX.ELROLIX.Service.Manager;
using GALRALIX.OAuth2Provider;
using GALRALIX.OAuth2Provider.Issuer;
using GALRALIX.OAuth2Provider.Request;
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Service.Manager;
using GALRALIX.Velvatro.Service.OAuth;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Configuration;
using System.Web.Mvc;

namespace GALRALIX.Velvatro.Api.Libraries.Mvc
{
    public class BaseController : Controller
    {
        private IManagerTokenService _userTokenService;
        /// <summary>
        /// Created on first use and kept for the rest of this controller instance's life, so
        /// AuthorizeRequest never reads it as null.
        /// </summary>
        public IManagerTokenService UserTokenService => _userTokenService ?? (_userTokenService = new ManagerTokenService());

        /// <summary>
        /// Built once per controller instance. AuthorizeRequest passes it to ResourceRequest and
        /// also uses its Issuer to decode the token, so both steps share one locator.
        /// </summary>
        private readonly IOAuthServiceLocator _serviceLocator;
        /// <summary>
        /// default constructor 
        /// </summary>
        public BaseController()
        {
            _serviceLocator = new OAuthServiceLocator();
        }

        /// <summary>
        /// 返回JSON对象，指示使用Newtonsoft Json
        /// </summary>
        /// <param name="data"></param>
        /// <param name="contentType"></param>
        /// <param name="contentEncoding"></param>
        /// <returns></returns>
        protected override JsonResult Json(object data, string contentType, System.Text.Encoding contentEncoding)
        {
            // Forwards with AllowGet. JsonNetResult.ExecuteResult never checks
            // JsonRequestBehavior, so the behaviour value does not block GET requests either way.
            return Json(data, contentType, contentEncoding, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 返回JSON对象，指示使用Newtonsoft Json
        /// </summary>
        /// <param name="data"></param>
        /// <param name="contentType"></param>
        /// <param name="contentEncoding"></param>
        /// <param name="behavior"></param>
        /// <returns></returns>
        protected override JsonResult Json(object data, string contentType, System.Text.Encoding contentEncoding, JsonRequestBehavior behavior)
        {
            // Replaces MVC's default JsonResult with JsonNetResult. When the result runs, a null
            // contentType becomes application/json and a null encoding leaves the response
            // encoding unchanged.
            return new JsonNetResult()
            {
                Data = data,
                ContentEncoding = contentEncoding,
                ContentType = contentType,
                JsonRequestBehavior = behavior,
            };
        }

        /// <summary>
        /// OnActionExecuted
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // The callback runs just before headers go out, so it also overrides an
            // Access-Control-Allow-Origin value set earlier. Remove then Add leaves exactly one
            // value, the caller's own origin. A disallowed origin leaves the headers untouched.
            Response.AddOnSendingHeaders((ctx) =>
            {
                // Force re-origion
                if (IsAllowedOrigin(ctx.Request.Params["HTTP_ORIGIN"]))
                {
                    ctx.Response.Headers.Remove("Access-Control-Allow-Origin");
                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", ctx.Request.Params["HTTP_ORIGIN"]);
                }
            });
        }

        /// <summary>
        /// 来源是否在配置 AllowedOrigins（逗号分隔）中
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static bool IsAllowedOrigin(string origin)
        {
            // A missing setting becomes an empty string, whose split yields one empty entry that
            // matches only an empty origin. Each entry is trimmed and compared without case, so
            // with AllowedOrigins set to "x, Y" the origin "y" matches the second entry. A null
            // origin never matches.
            return (WebConfigurationManager.AppSettings["AllowedOrigins"] ?? "").Split(',').Any(o => o.Trim().Equals(origin, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// OnActionExecuting
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Only the action descriptor's attributes are checked here, so AllowAnonymous placed
            // on a controller class does not skip authorization.
            if (!filterContext.ActionDescriptor.GetCustomAttributes(typeof(AllowAnonymousAttribute), true).Any())
            {
                AuthorizeRequest();
            }
        }

        /// <summary>
        /// 请求授权
        /// </summary>
        private void AuthorizeRequest()
        {
            try
            {
                // Authorize inspects the current request through the HttpRequest wrapper and the
                // locator's services. An OAuthException from it or from DecodeAccessToken is
                // converted by the catch below.
                var resourceRequest = new ResourceRequest(new HttpRequest(Request), _serviceLocator);

                var isAuthorized = resourceRequest.Authorize();

                if (isAuthorized)
                {
                    var tokenData = _serviceLocator.Issuer.DecodeAccessToken(resourceRequest.AccessToken);
                    // Decoding alone is not enough: the decoded TeamId and MemberId plus the token
                    // string must also yield a record from GetByUserId. A token that decodes but
                    // returns null there is rejected with the same 10000 error.
                    var tokenModel = UserTokenService.GetByUserId(tokenData.TeamId, tokenData.MemberId, resourceRequest.AccessToken);

                    if (tokenModel == null)
                    {
                        throw new DsException(10000, "登录已失效");
                    }

                    // Later code in the same request can read the token record from
                    // HttpContext.Items under this key. Items lasts only for this request.
                    HttpContext.Items["TOKEN_DATA"] = tokenModel;
                }
                else
                {
                    throw new DsException(10000, "登录已失效");
                }
            }
            catch (OAuthException e)
            {
                // Keeps the OAuth error description as the message but reports code 10000, so
                // every failure handled in this method carries the same code.
                throw new DsException(10000, e.ErrorDescription);
            }
        }

        /// <summary>
        ///     回复Model数据
        /// </summary>
        /// <param name="data">需要回复的Model</param>
        /// <param name="errorMsg">需要回复的错误信息，如果没错误信息，则保持为空</param>
        /// <param name="errorNo">错误编码</param>
        /// <param name="extra"></param>
        /// <returns></returns>
        protected JsonResult Ok(object data, string errorMsg = null, object extra = null, int errorNo = 0)
        {
            // base.Json dispatches into the Json overloads overridden above, so the ResultModel is
            // written by JsonNetResult. IsError stays false even when errorMsg or errorNo is
            // passed.
            return base.Json(ResultModel.Ok(data, errorMsg, extra, errorNo));
        }

        /// <summary>
        /// 有错误
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="errorNo">错误编码</param>
        /// <param name="extra"></param>
        /// <returns></returns>
        protected JsonResult Error(string errorMsg, object extra = null, int errorNo = 0)
        {
            // This method takes extra before errorNo, while ResultModel.NewError takes errorNo
            // before extra; the arguments are mapped by position accordingly.
            return base.Json(ResultModel.NewError(errorMsg, errorNo, extra));
        }
    }
}
