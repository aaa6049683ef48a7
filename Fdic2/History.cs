/*
 * A stored record of an icon once applied to an extension, with a lazily built preview of that
 * icon.
 */
using System;

namespace Fdic2
{
    public class History
    {
        public long Number { get; set; }

        public string Extension { get; set; }

        public string IconFileName { get; set; }

        public Nullable<int> IconIndex { get; set; }

        public DateTime UpdateDate { get; set; }

        private LargeSmallIcon valueOfIconBitmapSource;

        public LargeSmallIcon IconBitmapSource
        {
            get
            {
                if (valueOfIconBitmapSource == null)
                {
                    // A null IconIndex is treated as index 0, and the preview is cached after the
                    // first read.
                    valueOfIconBitmapSource = LargeSmallIcon.FromFileNameAndIndex(IconFileName, IconIndex.HasValue ? IconIndex.Value : 0);
                }
                return valueOfIconBitmapSource;
            }
        }
    }
}
