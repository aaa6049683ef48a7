/*
 * Wraps the shell's icon-picker dialog. FileName and IconIndex seed the dialog and are replaced
 * with the chosen file and index only when the user confirms.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Fdic2
{
    public class IconDialog
    {
        private class NativeMethods
        {
            [DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern bool PickIconDlg(IntPtr hOwner,
                                           StringBuilder szFilename,
                                           int cchIconPath,
                                           ref int lpIconIndex);
        }

        public bool ShowDialog()
        {
            return ShowDialog(IntPtr.Zero);
        }

        public bool ShowDialog(System.Windows.Window parent)
        {
            // The window must already have an HwndSource with a native handle, which then acts as
            // the dialog owner.
            var handle = (HwndSource)PresentationSource.FromVisual(parent);
            return ShowDialog(handle.Handle);
        }

        public bool ShowDialog(IntPtr hWnd)
        {
            // The buffer starts with the current FileName and holds 260 characters, the usual
            // Windows path limit. Its capacity is passed as the buffer size so the dialog knows
            // how much it may write.
            StringBuilder szFileName = new StringBuilder(valueOfFileName, 260);
            int index = valueOfIconIndex;
            bool result = NativeMethods.PickIconDlg(hWnd, szFileName, szFileName.Capacity, ref index);

            if (result)
            {
                valueOfFileName = szFileName.ToString();
                valueOfIconIndex = index;
            }
            return result;
        }

        private string valueOfFileName;

        public string FileName
        {
            get { return valueOfFileName; }
            set { valueOfFileName = value; }
        }

        private int valueOfIconIndex;

        public int IconIndex
        {
            get { return valueOfIconIndex; }
            set { valueOfIconIndex = value; }
        }
    }
}
