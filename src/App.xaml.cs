using System.Windows;

namespace DLCTextBuilder
{
    /// <summary>
    /// Starts MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
