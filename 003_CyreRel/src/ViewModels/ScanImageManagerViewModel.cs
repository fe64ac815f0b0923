/*
 * Loads numbered bitmap frames from a folder, shrinks each to the preview size taken from the main
 * model, and stores them in a shared global array indexed by frame number. A per-frame flag array
 * records which frames finished, and both the done property and the text summary read it.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Drawing;
using System.Drawing.Drawing2D;
using CyreRel.Models;

namespace CyreRel.ViewModels
{
    public class ScanImageManagerViewModel
    {
        /// <summary>
        /// One flag per frame, at index file number minus one, set only after that frame is resized
        /// and stored.
        /// </summary>
        public bool[] IsImageProcessed;
        public bool IsDoneProcessing
        {
            get
            {
                // A manager built with zero frames reports done at once, since All over an empty
                // array is true.
                return IsImageProcessed.All(v => v);
            }
        }

        private readonly int NumberOfFrames;
        private static ImageProcessor imageProcessor;
        private Size size;
        private string imagesFolder;

        public ScanImageManagerViewModel(int numberOfFrames, string _imagesFolder)
        {
            if (imageProcessor == null)
            {
                imageProcessor = new ImageProcessor();
            }

            NumberOfFrames = numberOfFrames;
            IsImageProcessed = new bool[numberOfFrames];
            size = Globals.MainModel.scanCanonModel.PreviewViewDimentions;
            imagesFolder = _imagesFolder;
        }
        

        public async Task ProcessFrames(Action<double> onProgress)
        {
            Utils.LogInfo("ScanImageManager/ProcessFrames - start");

            // Files are sorted by their numeric name, so "2.bmp" comes before "10.bmp"; a name
            // that is not an integer throws while sorting, outside the per-file catch.
            var sourceImages = Directory.EnumerateFiles(imagesFolder, "*.bmp").OrderBy(bmp => int.Parse(Path.GetFileNameWithoutExtension(bmp)));

            // Each run replaces the global frame array with a fresh one sized to the frame count.
            Globals.sourceImages = new System.Drawing.Image[NumberOfFrames];
            
            await Task.Run(() => {
                Parallel.ForEach(sourceImages, new ParallelOptions() { MaxDegreeOfParallelism = 5 }, bmpPath =>
                {
                    try
                    {
                        // File "1.bmp" lands in slot 0; a number above the frame count throws here
                        // and is logged, leaving no flag set.
                        var index = int.Parse(Path.GetFileNameWithoutExtension(bmpPath)) - 1;
                        var large = System.Drawing.Image.FromFile(bmpPath);
                        Globals.sourceImages[index] = Utils.ResizeBitmap((Bitmap)large, size);
                        large.Dispose();
                        large = null;

                        IsImageProcessed[index] = true;
                        // Progress receives the count of finished frames, not a fraction, and is
                        // called from worker threads.
                        onProgress(IsImageProcessed.Count(processed => processed));
                    }
                    catch (Exception e)
                    {
                        Utils.LogInfo("ScanImageManager/ProcessFrames", "Exception", "File: " + Path.GetFileName(bmpPath) + " |\n|=> " + e);
                        Utils.LimitedSystemDiagnostics();
                    }
                    finally
                    {
                        GC.Collect();
                    }

                });
            });

            Utils.LogInfo("ScanImageManager/ProcessFrames - done");
        }

        public override string ToString()
        {
            for (int i = 0; i < NumberOfFrames; i++)
            {
                // Describes only the first frame still unprocessed.
                if (!IsImageProcessed[i])
                { return i.ToString() + "th image is loaded : " + IsImageProcessed[i].ToString(); }
            }
            return "All images are loaded.  ";
        }
    }
}
