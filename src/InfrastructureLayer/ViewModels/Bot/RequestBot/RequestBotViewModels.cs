namespace InfrastructureLayer.ViewModels.Bot.RequestBot
{
    public class RequestSendTextMessageViewModel
    {
        public string chatId { get; set; }
        public string text { get; set; }
        public bool pinMessage { get; set; }
        public ParseModeEnum? parseModeEnum { get; set; }
        public bool trade { get; set; }
        public string buyUrl { get; set; }
        public string saleUrl { get; set; }
    }

    public class RequestEditTextMessageViewModel
    {
        public string chatId { get; set; }
        public int messageId { get; set; }
        public string text { get; set; }
    }

    public enum ParseModeEnum
    {
        HTML,
        MarkDown,
        MarkDownV2
    }
}
