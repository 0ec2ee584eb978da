/*
 * Turns an unhandled NotImplementedException from a Web API action into an HTTP 403 Forbidden
 * response by replacing the context's exception with an HttpResponseException carrying that
 * response; any other exception passes through unchanged.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Filters;

namespace Tallarel.Api.Filters
{
    public class NotImplementedFilterAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext context)
        {
            if (context.Exception is NotImplementedException)
            {
                var response = new HttpResponseMessage(HttpStatusCode.Forbidden)
                {
                    ReasonPhrase = "because for method is forbidden"
                };
                context.Exception = new System.Web.Http.HttpResponseException(response);
            }
        }
    }
}
