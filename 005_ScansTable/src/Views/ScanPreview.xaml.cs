/*
 * Shows a scanned item as a looping spin of its captured frames, beside its details and the user's
 * contact card from the global settings. The constructor takes the last scan result, writes fixed
 * item values into it and into the labels, loads the logo and converts every raw image into an
 * ImageSource. It then calls AutoGenerateEmailBody, which sets the still front and back pictures
 * and starts the timer. Each timer tick shows one frame in both the processed and the original
 * view, then moves the shared frame index up or down. The playing and reverse flags, read on each
 * tick, decide whether the spin runs and in which direction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CyreRel;
using System.Threading;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CyreRel.Models;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Simplexcel;
using System.Windows.Forms;
using CyreRel.ViewModels;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for ScanPreview.xaml
    /// </summary>
    public partial class ScanPreview : Window
    {
        /// <summary>
        /// Checked on each tick; while it is false, the frame index and both views stay as they
        /// are.
        /// </summary>
        bool playing = true;
        /// <summary>
        /// Read by the same index as imageSources on each tick, so it must hold at least
        /// NumOfFrames images.
        /// </summary>
        private System.Drawing.Image[] processedImages;
        private int fps;
        private bool processing = false;

        public NewScan NS { get; set; }

        private bool change = false;
        /// <summary>
        /// True while frames step downward; only the FrontView bounds in the tick handler change
        /// it.
        /// </summary>
        private bool reverse = false;
        ScanPreviewModel model = new ScanPreviewModel(true);
        private System.Windows.Forms.Timer playerTimer;
        /// <summary>
        /// Index of the next frame to show; the constructor's fill loop and the tick handler both
        /// use it.
        /// </summary>
        private int currentFrame;
        private ImageSource[] imageSources;
        public ScanPreview()
        {
            InitializeComponent();
            currentFrame = 0;
            // The array has 150 slots, so a 151st raw image makes the fill loop throw
            // IndexOutOfRangeException.
            imageSources = new ImageSource[150];
            playerTimer = new System.Windows.Forms.Timer();
            // Converts frames per second to milliseconds per tick by integer division: a
            // spinInterval of 25 gives 40 ms, and a spinInterval of zero throws
            // DivideByZeroException.
            playerTimer.Interval = 1000 / Globals.settings.spinInterval;
            playerTimer.Tick += playerTimer_Tick;
            // Throws if scanRes is empty or if its last entry is not a NewScan.
            NS = (NewScan)Globals.scanRes.Last();
            // Each chained assignment sets the label first and then copies the same string into
            // the scan.
            NS.Name = tbScanName.Text = "Round360";
            NS.Item = "Item";
            NS.Stype = "Type";
            NS.Color = lbColorValue.Text = "G";
            NS.Shape = lbShapeValue.Text = "Round";
            NS.Clarity = lbClarityValue.Text = "VS1";
            NS.Lab = lbLabValue.Text = "GIA";
            NS.Weight = lbSizeValue.Text = "3.60";
            NS.certFile = "200000085564.pdf";
            NS.Cert_Number = "200000085564";
            tbCompanyName.Text = Globals.settings.company_name;
            tbFullName.Text = Globals.settings.first_name + " " + Globals.settings.last_name;
            tbPhoneNumber.Text = Globals.settings.phone_number;
            tbEmail.Text = Globals.settings.email;
            tbWebsite.Text = Globals.settings.website;
            if (string.IsNullOrEmpty(tbWebsite.Text))
            {
                tbWebsite.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (!string.IsNullOrEmpty(Globals.settings.company_logo))
            {
                try
                {
                    var path = Globals.settings.company_logo;
                    var bmImage = new System.Windows.Media.Imaging.BitmapImage();
                    bmImage.BeginInit();
                    // A path the Uri constructor rejects throws here and is caught below, leaving
                    // imgLogo unset.
                    bmImage.UriSource = new Uri(path);
                    bmImage.EndInit();
                    imgLogo.Source = bmImage;

                }
                catch
                {
                }
            }
            // currentFrame serves as the fill index here, so it is set back to zero once the
            // frames are loaded.
            foreach (var item in Globals.rawImages) {
                ImageSourceConverter imageConverter = new ImageSourceConverter();
                imageSources[currentFrame++] = (ImageSource)imageConverter.ConvertFrom(item);
            }
            currentFrame = 0;
            // Starts playback, so frames show as soon as the window is built.
            AutoGenerateEmailBody();
        }

        private void ValueChange(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSaturationUp(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSaturationdDown(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnHueUp(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnHueDown(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnBrightnessDown(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnBrightnessUp(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnContrastUp(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnContrastDown(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSharpenUp(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSharpenDown(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
          
        }


        /// <summary>
        /// Runs on the thread that created the WinForms timer, so it sets the views directly; each
        /// call shows one frame.
        /// </summary>
        private void playerTimer_Tick(object sender, EventArgs e)
        {
            if (playing)
            {
                if (reverse)
                {
                    // On the way down, index 0 wraps to the last frame before it is drawn.
                    if (currentFrame == 0) {
                        currentFrame = NS.NumOfFrames - 1;
                    }
                    ImageSourceConverter imageConverter = new ImageSourceConverter();
                    imgPreview.ImageSource = (ImageSource)imageConverter.ConvertFrom(processedImages[currentFrame]);
                    // The post-decrement shows the current frame and then steps the index down for
                    // the next tick.
                    pbOriginal.ImageSource = imageSources[currentFrame--];
                    
                }
                else
                {
                    // On the way up, the last index wraps to 0 before it is drawn.
                    if (currentFrame == NS.NumOfFrames - 1) {
                        currentFrame = 0;
                    }
                    ImageSourceConverter imageConverter = new ImageSourceConverter();
                    imgPreview.ImageSource = (ImageSource)imageConverter.ConvertFrom(processedImages[currentFrame]);
                    pbOriginal.ImageSource = imageSources[currentFrame++];
                   
                }
                // With FrontView on, the spin swings back and forth around frame 0. With 150
                // frames the bounds are ceil(22.5)=23 and ceil(127.5)=128. Going up, reaching 23
                // turns the spin down; going down, it passes 0, wraps to 149, and turns up again
                // at 128. Frames 128 to 149 and 0 to 23 are shown.
                if (Globals.settings.FrontView)
                {
                if (currentFrame == Math.Ceiling(NS.NumOfFrames * 0.15)) {
                    reverse = true;
                }
                else if (currentFrame == Math.Ceiling(NS.NumOfFrames * 0.85)) {
                    reverse = false;
                }
                else if (currentFrame == 0)
                {
                    currentFrame = NS.NumOfFrames - 1;
                }
                else if (currentFrame == NS.NumOfFrames)
                {
                    currentFrame = 0;
                }
            }
            }
        }
        
        /// <summary>
        /// Uses frames 0 and 75 for the front and back pictures, which needs at least 76 loaded
        /// frames. Calling Stop and then Start applies the interval afresh and restarts the tick
        /// countdown.
        /// </summary>
        public void AutoGenerateEmailBody()
        {
            imgFront.ImageSource = imageSources[0];
            imgBack.ImageSource = imageSources[75];
            playerTimer.Stop();
            playerTimer.Interval = 1000/Globals.settings.spinInterval;
            playerTimer.Start();
            
        }

    }
}
