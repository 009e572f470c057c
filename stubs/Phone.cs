// Stand-in for the phone's shell and tasks (Microsoft.Phone.Shell, Microsoft.Phone.Tasks): the start screen
// keeps its tiles for the life of the process, and the mail composer is a line on the console.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
    }

    public class StandardTileData : ShellTileData
    {
        public string Title { get; set; }
        public Uri BackgroundImage { get; set; }
        public string BackTitle { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private static readonly List<ShellTile> activeTiles = new List<ShellTile>();

        public Uri NavigationUri { get; private set; }

        // 瓦片上显示的内容（开始屏幕所画的）
        public ShellTileData Data { get; private set; }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return activeTiles; }
        }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            activeTiles.Add(new ShellTile { NavigationUri = navigationUri, Data = initialData });
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }

        public void Show()
        {
            Console.WriteLine("Mail composer opened to " + To);
        }
    }
}
