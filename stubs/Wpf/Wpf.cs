// Stand-in for the few WPF types that the view models use; WPF doesn't run here (net10.0 build only).
using System;

namespace System.Windows
{
    public static class MessageBox
    {
        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
        }
    }
}

namespace System.Windows.Media
{
    public class SolidColorBrush
    {
    }

    public static class Brushes
    {
        public static readonly SolidColorBrush Yellow = new SolidColorBrush();
        public static readonly SolidColorBrush Red = new SolidColorBrush();
        public static readonly SolidColorBrush GreenYellow = new SolidColorBrush();
        public static readonly SolidColorBrush DimGray = new SolidColorBrush();
        public static readonly SolidColorBrush Orange = new SolidColorBrush();
        public static readonly SolidColorBrush CornflowerBlue = new SolidColorBrush();
        public static readonly SolidColorBrush White = new SolidColorBrush();
    }
}
