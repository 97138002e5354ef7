/*
 * Controller base with the same JSON helpers as BaseController but no authorization step: actions
 * run without a token check and nothing is placed in HttpContext.Items. Its CORS handling also
 * differs, echoing any Origin the request carries instead of consulting the AllowedOrigins
 * setting. Ok and Error wrap data in a ResultModel and, through the overridden Json overloads,
 * write it with JsonNetResult.
 */
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;

namespace GALRALIX.Velvatro.Api.Libraries.Mvc
{
    public class NoValidateBaseController : Controller
    {
        /// <summary>
        /// OnActionExecuted
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // Runs just before headers are sent. Any non-null origin value replaces an earlier
            // Access-Control-Allow-Origin header, and a request without one keeps whatever header
            // was already set.
            Response.AddOnSendingHeaders((ctx) =>
            {
                // Force re-origion
                if (ctx.Request.Params["HTTP_ORIGIN"] != null)
                {
                    ctx.Response.Headers.Remove("Access-Control-Allow-Origin");
                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", ctx.Request.Params["HTTP_ORIGIN"]);
                }
            });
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
            // AllowGet is passed on, though JsonNetResult does not act on JsonRequestBehavior.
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
            // A null contentType becomes application/json when the result executes, and a null
            // encoding leaves the response encoding as it was.
            return new JsonNetResult()
            {
                Data = data,
                ContentEncoding = contentEncoding,
                ContentType = contentType,
                JsonRequestBehavior = behavior,
            };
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
            // IsError is false here even if errorMsg or errorNo is supplied.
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
            // ResultModel.NewError takes errorNo before extra, unlike this method; the arguments
            // are passed in that order.
            return base.Json(ResultModel.NewError(errorMsg, errorNo, extra));
        }
    }
}
