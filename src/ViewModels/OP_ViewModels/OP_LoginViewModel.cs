namespace Tallarel.Api.ViewModels.OP_ViewModels
{
    public class OP_LoginViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
