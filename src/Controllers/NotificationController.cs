/*
 * Defines three POST endpoints under v1/notif (Insert, GetAll and IsRead). None takes parameters
 * or calls a service, and each returns the same fixed JSON object with success true and a
 * connection message.
 */
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using Tallarel.Api.ViewModels.OP_ViewModels;
using System.Text.Json;
using System.Web.Http;
namespace Tallarel.Api.Controllers
{
    public class NotificationController:ApiController
    {
        [HttpPost()]
        [Route("v1/notif/Insert")]
        public IHttpActionResult Insert()
        {
            // The success-plus-Message shape matches the replies built by the other controllers.
            return Json(new { success = true, Message = "You Connected To Api." });
        }
        [HttpPost()]
        [Route("v1/notif/GetAll")]
        public IHttpActionResult GetAll()
        {
            return Json(new { success = true, Message = "You Connected To Api." });
        }
        [HttpPost()]
        [Route("v1/notif/IsRead")]
        public IHttpActionResult IsRead()
        {
            return Json(new { success = true, Message = "You Connected To Api." });
        }
    }
}
