using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace CyreRel
{
    /// <summary>
    /// Turns the captured frames of a scan (1.bmp, 2.bmp, ...) into the JPEGs that are uploaded:
    /// cam1/cam1_zoom_001.jpg ... for every frame and cam1/cam1_normal_001.jpg, the small first
    /// frame used as thumbnail; with the colour filters and sharpening chosen in the preview.
    /// </summary>
    public class ImageProcessor : IDisposable
    {
        public delegate void ImageCropAndProcessEventHandler(ImageCropAndProcessEventArgs e);

        /// <summary>
        /// Raised after each frame with the number of frames done and the total.
        /// </summary>
        public event ImageCropAndProcessEventHandler ImageProcess;

        private ImageCodecInfo _jpegCodec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);

        /// <summary>
        /// Writes the JPEGs into scansFolder\scanId\cam1. Stops early when
        /// Globals.ImageProcessorStop is set; deleteSourceFiles removes each frame once written.
        /// </summary>
        public void CreateNormalAndZoomImages(string scansFolder, string sourceFolder, Guid scanId, NewScan ns, bool deleteSourceFiles,
            float saturationLevel, float hueLevel, float brightnessLevel, float contrastLevel, double sharpenLevel)
        {
            string cam1Folder = Path.Combine(scansFolder, scanId.ToString(), "cam1");
            Directory.CreateDirectory(cam1Folder);

            // Frame files are numbered from 1, so they are ordered by number, not by name.
            var frames = Directory.GetFiles(sourceFolder, "*.bmp")
                .OrderBy(file => int.TryParse(Path.GetFileNameWithoutExtension(file), out int n) ? n : int.MaxValue)
                .ThenBy(file => file)
                .ToList();
            bool filtersChanged = saturationLevel != 1f || hueLevel != 0f || brightnessLevel != 0f || contrastLevel != 1f;

            Utils.LogInfo("ImageProcessor/CreateNormalAndZoomImages: " + frames.Count + " frames of scan " + ns?.Name + " from " + sourceFolder + " to " + cam1Folder);

            ImageCropAndProcessEventArgs progress = new ImageCropAndProcessEventArgs { TotalFiles = frames.Count };
            for (int i = 0; i < frames.Count; i++)
            {
                if (Globals.ImageProcessorStop)
                {
                    Utils.LogInfo("ImageProcessor/CreateNormalAndZoomImages: stopped after " + i + " frames");
                    break;
                }

                Bitmap frame;
                using (Bitmap source = new Bitmap(frames[i]))
                {
                    frame = new Bitmap(source);
                }
                if (filtersChanged)
                {
                    frame = Replace(frame, ApplyFiltersStatic(frame, saturationLevel, hueLevel, brightnessLevel, contrastLevel));
                }
                if (sharpenLevel != 0)
                {
                    frame = Replace(frame, Sharpen(frame, sharpenLevel));
                }

                string number = (i + 1).ToString().PadLeft(3, '0');
                SaveJpeg(frame, Path.Combine(cam1Folder, "cam1_zoom_" + number + ".jpg"), Globals.JpegQualityZoom);
                if (i == 0)
                {
                    using (Image normal = ResizeBitmap(frame, new Size(Globals.NormalFrameWidth, Globals.NormalFrameHeight)))
                    {
                        SaveJpeg(normal, Path.Combine(cam1Folder, "cam1_normal_001.jpg"), Globals.JpegQualityNormal);
                    }
                }
                frame.Dispose();

                if (deleteSourceFiles)
                {
                    File.Delete(frames[i]);
                }

                progress.currentImage = i + 1;
                ImageProcess?.Invoke(progress);
            }
        }

        public Image ResizeBitmap(Bitmap originalImage, Size size)
        {
            return Utils.ResizeBitmap(originalImage, size);
        }

        /// <summary>
        /// Returns a filtered copy. Neutral values are saturation 1, hue 0 (degrees), brightness 0
        /// (added, 1 = full white) and contrast 1 (scaled around mid grey).
        /// </summary>
        public static Bitmap ApplyFiltersStatic(Bitmap image, float saturationLevel, float hueLevel, float brightnessLevel, float contrastLevel)
        {
            QColorMatrix matrix = new QColorMatrix();
            matrix.Saturate(saturationLevel);
            matrix.RotateHue(hueLevel);
            matrix.ScaleAndTranslate(contrastLevel, 0.5f * (1f - contrastLevel));
            matrix.ScaleAndTranslate(1f, brightnessLevel);

            Bitmap result = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix.ToColorMatrix());
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        /// <summary>
        /// Returns a sharpened copy: strength/5 times the 5x5 kernel sum plus (1 - strength) times
        /// the pixel, as in the image tools view. Flat areas keep their value; a negative strength
        /// softens. The 2-pixel border is copied unchanged.
        /// </summary>
        public static Bitmap Sharpen(Bitmap image, double strength)
        {
            int[,] filter = { { -1, -1, -1, -1, -1 },
                              { -1,  2,  2,  2, -1 },
                              { -1,  2,  5,  2, -1 },
                              { -1,  2,  2,  2, -1 },
                              { -1, -1, -1, -1, -1 } };
            double scaleFactor = 1.0 - strength;
            double biasValue = strength / 5;
            int width = image.Width;
            int height = image.Height;

            Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
            }

            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int stride = data.Stride;
            byte[] source = new byte[stride * height];
            Marshal.Copy(data.Scan0, source, 0, source.Length);
            byte[] target = (byte[])source.Clone();

            for (int y = 2; y < height - 2; y++)
            {
                for (int x = 2; x < width - 2; x++)
                {
                    double blue = 0, green = 0, red = 0;
                    for (int fy = 0; fy < 5; fy++)
                    {
                        for (int fx = 0; fx < 5; fx++)
                        {
                            int i = (y - 2 + fy) * stride + (x - 2 + fx) * 3;
                            blue += source[i] * filter[fy, fx];
                            green += source[i + 1] * filter[fy, fx];
                            red += source[i + 2] * filter[fy, fx];
                        }
                    }
                    int p = y * stride + x * 3;
                    target[p] = Clamp(biasValue * blue + scaleFactor * source[p]);
                    target[p + 1] = Clamp(biasValue * green + scaleFactor * source[p + 1]);
                    target[p + 2] = Clamp(biasValue * red + scaleFactor * source[p + 2]);
                }
            }

            Marshal.Copy(target, 0, data.Scan0, target.Length);
            result.UnlockBits(data);
            return result;
        }

        private static byte Clamp(double value)
        {
            return (byte)Math.Min(Math.Max((int)value, 0), 255);
        }

        private static Bitmap Replace(Bitmap old, Bitmap replacement)
        {
            old.Dispose();
            return replacement;
        }

        /// <summary>
        /// quality is the index the settings quality combos store (items 0, 5, ... 100), so the
        /// JPEG quality is five times it; the default 17 is 85.
        /// </summary>
        private void SaveJpeg(Image image, string path, int quality)
        {
            using (EncoderParameters parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality * 5);
                image.Save(path, _jpegCodec, parameters);
            }
        }

        public void Dispose()
        {
            ImageProcess = null;
        }
    }
}
