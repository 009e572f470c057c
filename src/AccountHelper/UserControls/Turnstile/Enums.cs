/*
 * Declares three two-valued options: vertical direction, depth direction, and whether items enter
 * or exit.
 */
using System.Windows;

namespace AccountHelper.UserControls.Turnstile
{
    public enum YDirection
    {
        TopToBottom,
        BottomToTop
    }

    public enum ZDirection
    {
        FrontToBack,
        BackToFront
    }

    public enum EnterMode
    {
        Enter,
        Exit
    }
}
