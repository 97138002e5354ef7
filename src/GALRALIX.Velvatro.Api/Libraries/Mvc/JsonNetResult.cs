/*
 * JsonResult replacement that serializes Data with Json.NET instead of MVC's built-in serializer.
 * It writes DateTime values as millisecond numbers through UnixDateTimeConverter.
 */
using Newtonsoft.Json;
using System;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json.Converters;

namespace GALRALIX.Velvatro.Api.Libraries.Mvc
{
    /// <summary>
    /// 使用Json.net的json输出
    /// </summary>
    public class JsonNetResult : JsonResult
    {
        /// <summary>
        /// One settings instance is shared by every result. The converter name resolves to this
        /// namespace's UnixDateTimeConverter before any same-named type brought in by the using
        /// directives.
        /// </summary>
        static readonly JsonSerializerSettings Jss = new JsonSerializerSettings
        {
            Converters = { new UnixDateTimeConverter() }
        };
        public override void ExecuteResult(ControllerContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            var response = context.HttpContext.Response;
            response.ContentType = !String.IsNullOrEmpty(ContentType) ? ContentType : "application/json";
            if (ContentEncoding != null) response.ContentEncoding = ContentEncoding;
            // JsonRequestBehavior is never checked, so GET requests are served whatever it is set
            // to. Null Data is written as null.
            var content = JsonConvert.SerializeObject(Data, Formatting.None, Jss);

            response.Write(content);
        }
    }
}
