using System;

namespace DomainLayer
{
    public class User_OP
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string Phone { get; set; }
        public string OfficeAddress { get; set; }
        public string OfficeNember { get; set; }
        public string Description { get; set; }
        public bool Validated { get; set; }
        public DateTime DateTimeCreate { get; set; }
        public DateTime ValidUntilDate { get; set; }
    }
}
