/*
 * Loads an image from disk, lets the user sample one pixel's colour and make a colour-inverted
 * copy, previews both and saves the result as JPEG. The loaded bitmap stays in original and the
 * working copy in remake. The browse button must run first, since every other handler returns
 * early while the bitmap it needs is null. Both previews go through BitmapToImageSource, which
 * turns a GDI+ bitmap into a WPF image. The static methods give a 5×5 sharpen and colour-matrix
 * saturation and hue changes that return bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for ImageModifyView.xaml
    /// </summary>
    public partial class ImageModifyView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Image as loaded from the chosen file; edits are cloned or drawn from it.
        /// </summary>
        Bitmap original;
        /// <summary>
        /// Working result shown by Run and written by Save. GetPixelValues_Click replaces it with a
        /// clone and btnRunBack_Click with an inverted copy. Loading a new file does not reset it.
        /// </summary>
        Bitmap remake;
        string FileName = "";
        public ImageModifyView()
        {
            InitializeComponent();
        }
        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            if (original == null || remake == null)
                return;
            Image.Source = BitmapToImageSource(remake);
            UpdateLayout();
        }

        private void btnBrows_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openfile = new Microsoft.Win32.OpenFileDialog();
            if (openfile.ShowDialog() == true)
            {
                FileName = openfile.FileName;
                original = new Bitmap(openfile.FileName);
                OrigImage.Source = BitmapToImageSource(original);
            }
        }

        public static Bitmap Sharpen(System.Drawing.Bitmap image, double strength)
        {

            // Works on a clone, so the caller's bitmap is left unchanged. Pixels within two of any
            // edge are copied through unfiltered.
            Bitmap sharpenImage = (Bitmap)image.Clone();

            int i;
            int width = image.Width;
            int height = image.Height;

            // sharpening filter 
            double[,] filterArr = { { -1, -1, -1, -1, -1 },
                          { -1,  2,  2,  2, -1 },
                          { -1,  2,  5,  2, -1 },
                          { -1,  2,  2,  2, -1 },
                          { -1, -1, -1, -1, -1 } };

            // The kernel weights sum to 5 (16 border cells of -1, 8 of 2 and a centre of 5). The
            // result is biasValue·sum + scaleFactor·pixel, so with biasValue = strength/5 a flat
            // area keeps its value at any strength. For example, strength 0.5 with every neighbour
            // at 100 gives 0.1·500 + 0.5·100 = 100.
            double scaleFactor = 1.0 - strength;
            double biasValue = strength / 5;

            // Filtered colours are held here, indexed [column, row], so the convolution reads only
            // unmodified neighbours; they are written back after the scan.
            Color[,] TMP = new Color[image.Width, image.Height];

            if (sharpenImage != null)
            {
                // Locked as 24 bits per pixel, so each pixel is 3 bytes in blue, green, red order,
                // and rows are Stride bytes apart, padding included.
                BitmapData sharpenImageData = sharpenImage.LockBits(new Rectangle(0, 0, width, height),
                 ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

                int bytes = sharpenImageData.Stride * height;
                byte[] buffer = new byte[bytes];

                System.Runtime.InteropServices.Marshal.Copy(sharpenImageData.Scan0, buffer, 0, bytes);

                // Here y walks columns across the width and x walks rows down the height. Both
                // stay two pixels inside the edges, so the modulo wrap in the index sums never
                // takes effect.
                for (int y = 2; y < width - 2; y++)
                {
                    for (int x = 2; x < height - 2; x++)
                    {
                        double blue = 0.0;
                        double green = 0.0;
                        double red = 0.0;
                        for (int filterY = 0; filterY < 5; filterY++)
                        {
                            for (int filterX = 0; filterX < 5; filterX++)
                            {
                                int imageX = (y - 2 + filterY + width) % width;
                                int imageY = (x - 2 + filterX + height) % height;
                                i = imageY * sharpenImageData.Stride + imageX * 3;
                                red += (double)(buffer[i + 2]) * filterArr[filterY, filterX];
                                green += (double)(buffer[i + 1]) * filterArr[filterY, filterX];
                                blue += (double)(buffer[i]) * filterArr[filterY, filterX];

                            }
                            i = x * sharpenImageData.Stride + y * 3;

                            // Each channel is clamped to 0–255 because Color.FromArgb rejects
                            // values outside that range.
                            int newR = Math.Min(Math.Max((int)(biasValue * red + scaleFactor * buffer[i + 2]), 0), 255);
                            int newG = Math.Min(Math.Max((int)(biasValue * green + scaleFactor * buffer[i + 1]), 0), 255);
                            int newB = Math.Min(Math.Max((int)(biasValue * blue + scaleFactor * buffer[i]), 0), 255);

                            TMP[y, x] = Color.FromArgb(newR, newG, newB);

                        }

                    }
                }

                for (int filterY = 2; filterY < width - 2; filterY++)
                {
                    for (int filterX = 2; filterX < height - 2; filterX++)
                    {
                        i = filterX * sharpenImageData.Stride + 3 * filterY;
                        buffer[i + 2] = TMP[filterY, filterX].R;
                        buffer[i + 1] = TMP[filterY, filterX].G;
                        buffer[i] = TMP[filterY, filterX].B;
                    }
                }

                // Copies the edited bytes back into the locked region before unlocking; changes to
                // buffer alone would not reach the bitmap.
                System.Runtime.InteropServices.Marshal.Copy(buffer, 0, sharpenImageData.Scan0, bytes);

                sharpenImage.UnlockBits(sharpenImageData);

            }

            return sharpenImage;
        }

        public static Bitmap Saturation(Bitmap b, float saturation)
        {
            return ApplyColorMatrix(b, CreateSaturationMatrix(saturation));
        }

        /// <summary>
        /// Create a hue color matrix.
        /// </summary>
        /// <returns>A color matrix that can be used when drawing.</returns>
        public static System.Drawing.Imaging.ColorMatrix CreateHueMatrix(float hue)
        {
            CyreRel.QColorMatrix QuickCore = new CyreRel.QColorMatrix();
            QuickCore.RotateHue(hue);
            return QuickCore.ToColorMatrix();
        }

        /// <summary>
        /// Luminance weights for red, green and blue. They sum to 1, so grey input stays grey at
        /// any saturation.
        /// </summary>
        private const float rwgt = 0.3086f;
        private const float gwgt = 0.6094f;
        private const float bwgt = 0.0820f;

        public static System.Drawing.Imaging.ColorMatrix CreateSaturationMatrix(float saturation)
        {
            if (saturation < 0 || saturation > 5)
            {
                throw new ArgumentOutOfRangeException("Contrast value is out of range");
            }

            else
            {
                // Rows are input channels and columns are output channels, and the parameterless
                // ColorMatrix starts as identity, so alpha and offsets pass through. Saturation 1
                // makes rgtx 0 and the colour block identity. Saturation 0 sets every output
                // channel to 0.3086R + 0.6094G + 0.0820B, a grey. Values above 1 push channels
                // away from that grey.
                float rgtx = 1 - saturation;
                System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix();

                cm[0, 0] = (rgtx * rwgt) + saturation;
                cm[0, 1] = rgtx * rwgt;
                cm[0, 2] = rgtx * rwgt;
                cm[1, 0] = rgtx * gwgt;
                cm[1, 1] = rgtx * gwgt + saturation;
                cm[1, 2] = rgtx * gwgt;
                cm[2, 0] = rgtx * bwgt;
                cm[2, 1] = rgtx * bwgt;
                cm[2, 2] = (rgtx * bwgt) + saturation;
                return cm;
            }
        }

        public static Bitmap Hue(Bitmap b, float hue)
        {
            return ApplyColorMatrix(b, CreateHueMatrix(hue));
        }

        public static Bitmap ApplyColorMatrix(Bitmap b, System.Drawing.Imaging.ColorMatrix cm)
        {
            // Draws b onto itself through the matrix, so the passed bitmap is overwritten and the
            // same instance is returned. Graphics.FromImage needs a non-indexed pixel format.
            using (Graphics g = Graphics.FromImage(b))
            {
                // Create some image attributes.
                ImageAttributes attributes = new ImageAttributes();

                // Set the color matrix attribute.
                attributes.SetColorMatrix(cm);

                // Draw the original image on the new image
                // using the image attributes.
                g.DrawImage(b, new System.Drawing.Rectangle(0, 0, b.Width, b.Height), 0, 0, b.Width, b.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
                g.Save();
                return b;
            }
        }

        private void btnSaveImage_Click(object sender, RoutedEventArgs e)
        {
            if (remake == null)
                return;

            // The nearest-neighbour redraw at the origin happens before the dialog, so it still
            // applies to remake if the user cancels.
            using (Graphics gr = Graphics.FromImage(remake))
            {


                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                gr.DrawImage(remake, System.Drawing.Point.Empty);

                

                Microsoft.Win32.SaveFileDialog savefile = new Microsoft.Win32.SaveFileDialog();
                if (savefile.ShowDialog() != true)
                    return;
                gr.Save();
                // Always written as JPEG, whatever extension the chosen file name has.
                remake.Save(savefile.FileName, ImageFormat.Jpeg);
            }
        }

        private void GetPixelValues_Click(object sender, RoutedEventArgs e)
        {
            if (original == null)
                return;
            // Non-numeric text or a point outside the image is refused with a message.
            if (!int.TryParse(PixelX.Text, out int x) || !int.TryParse(PixelY.Text, out int y) || x < 0 || y < 0 || x >= original.Width || y >= original.Height)
            {
                new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Error",
                    TopMessage = "Pixel X and Y must be a point inside the image."
                }.ShowDialog();
                return;
            }
            // A fresh clone each time discards any earlier inversion.
            remake = (Bitmap)original.Clone();
            // Dispatcher.Invoke runs the delegate synchronously on the UI thread. The sampled R, G
            // and B go into the From boxes that btnRunBack_Click later parses.
            Dispatcher.Invoke(() =>
            {
                
                System.Drawing.Color pixel = remake.GetPixel(x, y);

                RFrom.Text = pixel.R.ToString();
                GFrom.Text = pixel.G.ToString();
                BFrom.Text = pixel.B.ToString();

            });
          
          
        }
        
        
              private void btnRunBack_Click(object sender, RoutedEventArgs e)

        {
            if (original == null)
                return;
            // A new bitmap of the same size receives the inverted drawing, so original stays
            // intact.
            Bitmap remakeFirst = new Bitmap(original.Width, original.Height);
            Graphics g = Graphics.FromImage(remakeFirst);

            float[][] floatColorMatrix ={
                             new float[] {-1,0,0,0,0},
                                    new float[] {0,-1,0,0,0},
                                    new float[] {0,0,-1,0,0},
                                    new float[] {0,0,0,1f,0},
                                    new float[] {1,1,1,0,1}};

            // Negates R, G and B and adds 1 (255 in byte terms) through the last row while keeping
            // alpha. A red of 200 becomes 255 − 200 = 55.
            ColorMatrix clrMatrix = new ColorMatrix(floatColorMatrix);
            ImageAttributes imgAttributes = new ImageAttributes();
            imgAttributes.SetColorMatrix(clrMatrix);
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                        0, 0, original.Width, original.Height, GraphicsUnit.Pixel, imgAttributes);
            g.Dispose();

            // remake is replaced before the fields are parsed. A field that is not a number
            // leaves it inverted while the preview is not refreshed, and is refused with a message.
            remake = remakeFirst;

            if (!float.TryParse(RTo.Text, out float RHI) || !float.TryParse(RFrom.Text, out float RLO) ||
                !float.TryParse(GTo.Text, out float GHI) || !float.TryParse(GFrom.Text, out float GLO) ||
                !float.TryParse(BTo.Text, out float BHI) || !float.TryParse(BFrom.Text, out float BLO) ||
                !float.TryParse(tbShadow.Text, out float shadow))
            {
                new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Error",
                    TopMessage = "The ranges and the shadow must be numbers."
                }.ShowDialog();
                return;
            }
            float gamma = shadow / 20;
            Image.Source = BitmapToImageSource(remake);
        }

        private BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            // Encodes the bitmap as BMP in memory. OnLoad makes EndInit read the whole stream, so
            // the image stays valid after the using block disposes it.
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }
    }
}
