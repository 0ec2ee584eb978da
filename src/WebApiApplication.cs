/*
 * On application start, registers the Web API configuration through WebApiConfig.Register, then
 * the global MVC filters from FilterConfig.
 */
using System.Web;
using System.Web.Http;

namespace Tallarel.Api
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            FilterConfig.RegisterGlobalFilters(System.Web.Mvc.GlobalFilters.Filters);
        }
    }
}
