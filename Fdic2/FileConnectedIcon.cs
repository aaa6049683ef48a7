/*
 * Represents one file extension's link to a program id and the icon the shell shows for it, read
 * from and written back to the HKEY_CLASSES_ROOT registry hive. SaveChanges writes IconFileName
 * and IconIndex into the program id's DefaultIcon default value as "file,index", tells the shell
 * that associations changed, and then adds a History row. The two static helpers convert between
 * that "file,index" text and a (file, index) pair, and LargeSmallIcon also uses the parsing
 * helper.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace Fdic2
{
    public class FileConnectedIcon
    {
        public string Extension { get; set; }

        public string ProgramName { get; set; }

        public string ProgramExplanation { get; set; }

        public string IconFileName { get; set; }

        public int IconIndex { get; set; }

        private static class NativeMethods
        {
            [DllImport("shell32.dll")]
            public static extern void SHChangeNotify(ShcneEventsID wEventsID, ShcneFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);

            public enum ShcneEventsID
            {
                SHCNE_ASSOCCHANGED = 0x08000000
            }

            [Flags()]
            public enum ShcneFlags
            {
                SHCNF_IDLIST = 0x0000,
                SHCNF_FLUSH = 0x1000,
                SHCNF_FLUSHNOWAIT = 0x2000,
            }
        }

        private LargeSmallIcon valueOfIconBitmapSource;

        /// <summary>
        /// Built on first read from the IconFileName and IconIndex values at that moment and then
        /// cached, so later changes to those properties don't rebuild it.
        /// </summary>
        public LargeSmallIcon IconBitmapSource
        {
            get
            {
                if (valueOfIconBitmapSource == null)
                {
                    valueOfIconBitmapSource = LargeSmallIcon.FromFileNameAndIndex(IconFileName, IconIndex);
                }
                return valueOfIconBitmapSource;
            }
        }

        public void SaveChanges()
        {
            // Both keys are opened writable and must already exist; neither is created here, so a
            // missing key throws before anything is written.
            using (var keyPrgID = Registry.ClassesRoot.OpenSubKey(ProgramName, true))
            {
                if (keyPrgID == null)
                {
                    throw new InvalidOperationException("ファイルの関連づけが作成されていないため、アイコンを設定出来ません。");
                }

                using (var keyDefaultIcon = keyPrgID.OpenSubKey("DefaultIcon", true))
                {
                    if (keyDefaultIcon == null)
                    {
                        throw new InvalidOperationException("ファイルに関連づけられたプログラムの情報に DefaultIcon を登録できないため、アイコンを設定出来ません。");
                    }

                    keyDefaultIcon.SetValue(string.Empty, IconFileNameAndIndexToDefaultIconText(IconFileName, IconIndex));
                }
            }

            // Sent only after the registry write has succeeded, with a flush so the shell handles
            // the association change before the History row is added.
            NativeMethods.SHChangeNotify(NativeMethods.ShcneEventsID.SHCNE_ASSOCCHANGED, NativeMethods.ShcneFlags.SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);

            FileDefualtIcons.AddHistory(this.Extension, IconFileName, IconIndex);
        }

        public static string IconFileNameAndIndexToDefaultIconText(string iconFileName, int iconIndex)
        {
            return iconFileName + "," + iconIndex.ToString();
        }

        public static Tuple<string, int> DefaultIconTextToIconFileNameAndIndex(string defaultIconText)
        {
            if (string.IsNullOrWhiteSpace(defaultIconText))
            {
                throw new ArgumentNullException("defaultIconText");
            }
            // Splits on every comma: "shell32.dll,-3" gives ("shell32.dll", -3), "a,b" gives ("a",
            // 0) because "b" doesn't parse, and any parts after the second are dropped; text
            // without a comma keeps index 0.
            var items = defaultIconText.Split(new char[] { ',' });
            if (items.Length >= 2)
            {
                int index = 0;
                if (int.TryParse(items[1], out index) == false)
                {
                    index = 0;
                }
                return Tuple.Create(items[0], index);
            }
            else
            {
                return Tuple.Create(defaultIconText, 0);
            }
        }
    }
}
