using System;
using System.Linq;
using Microsoft.Phone.Shell;

namespace AccountHelper.Common
{
    public class ShellTileHelper
    {
        public static bool IsPinned(Uri uri)
        {
            return ShellTile.ActiveTiles.Any(tile => tile.NavigationUri == uri);
        }

        public static void Pin(Uri uri, ShellTileData tileData)
        {
            ShellTile.Create(uri, tileData);
        }
    }
}
