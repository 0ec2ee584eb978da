namespace InfrastructureLayer.ViewModels.PostFilter
{
    public class ReqChannelMessage
    {
        public string ApiToken { get; set; }
        public string Username { get; set; }
        public string Message { get; set; }
        public string Time { get; set; }
        public string Event_date { get; set; }
    }
}
