namespace Tallarel.Api.ViewModels.OP_ViewModels
{
    public class OP_RegisterViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string Phone { get; set; }
        public string OfficeAddress { get; set; }
        public string OfficeNember { get; set; }
        public string Description { get; set; }
    }
}
