/*
 * Route table setup: .axd handler paths are ignored, controller attribute routes are mapped, and a
 * conventional controller/action/id route covers the rest.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace GALRALIX.Velvatro.Manage.Api
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Attribute routes are registered before the Default route, so the RoutePrefix and
            // Route attributes take the URLs they describe.
            routes.MapMvcAttributeRoutes();

            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }
    }
}
