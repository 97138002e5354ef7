/*
 * Global MVC exception filter, registered in Global.asax.cs, that turns an unhandled action
 * exception into a JSON ResultModel error carrying the exception's message, then logs the
 * exception through NLog.
 */
using GALRALIX.Velvatro.Base;
using NLog;
using System;
using System.Text;
using System.Web.Mvc;

namespace GALRALIX.Velvatro.Api.Libraries.Mvc
{
    /// <summary>
    /// Api接口全局异常捕获
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class HandleApiError : HandleErrorAttribute
    {
        private static readonly Logger Logger = LogManager.GetLogger("HandleApiError");

        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnException(ExceptionContext filterContext)
        {
            // Another filter already dealt with the exception, so nothing is written or logged.
            if (filterContext.ExceptionHandled)
                return;

            if (filterContext.Exception != null)
            {
                // A DsException contributes its ErrorCode, for example 10000 from BaseController's
                // authorization step. Any other exception type reports 0 but still sends its own
                // Message to the client.
                var code = 0;

                if (filterContext.Exception is DsException)
                {
                    code = (filterContext.Exception as DsException).ErrorCode;
                }

                filterContext.Result = new JsonNetResult
                {
                    ContentEncoding = Encoding.UTF8,
                    ContentType = "application/json",
                    Data = ResultModel.NewError(filterContext.Exception.Message, code),
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };

                // Marking it handled stops MVC from rethrowing the exception, so the JSON result
                // is what the client receives.
                filterContext.ExceptionHandled = true;

                Logger.Error(filterContext.Exception);
            }
        }
    }
}
