namespace InfrastructureLayer.Resource
{
    public static class MessageResource
    {
        public static string NotFoundRecord => "رکوردی یافت نشد.";
        public static string LoadedSuccessfully => "اطلاعات با موفقیت بارگزاری گردید.";
    }

    public static class ErrorMessageResource
    {
        public static string Catch => "در روند اجرای برنامه خطایی رخ داد.";
        public static string Required_formatString => "وارد کردن {0} الزامی است.";
        public static string Enter_the_phone_number_format_correctly => "شماره تلفن همراه را به درستی وارد کنید.";
    }
}
