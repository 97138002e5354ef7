/*
 * ASP.NET application entry points. At startup it registers areas and routes, drops the MVC
 * version response header and installs HandleApiError as a global filter. At the start of each
 * request it serves index.html for the site root and answers CORS preflight requests itself, using
 * BaseController's AllowedOrigins check.
 */
using GALRALIX.Velvatro.Api;
using GALRALIX.Velvatro.Api.Libraries.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace GALRALIX.Velvatro.Manage.Api
{
    // 注意: 有关启用 IIS6 或 IIS7 经典模式的说明，
    // 请访问 http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            //移除MVC版本响应头
            MvcHandler.DisableMvcResponseHeader = true;
            //添加Api异常日志处理
            GlobalFilters.Filters.Add(new HandleApiError());
        }

        /// <summary>
        /// 处理跨域请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            if (Context.Request.FilePath == "/")
                Context.RewritePath("index.html");

            // An OPTIONS request carrying an Origin header is answered here and ended, so no
            // controller runs. The allow-origin header is added only for an allowed origin;
            // otherwise the preflight response carries none.
            if (Request.Headers.AllKeys.Contains("Origin", StringComparer.OrdinalIgnoreCase)
                                && Request.HttpMethod == "OPTIONS")
            {
                Response.Headers.Remove("Access-Control-Allow-Origin");
                if (BaseController.IsAllowedOrigin(Request.Params["HTTP_ORIGIN"]))
                    Response.Headers.Add("Access-Control-Allow-Origin", Request.Params["HTTP_ORIGIN"]);
                Response.Flush();
                Response.End();
            }
        }
    }
}
