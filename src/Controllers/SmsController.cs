/*
 * Declares an API controller with no actions, so it serves no routes.
 */
using ApplicationLayer;
using System.Web.Http;


namespace Tallarel.Api.Controllers
{
    public class SmsController : ApiController
    {
    }
}
