/*
 * Configures Web API at startup: enables attribute routes, adds NotImplementedFilterAttribute as a
 * global filter, and maps a conventional route with controller, action and optional id.
 */
using System.Web.Http;

namespace Tallarel.Api
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API configuration and services
            config.MapHttpAttributeRoutes();
            config.Filters.Add(new Filters.NotImplementedFilterAttribute());

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{Action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
