/*
 * Event data reporting progress: current image number and total file count.
 */
using System;

namespace CyreRel
{
    public class ImageCropAndProcessEventArgs : EventArgs
    {
        public int currentImage { get; set; }
        public int TotalFiles { get; set; }
    }
}
