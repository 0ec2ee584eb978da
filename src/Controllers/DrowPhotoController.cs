/*
 * Runs DrawPhoto.SaveCalendar on a GET request and relays its IsSuccess and Message as JSON,
 * turning any thrown exception into an isSuccess false body with the exception text.
 */
using Tallarel.Api.HelperClass;
using System;
using System.Web.Http;

namespace Tallarel.Api.Controllers
{
    public class DrowPhotoController : ApiController
    {
        [HttpGet,Route("v1/drowphoto/insertsticker/")]
        public IHttpActionResult InsertSticker()
        {
            try
            {
                var resp = DrawPhoto.SaveCalendar();

                return Json(new
                {
                    isSuccess = resp.IsSuccess,
                    message = resp.Message
                });
            }
            catch (Exception e)
            {
                return Json(new { isSuccess = false, message = e.Message });
            }
        }
    }
}
