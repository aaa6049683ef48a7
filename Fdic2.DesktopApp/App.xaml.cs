/*
 * Prepares the data folder at startup and holds the static state the pages share: the main window,
 * the cached extension icon list and the extension chosen for the history page.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Fdic2.DesktopApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static MainWindow mainWindow;
        /// <summary>
        /// Null means the list must be rebuilt; pages set it to null after saving an icon change.
        /// </summary>
        public static IEnumerable<FileConnectedIcon> extentions;

        public static FileConnectedIcon CurrentExtention { get; set; }

        /// <summary>
        /// Application.Startup のイベント ハンドラー。
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var folderPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Talnotra.net", "Fdic2");
            var filePath = System.IO.Path.Combine(folderPath, "Fdic2.sdf");
            // The database is copied from the program folder only when absent, so existing data is
            // kept.
            if (!System.IO.File.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
                System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fdic2.sdf"), filePath);
            }
            // Lets connection strings resolve the DataDirectory token to this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", folderPath);
        }

    }
}
