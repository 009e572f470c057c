// Stand-in for the phone's Silverlight runtime (System.Windows): the dispatcher runs at once, the message box
// asks on the console, and a picture's bytes are read but not drawn, for there is no screen here.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Threading;

namespace System.Windows
{
    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        // 在控制台上显示问题与按钮，读一行作为回答：ok 为确定，其余为取消
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(messageBoxText + " [" + button + "]");
            var answer = Console.ReadLine();
            return string.Equals(answer == null ? null : answer.Trim(), "ok", StringComparison.OrdinalIgnoreCase)
                       ? MessageBoxResult.OK
                       : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public void BeginInvoke(Action action)
        {
            action();
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public Uri UriSource { get; set; }

        public void SetSource(Stream streamSource)
        {
            streamSource.CopyTo(Stream.Null);
        }
    }
}
