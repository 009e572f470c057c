/*
 * Names each main-menu entry, which MenuCommand in MainViewModel switches on.
 */
namespace AccountHelper.Model
{
    public enum MenuType
    {
        New,
        Chart,
        Setting,
        About,
        Account,
        Mail
    }
}
