/*
 * Loads one large and one small icon from a file and icon index through the shell and turns them
 * into frozen WPF bitmaps. The constructor is private, so instances come only from the two factory
 * methods, and FromDefaultIconText parses "file,index" text before passing it to
 * FromFileNameAndIndex.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Fdic2
{
    public class LargeSmallIcon
    {
        private class NativeMethods
        {
            [DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
            public static extern int ExtractIconEx(string lpszFile, int nIconIndex, ref IntPtr phiconLarge, ref IntPtr phiconSmall, int nIcons);

            [DllImport("User32.dll", SetLastError = true)]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }


        private LargeSmallIcon()
        {
        }

        public BitmapSource Large { get; set; }

        public BitmapSource Small { get; set; }

        public static LargeSmallIcon FromDefaultIconText(string defaultIconText)
        {
            var fileNameAndIndex = FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex(defaultIconText);
            var fileName = fileNameAndIndex.Item1;
            var index = fileNameAndIndex.Item2;
            return FromFileNameAndIndex(fileName, index);
        }

        public static LargeSmallIcon FromFileNameAndIndex(string fileName, int index)
        {
            var icons = new LargeSmallIcon();

            IntPtr hSmallIcon = IntPtr.Zero;
            IntPtr hLargeIcon = IntPtr.Zero;

            try
            {
                // The return value isn't checked; if extraction yields nothing, the handles stay
                // zero and the matching Large or Small property is left null.
                NativeMethods.ExtractIconEx(fileName, index, ref hLargeIcon, ref hSmallIcon, 1);


                Func<IntPtr, BitmapSource> convertIconToBitmapSource = (iconHandle) =>
                {
                    if (iconHandle != IntPtr.Zero)
                    {
                        var src = Imaging.CreateBitmapSourceFromHIcon(iconHandle, Int32Rect.Empty, null);
                        // A frozen bitmap is read-only and can be used from threads other than the
                        // one that created it.
                        src.Freeze();
                        return src;
                    }
                    return null;
                };

                icons.Large = convertIconToBitmapSource(hLargeIcon);
                icons.Small = convertIconToBitmapSource(hSmallIcon);
                return icons;
            }
            finally
            {
                // The handles are destroyed in finally whether or not conversion succeeded, and
                // any exception from DestroyIcon is swallowed so the second handle is still
                // released.
                Action<IntPtr> destoyIcon = (iconHandle) =>
                {
                    if (iconHandle != IntPtr.Zero)
                    {
                        try
                        {
                            NativeMethods.DestroyIcon(iconHandle);
                        }
                        catch { }
                    }
                };
                destoyIcon(hLargeIcon);
                destoyIcon(hSmallIcon);
            }
        }
    }
}
