/*
 * Runs a preview of how scans will be shown: it loads a sample scan's frames from a local temp
 * folder, spins them on a timer, and shows sample item and owner details. The first time, when the
 * folder is missing, it unpacks a bundled zip into it. Edited settings live in model, and Oldmodel
 * holds the last saved copy. CheckDiff compares the two to turn Save/Cancel on and to block
 * updating existing scans while edits are unsaved. Saving pushes the values to Globals.settings,
 * the settings database and the server. The timer interval is always 1000 divided by the speed
 * value, reset in AutoGenerateEmailBody.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using CyreRel;
using CyreRel.Properties;
using ScansTable.ViewModels;
using Image = System.Windows.Controls.Image;
using Timer = System.Windows.Forms.Timer;

namespace ScansTable.Views
{
    /// <summary>Interaction logic for ShowItemsView.xaml</summary>
    public partial class ShowItemsView : UserControl
    {
        #region Private Variables

        /// <summary>
        /// The edited values, bound as the DataContext; the buttons and handlers below change it
        /// directly.
        /// </summary>
        readonly ShowItemsViewModel model = new ShowItemsViewModel(true);
        /// <summary>
        /// The last saved values, compared with model by the != operator in CheckDiff and copied
        /// back into model on Cancel.
        /// </summary>
        readonly ShowItemsViewModel Oldmodel = new ShowItemsViewModel(true);
        NewScan NS;
        bool CanNav;
        bool change;
        bool Reload;
        bool playing = true;
        bool reverse;
        bool frontView;
        Timer playerTimer;
        /// <summary>
        /// Used first as a fill counter while loading frames, then as the playback position.
        /// </summary>
        int currentFrame;
        Bitmap Logo;
        ImageSource[] imageSources;

        #endregion

        #region Public Functions

        #region ShowItemsView

        // CTOR
        /// <summary>create the items preview view and load the sample scan frames</summary>
        public ShowItemsView()
        {
            InitializeComponent();
            playing = true;
            reverse = false;
            frontView = Globals.settings.FrontView;
            currentFrame = 0;
            // Holds 150 frame slots, matching the 0–149 range the tick handler wraps within; a
            // folder with more than 150 eligible files would run past the end while loading.
            imageSources = new ImageSource[150];
            DataContext = model;

            playerTimer = new Timer();
            // Milliseconds per frame, e.g. speed "30" gives 1000 / 30 = 33 ms; a speed of 0 would
            // divide by zero and a non-numeric one throws on parse.
            playerTimer.Interval = 1000 / int.Parse(model.speed);
            playerTimer.Tick += playerTimer_Tick;
            // Starts the timer once the control is in the tree, unless playback was paused.
            Loaded += (s, e) =>
            {
                if (playing)
                {
                    playerTimer.Start();
                }
            };

            // A sample record built from fixed demo values, with its picture and owner flags taken
            // from the current model.
            NS = new NewScan(false);
            NS.ScanID = Guid.Empty;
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
            NS.FrontPic = model.front;
            NS.BackPic = model.back;
            NS.RightPic = model.right;
            NS.LeftPic = model.left;
            NS.ShowCert = model.cert;
            NS.CompanyDetalesAndLogo = model.ownerDetails;
            tbCompanyName.Text = Globals.settings.company_name;
            tbFullName.Text = Globals.settings.first_name + " " + Globals.settings.last_name;
            tbPhoneNumber.Text = Globals.settings.phone_number;
            tbEmail.Text = Globals.settings.email;
            tbWebsite.Text = Globals.settings.website;
            if (string.IsNullOrEmpty(tbWebsite.Text))
            {
                tbWebsite.Visibility = Visibility.Collapsed;
            }
            NS.fps = int.Parse(model.speed);
            // The first run writes the bundled resource as a zip, extracts it, copies the TempScan
            // subfolder's content up to the folder root, then deletes the zip; an existing folder
            // is reused as it is.
            if (!Directory.Exists(NS.LocalTempScanFolder))
            {
                Directory.CreateDirectory(NS.LocalTempScanFolder);
                File.WriteAllBytes(NS.LocalTempScanFolder + "/TempScan.zip", CyreRel.Properties.Resources.TempScan);
                ZipFile.ExtractToDirectory(NS.LocalTempScanFolder + "/TempScan.zip", NS.LocalTempScanFolder ?? "");
                Utils.CopyFolderContent(NS.LocalTempScanFolder + "/TempScan", NS.LocalTempScanFolder);
                File.Delete(NS.LocalTempScanFolder + "/TempScan.zip");
            }
            var logFile = NS.LocalTempScanFolder + "/logo.jpg";
            // A configured company logo overwrites logo.jpg; if the copy fails, whatever logo.jpg
            // is already there is used.
            if (!string.IsNullOrWhiteSpace(Globals.settings.company_logo) && File.Exists(Globals.settings.company_logo))
            {
                try
                {
                    File.Copy(Globals.settings.company_logo, NS.LocalTempScanFolder + "/logo.jpg", true);
                }
                catch
                {
                    //just ignore and use the default logo
                }
            }
            // model.logo is set only when the file exists, otherwise it keeps its default.
            if (File.Exists(logFile))
            {
                model.logo = logFile;
            }
            // Fills slots in the order GetFiles returns the cam1 files; any path containing
            // normal_001 is skipped.
            foreach (var file in Directory.GetFiles(NS.LocalTempScanFolder + "/cam1"))
            {
                if (!file.Contains("normal_001"))
                {
                    imageSources[currentFrame++ ] = new BitmapImage(new Uri(file));
                }
            }
            // Reset so playback starts at the first frame.
            currentFrame = 0;
            // Only scale50, scale75 and scale100 are handled; any other value keeps the XAML defaults
            // (180x135).
            switch (Globals.settings.scan360ViewSize)
            {
                case Scan360ViewSize.scale50:
                    FrameimgPreview.Width = 80;
                    FrameimgPreview.Height = 60;
                    SidePicsPanel.Orientation = Orientation.Horizontal;
                    model.Col = 3;
                    ButtonsPanel.Margin = new Thickness(5, 0, 0, 0);
                    break;
                case Scan360ViewSize.scale75:
                    FrameimgPreview.Width = 180;
                    FrameimgPreview.Height = 135;
                    SidePicsPanel.Orientation = Orientation.Vertical;
                    model.Col = 2;
                    ButtonsPanel.Margin = new Thickness(20, 0, 0, 0);
                    break;
                case Scan360ViewSize.scale100:
                    FrameimgPreview.Width = 280;
                    FrameimgPreview.Height = 200;
                    SidePicsPanel.Orientation = Orientation.Vertical;
                    model.Col = 1;
                    ButtonsPanel.Margin = new Thickness(70, 0, 0, 0);
                    break;
            }
            // Also starts the timer right away, before Loaded fires.
            AutoGenerateEmailBody();
        }
        #endregion
        #endregion

        #region Image As

        /// <summary>
        /// Shows one frame per tick and then steps the index, wrapping within 0–149; nothing
        /// happens while paused.
        /// </summary>
        void playerTimer_Tick(object sender, EventArgs e)
        {
            if (playing)
            {
                if (reverse)
                {
                    // Going backward from 0 jumps to 149 before showing, so the sequence runs 1,
                    // 0, 149, 148…
                    if (currentFrame == 0)
                    {
                        currentFrame = 149;
                    }

                    imgPreview.ImageSource = imageSources[currentFrame--];
                }
                else
                {
                    // Going forward, 149 is reset to 0 before display, so forward play steps
                    // through 0–148.
                    if (currentFrame == 149)
                    {
                        currentFrame = 0;
                    }

                    imgPreview.ImageSource = imageSources[currentFrame++];
                }
                // The checks use the index after the step: 23 (Math.Ceiling(22.5)) turns forward
                // play backward, and 128 (Math.Ceiling(127.5)) turns backward play forward. The
                // preview therefore swings over frames 128–149 and 0–23 around frame 0 instead of
                // spinning full circle.
                if (frontView)
                {
                    if (currentFrame == (int)Math.Ceiling(22.5))
                    {
                        reverse = true;
                    }
                    else if (currentFrame == (int)Math.Ceiling(127.5))
                    {
                        reverse = false;
                    }
                    else if (currentFrame == 0)
                    {
                        currentFrame = 149;
                    }
                    else if (currentFrame == 150)
                    {
                        currentFrame = 0;
                    }
                }
            }
        }

        #endregion

        #region Save/Cancel Settings

        /// <summary>
        /// Save and Cancel are on only while edits differ from the saved copy. Updating existing
        /// scans is off during that time, so scans only receive saved values.
        /// </summary>
        private void CheckDiff()
        {
            change = Oldmodel != model; //check if any value change to save buttons enable
            btnSave.IsEnabled = btnCancel.IsEnabled = change;
            Globals.SettingsChange = change;
            //check if value was change and reload the Email body.
            btnUpdateScans.IsEnabled = !change;
            // Reload is false until the first ValueChange, so that first call does not refresh the
            // preview; every later CheckDiff does.
            if (Reload)
            {
                AutoGenerateEmailBody();
            }
        }

        /// <summary>
        /// Reload is set after CheckDiff, which is why the first change skips the refresh.
        /// </summary>
        private void ValueChange(object sender, RoutedEventArgs e)
        {
            CheckDiff();
            Reload = true;
        }

        /// <summary>
        /// The button stays disabled for the whole operation. After a modal Yes, a non-modal
        /// message stays up while every approved scan gets the current model values, is marked
        /// Updating and is written back. Scans with any other status are left alone.
        /// </summary>
        private void btnUpdateScans_Click(object sender, RoutedEventArgs e)
        {
            btnUpdateScans.IsEnabled = false;
            Confirm Update = new Confirm(ConfirmMessageType.YesNoButtons) { Header = "Warning", TopMessage = "Are you sure you would like" + Environment.NewLine + "to update all existing scans with" + Environment.NewLine + "the current settings?" };
            Confirm InfoMessage = new Confirm(ConfirmMessageType.Message) { Header = "Information", TopMessage = "Updating Scans" };
            Update.ShowDialog();
            if (Update.Value)
            {
                InfoMessage.Show();
                NewScansDB.GetScans(null, false, true).Where(y => y.RecStatus == RecordStatus.Approved).ToList().ForEach(
                    x =>
                    {
                        x.BackPic = model.back;
                        x.ShowCert = model.cert;
                        x.FrontPic = model.front;
                        x.RightPic = model.right;
                        x.LeftPic = model.left;
                        x.CompanyDetalesAndLogo = model.ownerDetails;
                        x.spinIterval = int.Parse(model.speed);
                        x.logoUpdate = false;
                        x.RecStatus = RecordStatus.Updating;
                        x.AddUpdateScanInDB(false, false, null);
                    });
                InfoMessage.Close();
            }
            btnUpdateScans.IsEnabled = true;
        }

        /// <summary>
        /// Restores the seven edited values from the saved copy and rechecks, which turns Save and
        /// Cancel off again.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.back = Oldmodel.back;
            model.front = Oldmodel.front;
            model.right = Oldmodel.right;
            model.left = Oldmodel.left;
            model.ownerDetails = Oldmodel.ownerDetails;
            model.cert = Oldmodel.cert;
            model.speed = Oldmodel.speed;
            CheckDiff();
        }
        /// <summary>
        /// Order matters: settings go to Globals and the database, the saved snapshot is refreshed,
        /// the speed goes to the server, and then CheckDiff finds no difference and turns the
        /// update button back on.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Globals.settings.back = model.back;
            Globals.settings.front = model.front;
            Globals.settings.right = model.right;
            Globals.settings.left = model.left;
            Globals.settings.cert = model.cert;
            Globals.settings.owner_details = model.ownerDetails;
            Globals.settings.spinInterval = int.Parse(model.speed);
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());

            Oldmodel.back = model.back;
            Oldmodel.front = model.front;
            Oldmodel.right = model.right;
            Oldmodel.left = model.left;

            Oldmodel.ownerDetails = model.ownerDetails;
            Oldmodel.cert = model.cert;
            Oldmodel.speed = model.speed;
            Globals.DiacamAPI.UpdateUserSpinOnServer(model.speed);

            CheckDiff();
            new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "Changes Saved Successfully" }.ShowDialog();
        }

        #endregion

        #region Spin Number

        /// <summary>
        /// Has no upper bound.
        /// </summary>
        private void btnSpeedUp(object sender, RoutedEventArgs e)
        {
            int s = int.Parse(model.speed);
            s++;
            model.speed = s.ToString();
            CheckDiff();
        }

        /// <summary>
        /// Stops at 5; at 5 a click does nothing and CheckDiff is not called.
        /// </summary>
        private void btnSpeedDown(object sender, RoutedEventArgs e)
        {
            int s = int.Parse(model.speed);
            if (s > 5)
            {
                s--;
                model.speed = s.ToString();
                CheckDiff();
            }
        }
        #endregion

        #region Web Browser Email Body

        private void wbNavigating(object sender, NavigatingCancelEventArgs e)
        {
        }
        /// <summary>
        /// Front, right and left thumbnails all use frame 0, and back uses frame 75, halfway
        /// through the 150 frames. Restarting the timer applies a new speed at once, e.g. speed 10
        /// gives 100 ms. Start runs even when paused, but ticks then do nothing.
        /// </summary>
        public void AutoGenerateEmailBody()
        {
            imgFront.ImageSource = imageSources[0];
            imgBack.ImageSource = imageSources[75];
            imgRight.ImageSource = imageSources[0];
            imgLeft.ImageSource = imageSources[0];
            playerTimer.Stop();
            playerTimer.Interval = 1000 / int.Parse(model.speed);
            playerTimer.Start();
        }
        #endregion

        private void btnRevers_Click(object sender, RoutedEventArgs e)
        {
            reverse = !reverse;
        }

        /// <summary>
        /// Toggles playing and starts or stops the timer to match; the tick handler also checks
        /// playing.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            playing = !playing;
            if (playing)
            {
                btnPlayImg.Source = new BitmapImage(new Uri("../Images/preview_play.png", UriKind.Relative));
                playerTimer.Start();
            }
            else
            {
                btnPlayImg.Source = new BitmapImage(new Uri("../Images/preview_pause.png", UriKind.Relative));
                playerTimer.Stop();
            }
        }

        /// <summary>
        /// Stops the timer so no ticks follow removal, clears the logo image and forces a full
        /// collection.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            playerTimer.Stop();
            imgLogo.Source = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
