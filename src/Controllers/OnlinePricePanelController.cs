/*
 * Serves the v1/ops routes: a state counter, an online-user counter, login and registration. Each
 * action creates its service object for the request, calls it, and copies the returned
 * ResponceModel's IsSuccess and Message into a JSON object with success and Message. No exception
 * escapes an action. Each one becomes a success-false reply carrying either the exception text or
 * a generic resource message, depending on the action.
 */
using ApplicationLayer;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using Tallarel.Api.ViewModels.OP_ViewModels;
using System;
using System.Web.Http;

namespace Tallarel.Api.Controllers
{
    public class OnlinePricePanelController : ApiController
    {

        [HttpGet()]
        [Route("v1/ops/CountUpState/")]
        public IHttpActionResult CountUpState()
        {
            try
            {
                OPS_Service opsService = new OPS_Service();
                ResponceModel responceModel = opsService.CountUpState();
                return Json(new { success = responceModel.IsSuccess, Message = responceModel.Message });

            }
            catch (Exception e)
            {
                // This action and OnlineUser send the exception's own message back to the client,
                // while Login and Register reply with ErrorMessageResource.Catch instead.
                return Json(new { success = false, Message = e.Message });
            }
        }
        [HttpPost()]
        [Route("v1/ops/onlineuser/{num}")]
        public IHttpActionResult OnlineUser(int num)
        {
            try
            {
                SettingService settingService = new SettingService();
                // The counter is kept as a string setting named ops_OnlineUser, so it is read,
                // parsed, shifted by num and written back. num is an int and may be negative: a
                // stored "10" with num -2 is saved as "8". A stored value that int.Parse rejects
                // throws, and the catch reports it.
                string strvalue = settingService.GetItemByName("ops_OnlineUser");
                int intValue = int.Parse(strvalue);
                intValue = intValue + num;
                ResponceModel responceModel = settingService.SetValueForItem("ops_OnlineUser", intValue.ToString());
                return Json(new { success = responceModel.IsSuccess, Message = responceModel.Message });

            }
            catch (Exception e)
            {
                return Json(new { success = false, Message = e.Message });
            }
        }


        [HttpPost()]
        [Route("v1/ops/Login/")]
        public IHttpActionResult Login(OP_LoginViewModel viewModel)
        {
            try
            {
                OPS_Service opsService = new OPS_Service();
                // The credentials go straight to OPS_Service.Login, and the reply carries only the
                // service's success flag and message, with no user data.
                ResponceModel responceModel = opsService.Login(viewModel.UserName, viewModel.Password);
                return Json(new { success = responceModel.IsSuccess, Message = responceModel.Message });

            }
            catch (Exception ex)
            {
                return Json(new { success = false, Message = ErrorMessageResource.Catch });
            }
           
        }

        [HttpPost()]
        [Route("v1/ops/Register/")]
        public IHttpActionResult Register(OP_RegisterViewModel viewModel)
        {

           
            try
            {
                OPS_Service opsService = new OPS_Service();
                // The checks run in order and stop at the first failure. User name, password and
                // phone must be non-empty, then the phone must pass CheckStr.IsValidPhoneNumber,
                // and the remaining fields are not checked. Each required-field message fills
                // ErrorMessageResource.Required_formatString with that field's display label.
                if (string.IsNullOrEmpty(viewModel.UserName))
                {
                    return Json(new { success = false, Message = string.Format(ErrorMessageResource.Required_formatString, "نام کاربری") });

                }
                if (string.IsNullOrEmpty(viewModel.Password))
                {
                    return Json(new { success = false, Message = string.Format(ErrorMessageResource.Required_formatString, "رمز عبور") });

                }
                if (string.IsNullOrEmpty(viewModel.Phone))
                {
                    return Json(new { success = false, Message = string.Format(ErrorMessageResource.Required_formatString, "تلفن همراه") });
                }

                if (!CheckStr.IsValidPhoneNumber(viewModel.Phone))
                {
                    return Json(new { success = false, Message = ErrorMessageResource.Enter_the_phone_number_format_correctly });

                }


                // New accounts are stored with Validated false, and both DateTimeCreate and
                // ValidUntilDate are set to the current local time at insert.
                ResponceModel responceModel = opsService.Insert_User(
                    new DomainLayer.User_OP
                    {
                        UserName  = viewModel.UserName,
                        Password  = viewModel.Password,
                        FName  = viewModel.FName,
                        LName  = viewModel.LName,
                        Phone = viewModel.Phone,
                        OfficeAddress = viewModel.OfficeAddress,
                        OfficeNember = viewModel.OfficeNember,
                        Description = viewModel.Description,
                        Validated = false,
                        DateTimeCreate = DateTime.Now,
                        ValidUntilDate =  DateTime.Now,
        }
                    );

                return Json(new { success = responceModel.IsSuccess, Message = responceModel.Message });

            }
            catch (Exception ex)
            {
                return Json(new { success = false, Message = ErrorMessageResource.Catch });
            }
           
        }
    }
}
