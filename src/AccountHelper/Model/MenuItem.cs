namespace AccountHelper.Model
{
    public class MenuItem
    {
        public string MenuName { get; set; }

        public string IcoUrl { get; set; }

        public MenuType Type { get; set; }
    }
}
