using ApplicationLayer;
using System.Web.Http;
using sms = ApplicationLayer.Sms;


namespace Tallarel.Api.Controllers
{
    public class SmsController : ApiController
    {
    }
}
