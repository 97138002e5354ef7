// Stand-in for what Mono's ASP.NET host lacks: HttpResponseWrapper.AddOnSendingHeaders throws
// NotImplementedException there. Registered in Web.config in place of UrlRoutingModule-4.0, this
// module routes requests as that module does, but hands MVC a context whose
// Response.AddOnSendingHeaders keeps the callback and runs it when the headers go out
// (HttpApplication.PreSendRequestHeaders).
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Routing;

namespace SendingHeadersModule
{
    public class SendingHeadersRoutingModule : UrlRoutingModule
    {
        private const string CallbacksKey = "SendingHeadersModule.Callbacks";

        protected override void Init(HttpApplication application)
        {
            application.PostResolveRequestCache += (sender, e) => PostResolveRequestCache(new ContextWrapper(application.Context));
            application.PreSendRequestHeaders += (sender, e) =>
            {
                if (application.Context.Items[CallbacksKey] is List<Action<HttpContextBase>> callbacks)
                {
                    application.Context.Items.Remove(CallbacksKey);
                    callbacks.ForEach(callback => callback(new HttpContextWrapper(application.Context)));
                }
            };
        }

        private class ContextWrapper : HttpContextWrapper
        {
            private readonly HttpResponseBase _response;

            public ContextWrapper(HttpContext context)
                : base(context)
            {
                _response = new ResponseWrapper(context);
            }

            public override HttpResponseBase Response => _response;
        }

        private class ResponseWrapper : HttpResponseWrapper
        {
            private readonly HttpContext _context;

            public ResponseWrapper(HttpContext context)
                : base(context.Response)
            {
                _context = context;
            }

            public override ISubscriptionToken AddOnSendingHeaders(Action<HttpContextBase> callback)
            {
                var callbacks = _context.Items[CallbacksKey] as List<Action<HttpContextBase>>;
                if (callbacks == null) _context.Items[CallbacksKey] = callbacks = new List<Action<HttpContextBase>>();
                callbacks.Add(callback);
                return null;
            }
        }
    }
}
