/*
 * Hosts the page frame: the constructor stores the window in App.mainWindow for use as a dialog
 * owner and sets a light theme, and loading shows the extension list.
 */
using System.Windows;
using System.Windows.Media;
using Elysium.Theme;

namespace Fdic2.DesktopApp
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Elysium.Theme.Controls.Window
    {
        public MainWindow()
        {
            InitializeComponent();
            App.mainWindow = this;

            ThemeManager.Instance.Light(Color.FromArgb(255, 0x1d, 0x60, 0xb0));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(new ExtensionsPage());
        }
    }
}
