namespace AccountHelper.Common
{
    public class ResourcesConstants
    {
        //菜单图标
        public const string MenuNew = "/Images/Menu/new.png";
        public const string MenuAccount = "/Images/Menu/account.png";
        public const string MenuMail = "/Images/Menu/mail.png";
        public const string MenuSetting = "/Images/Menu/setting.png";
        public const string MenuAbout = "/Images/Menu/about.png";

        //联系我
        public const string EmailAddress = "accounthelper@example.com";
    }
}
