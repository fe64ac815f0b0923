/*
 * Runs a settings page that previews how a sample scan will look with the current display options,
 * and lets the user save those options or apply them to stored scans. The constructor fills a
 * sample scan record and header fields from Globals.settings. On first use it unpacks a bundled
 * sample scan into a temporary folder, then loads its cam1 frames into an array and starts a timer
 * that steps through them. The option handlers call CheckDiff, which compares the edited model
 * with a saved copy to switch Save, Cancel and the bulk update button on or off. Save writes the
 * options to Globals.settings and the database, then copies them into the saved copy, so later
 * comparisons start from the new values.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using WinForms = System.Windows.Forms;

using Forms = System.Windows.Forms;


namespace ScansTable.Views
{ 
    public partial class B2cSettingsView : UserControl
    {
        /// <summary>
        /// The page's DataContext: XAML bindings edit this instance, and CheckDiff compares it with
        /// OldDatamodel.
        /// </summary>
        B2cSettingsViewModel model = new B2cSettingsViewModel(true);
        /// <summary>
        /// Holds the last saved GTG, SizeIndex and Zoom. Cancel copies from it and Save copies into
        /// it.
        /// </summary>
        B2cSettingsViewModel OldDatamodel = new B2cSettingsViewModel(true);
        Bitmap Logo;

        /// <summary>
        /// Sample scan record: its fields fill the preview labels, and its LocalTempScanFolder
        /// holds the unpacked frames and logo.
        /// </summary>
        NewScan NS;
        bool change = false;
        /// <summary>
        /// Toggled by btnPlay_Click. While false, ticks still fire but show nothing new.
        /// </summary>
        private bool playing = true;
        /// <summary>
        /// Toggled by btnRevers_Click, and flipped automatically by the tick handler while GTG is
        /// on.
        /// </summary>
        private bool reverse = false;
        private bool frontView = false;
        private System.Windows.Forms.Timer playerTimer;
        private int currentFrame;
        /// <summary>
        /// One slot per frame of the spin. The tick handler wraps its index at 149.
        /// </summary>
        private ImageSource[] imageSources;
        
        


        public B2cSettingsView()
        {
            InitializeComponent();
            this.DataContext = model;
            currentFrame = 0;
            imageSources = new ImageSource[150];
            playerTimer = new WinForms.Timer();
            // spinInterval acts as frames per second: for example 30 gives 1000 / 30 = 33 ms with
            // integer division, and 0 would throw DivideByZeroException.
            playerTimer.Interval = 1000 / Globals.settings.spinInterval;
            playerTimer.Tick += new EventHandler(playerTimer_Tick);
            // The timer starts only once the control is loaded, and starts again if the control is
            // loaded again after UserControl_Unloaded stopped it.
            this.Loaded += (s, e) => playerTimer.Start();

            NS = new NewScan(false);

            // setup scan for for this window view with no game or dealer data
            NS.Name = tbScanName.Text = "Round360";
            NS.Item = "Item";
            NS.Stype = "Type";
            // Each chained assignment puts the same literal into both the label and the sample
            // scan field.
            lbColorValue.Text = NS.Color = "G";
            lbShapeValue.Text = NS.Shape = "Round";
            lbClarityValue.Text = NS.Clarity = "VS1";
            lbLabValue.Text = NS.Lab = "GIA";
            lbSizeValue.Text = NS.Weight = "3.60";
            NS.certFile = "200000085564.pdf";
            NS.Cert_Number = "200000085564";

            // Each chained assignment copies one global flag into both the bound model and the
            // sample scan.
            model.front = NS.FrontPic = Globals.settings.front;
            model.back = NS.BackPic = Globals.settings.back;
            model.cert = NS.ShowCert = Globals.settings.cert;
            model.ownerDetails = NS.CompanyDetalesAndLogo = Globals.settings.owner_details;
            tbCompanyName.Text = Globals.settings.company_name;
            tbFullName.Text = Globals.settings.first_name + " " + Globals.settings.last_name;
            tbPhoneNumber.Text = Globals.settings.phone_number;
            tbEmail.Text = Globals.settings.email;
            tbWebsite.Text = Globals.settings.website;
            // An empty website is collapsed so it leaves no blank line in the preview.
            if (string.IsNullOrEmpty(tbWebsite.Text))
            {
                tbWebsite.Visibility = Visibility.Collapsed;
            }

            {
                // The archive is written and extracted only when the folder is missing. Later
                // loads reuse the existing folder as it is.
                if (!Directory.Exists(NS.LocalTempScanFolder))
                {
                    Directory.CreateDirectory(NS.LocalTempScanFolder);
                    File.WriteAllBytes(NS.LocalTempScanFolder + "/TempScan.zip", CyreRel.Properties.Resources.TempScan);
                    System.IO.Compression.ZipFile.ExtractToDirectory(NS.LocalTempScanFolder + "/TempScan.zip", NS.LocalTempScanFolder);
                    // The archive unpacks into a TempScan subfolder, and its contents are copied
                    // up to the folder root, where cam1 and logo.jpg are read from.
                    Utils.CopyFolderContent(NS.LocalTempScanFolder + "/TempScan",NS.LocalTempScanFolder);
                    if (!String.IsNullOrWhiteSpace(Globals.settings.company_logo) && File.Exists(Globals.settings.company_logo))
                    {
                        // A failed copy is ignored. The preview then uses any logo.jpg already in
                        // the folder, or none.
                        try
                        {
                            File.Copy(Globals.settings.company_logo, NS.LocalTempScanFolder + "/logo.jpg", true);
                        }
                        catch
                        { }
                    }
                    // Only the zip is deleted; the extracted TempScan subfolder stays.
                    File.Delete(NS.LocalTempScanFolder + "/TempScan.zip"); 
                }

                // model.logo is set only when the file exists; otherwise it keeps its default.
                string logoPath = NS.LocalTempScanFolder + "/logo.jpg";
                if (File.Exists(logoPath))
                    model.logo = logoPath;
            }

            // The initial layout follows the combo's starting index. An index outside 0 to 2
            // leaves the sizes from XAML.
            switch (SizeCombo.SelectedIndex)
            {
                case 0:
                    FrameimgPreview.Width = 80;
                    FrameimgPreview.Height = 60;
                    SidePicsPanel.Orientation = Orientation.Horizontal;
                    break;
                case 1:
                    FrameimgPreview.Width = 180;
                    FrameimgPreview.Height = 100;
                    SidePicsPanel.Orientation = Orientation.Vertical;
                    break;
                case 2:
                    FrameimgPreview.Width = 280;
                    FrameimgPreview.Height = 200;
                    SidePicsPanel.Orientation = Orientation.Vertical;
                    break;
            }
            // currentFrame serves here as a write cursor, filling slots in the order GetFiles
            // returns. Files whose path contains normal_001 are skipped.
            foreach (var item in Directory.GetFiles(NS.LocalTempScanFolder + "/cam1"))
            {
                if (!item.Contains("normal_001"))//for empty imagers
                {
                    imageSources[currentFrame++] = new BitmapImage(new Uri(item));
                }
            }
            currentFrame = 0;
            // Needs imageSources filled first, because it reads frames 0 and 75.
            AutoGenerateEmailBody();
        }

        /// <summary>
        /// Each tick shows one frame, then moves the index. Going forward, 149 is reset to 0 before
        /// display, so frame 149 appears only when running in reverse; in reverse, 0 jumps to 149.
        /// </summary>
        void playerTimer_Tick(object sender, System.EventArgs e)
        {
            if (playing)
            {
                if (reverse)
                {
                    if (currentFrame == 0)
                        currentFrame = 149;
                    imgPreview.ImageSource = imageSources[currentFrame--];
                }
                else
                {
                    if (currentFrame == 149)
                        currentFrame = 0;
                    imgPreview.ImageSource = imageSources[currentFrame++];
                }
                // Bounces between two frames: Math.Ceiling gives 23 and 128. Trace: going forward,
                // frames up to 22 are shown, reaching 23 turns on reverse, frames go down to 0,
                // then jump to 149 and descend to 128, and reaching 128 turns forward again. So
                // the arc runs from 128 through 149 and 0 up to 22.
                if (model.GTG)
                {
                    if (currentFrame == Math.Ceiling(22.5))
                        reverse = true;
                    else if (currentFrame == Math.Ceiling(127.5))
                        reverse = false;
                    else if (currentFrame == 0)
                        currentFrame = 149;
                    else if (currentFrame == 150)
                        currentFrame = 0;
                }
            }
        }

        /// <summary>
        /// The result is also published to Globals.SettingsChange. Update Scans is enabled only
        /// while there are no unsaved edits.
        /// </summary>
        private void CheckDiff()
        {
            change = (OldDatamodel != model);
            Globals.SettingsChange = btnSave.IsEnabled = btnCancel.IsEnabled = change;
            btnUpdateScans.IsEnabled = !change;
        }
        
        /// <summary>
        /// Three overloads share this name so one handler name can serve text, dependency-property
        /// and selection events.
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void textBox_TextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckDiff();
        }

        private void textBox_TextChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckDiff();
        }
        
        /// <summary>
        /// Restores only the three fields that Save persists.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.GTG = OldDatamodel.GTG;
            model.SizeIndex = OldDatamodel.SizeIndex;
            model.Zoom = OldDatamodel.Zoom;

            CheckDiff();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Globals.settings.FrontView = model.GTG;
            // magnify is stored as the inverse of Zoom: a checked Zoom saves magnify as false.
            Globals.settings.magnify = !model.Zoom;
            Globals.settings.scan360ViewSize = model.SizeValue; ;
            // The whole settings dictionary is persisted, not only the three changed values.
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());

            // Moves the baseline only after persisting, so CheckDiff then reports no change.
            OldDatamodel.GTG = model.GTG;
            OldDatamodel.SizeIndex = model.SizeIndex;
            OldDatamodel.Zoom = model.Zoom;

            CheckDiff();
            new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "Changes Saved Successfully" }.ShowDialog();
        }

        private void ValueChange(object sender, RoutedEventArgs e)
        {
            CheckDiff();
            // Restarts the spin from the first frame after any option change.
            currentFrame = 0;
        }

        /// <summary>
        /// Only enabling is gated by the feature check; when it is refused, the box goes back to
        /// false after the message. Disabling is never checked.
        /// </summary>
        private void GTGCbValueChange(object sender, RoutedEventArgs e)
        {
            if (model.GTG)
            {
                if (!Globals.TorberioAPI.GetFeatures(Features.Gutter, false))
                {
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                    model.GTG = false;
                }
                else
                {
                    model.GTG = true;
                    // Starts at frame 0 so the bounce range is entered from the start.
                    currentFrame = 0;
                }
            }

            CheckDiff();
        }

        private void ZoomCbValueChange(object sender, RoutedEventArgs e)
        {
            // Zoom is gated by the same Gutter feature as GTG. The else belongs to the inner if.
            if (model.Zoom)
                if (!Globals.TorberioAPI.GetFeatures(Features.Gutter, false))
                {
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                    model.Zoom = false;
                }
                else
                {
                    model.Zoom = true;
                }

            CheckDiff();
        }
        
        private void btnUpdateScans_Click(object sender, RoutedEventArgs e)
        {
            // Disabled for the whole run to block repeat clicks. It is turned back on at the end
            // whether or not the user confirms.
            btnUpdateScans.IsEnabled = false;
            Confirm msg = new Confirm(ConfirmMessageType.YesNoButtons) { Header = "Warning", TopMessage = "Are you sure you would like" + Environment.NewLine + "to update all existing scans with" + Environment.NewLine + "the current B2C settings?" };
            // Created before the prompt and shown without blocking while the loop runs.
            Confirm wait = new Confirm(ConfirmMessageType.Message) { Header = "Information", TopMessage = "Updating Scans" };
            msg.ShowDialog();

            if (msg.Value)
            {
                wait.Show();

                // Only UploadComplete scans are changed. Each is marked UpdateSettings with
                // prosses set to -1 and saved one by one, synchronously on the UI thread.
                NewScansDB.GetScans().Where(y => y.RecStatus == RecordStatus.UploadComplete).ToList().ForEach(x =>
                {
                    x.GTG = model.GTG;
                    x.Zoom = model.Zoom;
                    // Receives the index, not SizeValue, which Save stores in the global settings.
                    x.SizeValueFromIndex = model.SizeIndex;
                    x.logoUpdate = false;
                    x.RecStatus = RecordStatus.UpdateSettings;
                    x.prosses = -1;
                    x.AddUpdateScanInDB();
                });

                wait.Close();
            }

            btnUpdateScans.IsEnabled = true;
        }
        
        private void SizeCb_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void SizeCb_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void SizeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the feature is refused, the combo returns to the last saved index instead of
            // applying the choice.
            if (!Globals.TorberioAPI.GetFeatures(Features.Gutter, false))
            {
                new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                SizeCombo.SelectedIndex = OldDatamodel.SizeIndex;
            }
            else
            {
                switch (SizeCombo.SelectedIndex)
                {
                    case 0:
                        FrameimgPreview.Width = 80;
                        FrameimgPreview.Height = 60;
                        SidePicsPanel.Orientation = Orientation.Horizontal;
                        // Col and the button margin change with size: 3 columns for small, 2 for
                        // medium, 1 for large.
                        model.Col = 3;
                        ButtonsPanel.Margin = new Thickness(5, 0, 0, 0);
                        break;
                    case 1:
                        FrameimgPreview.Width = 180;
                        FrameimgPreview.Height = 135;
                        SidePicsPanel.Orientation = Orientation.Vertical;
                        model.Col = 2;
                        ButtonsPanel.Margin = new Thickness(20, 0, 0, 0);
                        break;
                    case 2:
                        FrameimgPreview.Width = 280;
                        FrameimgPreview.Height = 200;
                        SidePicsPanel.Orientation = Orientation.Vertical;
                        model.Col = 1;
                        ButtonsPanel.Margin = new Thickness(70, 0, 0, 0);
                        break;
                }
            }
            CheckDiff();
        }

        private void wbNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
        }
        
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            playing = !playing;
        }

        private void btnRevers_Click(object sender, RoutedEventArgs e)
        {
            reverse = !reverse;
        }

        /// <summary>
        /// Sets the front and back stills from frames 0 and 75, half of the 150 slots. It restarts
        /// the timer so a changed spinInterval takes effect.
        /// </summary>
        public void AutoGenerateEmailBody()
        {
            imgFront.ImageSource = imageSources[0];
            imgBack.ImageSource = imageSources[75];
            playerTimer.Stop();
            playerTimer.Interval = 1000 / Globals.settings.spinInterval;
            playerTimer.Start();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the logo and stops the timer. The forced collection and finalizer wait then
            // run so the released bitmaps can be reclaimed.
            imgLogo.Source = null;
            playerTimer.Stop();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
