/*
 * Shows the recorded icon changes for the extension in App.CurrentExtention and lets the user
 * reapply one of them. Applying saves the chosen icon on that extension, clears the shared
 * extension cache so the list page rebuilds, and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Fdic2.DesktopApp
{
    /// <summary>
    /// HistoriesPage.xaml の相互作用ロジック
    /// </summary>
    public partial class HistoriesPage : Page
    {
        public HistoriesPage()
        {
            InitializeComponent();
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void Page_Loaded_1(object sender, RoutedEventArgs e)
        {
            historyTitle.Text = "拡張子 " + App.CurrentExtention.Extension + " のアイコン変更履歴";
            // Histories are fetched again on each load and bound as the list source; the apply
            // button stays disabled until an entry is selected.
            histories = FileDefualtIcons.GetHistory(App.CurrentExtention.Extension);
            iconHistoryList.Items.Clear();

            applyHistoryButton.IsEnabled = false; //適用ボタンが初期状態で無効状態

            //履歴リストに一覧表示
            Binding binding = new Binding();
            binding.Source = histories;
            BindingOperations.SetBinding(iconHistoryList, ListView.ItemsSourceProperty, binding);
        }

        public IEnumerable<History> histories { get; set; }

        //「適用」ボタンがクリック
        private void applyHistoryButton_Click(object sender, RoutedEventArgs e)
        {
            var selected = iconHistoryList.SelectedItem as History;
            // %SystemRoot% is expanded only for the existence check; the stored path, still
            // holding the variable, is what gets saved.
            string filename = selected.IconFileName.Replace("%SystemRoot%", Environment.GetEnvironmentVariable("SystemRoot"));
            if (System.IO.File.Exists(filename))
            {
                App.CurrentExtention.IconFileName = selected.IconFileName;
                // IconIndex is nullable on History, so .Value needs the entry to carry an index.
                App.CurrentExtention.IconIndex = selected.IconIndex.Value;
                App.CurrentExtention.SaveChanges();
                App.extentions = null;
                NavigationService.GoBack();
            }
            else
            {
                MessageBox.Show("選択されたファイルが存在しません。", "ファイルが存在しません。", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        //履歴リストの選択項目が変更されました
        private void iconHistoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The apply button and preview follow the selection; with none, placeholder text
            // replaces the file name.
            applyHistoryButton.IsEnabled = iconHistoryList.SelectedIndex >= 0;
            var selected = iconHistoryList.SelectedItem as History;
            largeIcon.Source = selected != null ? selected.IconBitmapSource.Large : null;
            selectedIconExplanation.Text = selected != null ? selected.IconFileName : "（選択されていません）";
        }
    }
}
