/*
 * Offers a back button and two links that open fixed web addresses in the system's default handler
 * through Process.Start.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fdic2.DesktopApp
{
    /// <summary>
    /// SettingsPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingsPage : Page
    {
        public SettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns to the page that navigated here, through the frame's journal.
        /// </summary>
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void talnotraLink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://vendor.example");
        }

        private void onlineHelpLink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://help.vendor.example/products/fdic");
        }
    }
}
