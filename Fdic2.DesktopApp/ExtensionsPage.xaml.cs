/*
 * Lists file extensions with their current icons, filters them by prefix, lets the user replace
 * the selected extension's icon through a dialog, and opens its change history. The list is cached
 * in App.extentions; after a save the cache is set to null and rebuilt, and App.CurrentExtention
 * is set before the history page is shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Fdic2.DesktopApp
{
    /// <summary>
    /// ExtensionsPage.xaml の相互作用ロジック
    /// </summary>
    public partial class ExtensionsPage : Page
    {
        public ExtensionsPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LoadExtentionsList();
            filterTextBox.Focus();
        }

        private void LoadExtentionsList()
        {
            // The list is rebuilt and rebound only when the cache is null; otherwise it is left as
            // it is.
            if (App.extentions == null)
            {
                App.extentions = FileDefualtIcons.GetFileConnectedIcon(FileDefualtIcons.GetFileExtensions());
                changeIconButton.IsEnabled = false;
                Binding binding = new Binding();
                binding.Source = App.extentions;
                BindingOperations.SetBinding(iconList, ListView.ItemsSourceProperty, binding);
                // Reapplies the current filter text to the new list and selects its first item.
                Filter();
            }
        }

        private void changeIconButton_Click(object sender, RoutedEventArgs e)
        {
            var fic = iconList.SelectedItem as FileConnectedIcon;
            if (fic == null) return;

            IconDialog dialog = new IconDialog();
            if (dialog.ShowDialog(App.mainWindow))
            {
                // Before an extension's first change, its current icon is stored as a history
                // entry, so the history page can restore it later.
                if (FileDefualtIcons.GetHistory(fic.Extension).Count() == 0)
                {
                    FileDefualtIcons.AddHistory(fic.Extension, fic.IconFileName, fic.IconIndex);
                }

                fic.IconFileName = dialog.FileName;
                fic.IconIndex = dialog.IconIndex;
                fic.SaveChanges();
                // Clearing the cache makes LoadExtentionsList rebuild and rebind the list, so the
                // new icon is shown.
                App.extentions = null;

                LoadExtentionsList();
            }
        }

        private void iconList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefleshControls();
        }

        private void RefleshControls()
        {
            // Both buttons need a selection; with none, the preview is cleared and placeholder
            // text is shown.
            changeIconButton.IsEnabled = iconList.SelectedIndex >= 0;
            historyButton.IsEnabled = changeIconButton.IsEnabled;
            var item = iconList.SelectedItem as FileConnectedIcon;
            largeIcon.Source = item != null ? item.IconBitmapSource.Large : null;
            selectedIconExplanation.Text = item != null ? ("." + item.Extension + " ( " + item.ProgramExplanation + "  )") : "（選択されていません）";
        }

        private void historyButton_Click(object sender, RoutedEventArgs e)
        {
            // HistoriesPage reads this value on load, so it is set before navigating.
            App.CurrentExtention = iconList.SelectedItem as FileConnectedIcon;
            NavigationService.Navigate(new HistoriesPage());
        }

        private void filterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Filter();
        }

        private void Filter()
        {
            // Filtering is a case-sensitive prefix match on the extension without its dot; for
            // example, typing "jp" keeps "jpg" and "jpeg" but not "JPG".
            if (!string.IsNullOrWhiteSpace(filterTextBox.Text))
            {
                var view = CollectionViewSource.GetDefaultView(iconList.ItemsSource);
                view.Filter = (item) =>
                {
                    return ((FileConnectedIcon)item).Extension.StartsWith(filterTextBox.Text);
                };

            }
            else
            {
                var view = CollectionViewSource.GetDefaultView(iconList.ItemsSource);
                view.Filter = null;
            }
            // Items.Count counts only filtered items, so the first visible item is selected and
            // the preview and buttons refer to a shown entry.
            if (iconList.Items.Count > 0)
            {
                iconList.SelectedIndex = 0;
            }
            RefleshControls();
        }

        private void settingsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new SettingsPage());
        }

    }
}
