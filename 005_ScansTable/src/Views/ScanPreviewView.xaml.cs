/*
 * Shows a freshly taken scan as a spinning preview, lets the user tune colour filters on it, and
 * then either saves the settings into the scan or deletes it. The scan being edited is the last
 * entry of Globals.scanRes, held in NS. A Windows Forms timer steps currentFrame through two
 * parallel per-frame arrays: imageSources holds unfiltered WPF sources, and processedImages holds
 * bitmaps that ApplyFilters rewrites. The filter buttons change string levels on the model and
 * restart a 3-second one-shot timer; when it fires, every frame is re-rendered on a background
 * task. The processing flag and model.WithFilters decide which array the preview shows.
 */
using CyreRel;
using CyreRel.ViewModels;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static CyreRel.Globals;
using static CyreRel.Utils;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ScansTable.Views
{
	/// <summary>
	/// Interaction logic for ScanPreviewView.xaml
	/// </summary>
	public partial class ScanPreviewView : UserControl
	{
		/// <summary>
		/// True while frames are being loaded or filtered. A filter tick that finds it set returns
		/// at once, and RenderFrame shows unfiltered frames while it is set.
		/// </summary>
		bool processing = false;

		/// <summary>
		/// The setter only swaps the play/pause icon. playerTimer keeps ticking, and its handler
		/// returns early while this is false.
		/// </summary>
		bool Playing
		{
			get => _playing;
			set
			{
				_playing = value;
				btnPlayImg.Source = GetPngImgSrc(_playing ? ScansTable.Properties.Resources.pause : ScansTable.Properties.Resources.play);
			}
		}

		bool reverse = false;
		bool mouseDown = false;
		/// <summary>
		/// Index into both frame arrays, kept in 0..NS.NumOfFrames-1 by the tick wraparound and by
		/// RenderFrame.
		/// </summary>
		int currentFrame;
		/// <summary>
		/// Pointer X (relative to FrameOriginal) at the last drag step, so each further step is
		/// measured from there.
		/// </summary>
		int lastX;
		private readonly System.Windows.Forms.Timer playerTimer;
		private readonly System.Windows.Forms.Timer filtersTimer;
		/// <summary>
		/// Per-frame bitmaps shown when filters are on. After loading they are the same objects as
		/// sourceImages until ApplyFilters replaces each one.
		/// </summary>
		private System.Drawing.Image[] processedImages;
		private System.Windows.Media.ImageSource[] imageSources;
		readonly bool videoShooting;
		readonly bool SingleShot;
		public NewScan NS
		{ get; set; }
		private ScanPreviewModel model = new ScanPreviewModel(true);
		private int playerInterval;
		/// <summary>
		/// Read only in playerTimer_Tick, where false lets GTG mode reverse direction and a GTG-off
		/// tick resets it to false.
		/// </summary>
		private bool isGridleControlImageSet;
		private bool _playing = true;


		/// <summary>
		/// Picks the playback interval by mode, fills the fixed display fields of NS, and shows
		/// company details. It then locks Save and Delete and starts the asynchronous image load.
		/// Until LoadImagesAsync finishes, both frame arrays are null.
		/// </summary>
		public ScanPreviewView(bool _SingleShot, bool videoShooting)
		{
			InitializeComponent();
			DataContext = model;
			//-- Put the video shooting parameters to the org values in order to enable change the global value
			this.videoShooting = videoShooting;
			SingleShot = _SingleShot;
			currentFrame = 0;
			playerTimer = new System.Windows.Forms.Timer();
			double fps;

			if (SingleShot)
			{
				playerTimer.Interval = 1000;
			}
			else if (this.videoShooting)
			{
				Playing = false;
				fps = Globals.MainModel.scanCanonModel.currentFps;

				try
				{
					if (fps <= 0)
						throw new DivideByZeroException();
					// Integer milliseconds per frame; for example, 6.5 fps gives (int)153.8 = 153.
					// A zero or negative fps is routed to the catch, which uses the same 153 ms.
					playerTimer.Interval = (int)(1000 / fps);
				}
				catch (DivideByZeroException)
				{
					Utils.LogInfo("ScanPreviewView/ScanPreviewView: ", "Exception", "DivideByZeroException");
					playerTimer.Interval = 153;
				}
				// With no arguments, this fits the cropped image into the model's current preview
				// box. The result is then also recorded as the original dimensions.
				SetEditedPreviewDimensions();
				model.MainOriginalImagesWidth = model.MainPreviewImagesWidth;
				model.MainOriginalImagesHeight = model.MainPreviewImagesHeight;
				Utils.LogInfo($"ScanPreviewView/ScanPreviewView: The dimensions are set to be Original: {model.MainOriginalImagesWidth} X {model.MainOriginalImagesHeight}" +
					$" Preview: {model.MainPreviewImagesWidth} X {model.MainPreviewImagesHeight}");
			}
			else
			{
				// Integer division, so spinInterval must be positive; for example, 8 gives 125 ms.
				playerTimer.Interval = 1000 / Globals.settings.spinInterval;
			}
			playerTimer.Tick += playerTimer_Tick;
			filtersTimer = new System.Windows.Forms.Timer();
			filtersTimer.Interval = 3000;
			filtersTimer.Tick += filtersTimer_Tick;
			// NS is edited in place. btnSave_Click later clears these display values and
			// btnDelete_Click removes this entry.
			NS = Globals.scanRes.Last();
			NS.Name = "Round360";
			NS.Color = "G";
			NS.Shape = "Round";
			NS.Clarity = "VS1";
			NS.Lab = "GIA";
			NS.Weight = "3.60";
			NS.certFile = "200000085564.pdf";
			NS.Cert_Number = "200000085564";

			SetCompanyDetails();

			// SetCompanyDetails has already set these visibilities from the same texts; these
			// checks can only collapse a field again.
			if (string.IsNullOrEmpty(tbWebsite.Text))
				tbWebsite.Visibility = Visibility.Collapsed;

			if (string.IsNullOrEmpty(tbEmail.Text))
				tbEmail.Visibility = Visibility.Collapsed;
			if (string.IsNullOrEmpty(tbEmail.Text))
				tbEmail.Visibility = Visibility.Collapsed;
			if (string.IsNullOrEmpty(tbPhoneNumber.Text))
				tbPhoneNumber.Visibility = Visibility.Collapsed;
			if (string.IsNullOrEmpty(tbFullName.Text))
				tbFullName.Visibility = Visibility.Collapsed;

			SetLogoImage(Globals.settings.company_logo);

			// Keeps Save and Delete disabled and filter renders blocked until LoadImagesAsync
			// calls SetNotProcessingMode_view.
			SetStartProcessingMode_view();

			// Not awaited, so the constructor returns before the arrays are filled. playerTimer is
			// first started inside it, through AutoGenerateEmailBody, once both arrays exist.
			LoadImagesAsync();
			// Turns off the main menu sections while the preview is open; btnDelete_Click turns
			// most of them back on.
			Globals.MainModel.extSettingsEnabled = Globals.MainModel.extSupportEnabled = Globals.MainModel.extMyScansEnabled =
				Globals.MainModel.extScanExtend = Globals.MainModel.extScan1Extend = Globals.MainModel.extScan2Extend = Globals.MainModel.extScanEnabled = false;

		}

		/// <summary>
		/// Loads the logo from a file path and shows it. A missing path, a missing file or any
		/// exception ends at the final line, which collapses the logo.
		/// </summary>
		private void SetLogoImage(string path)
		{
			try
			{
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
				{
					var myImage = new BitmapImage();
					myImage.BeginInit();
					myImage.UriSource = new Uri(path);
					myImage.EndInit();
					imgLogo.Source = myImage;
					imgLogo.Dispatcher.Invoke(() => imgLogo.Visibility = Visibility.Visible);
					return;
				}
				else
					Utils.LogInfo($"ScanPreviewView/SetLogoImg: Logo Doesn't exist");
			}
			catch (Exception ex)
			{
				Utils.LogInfo($"ScanPreviewView/SetLogoImg", "Exception",
					$"Logo not set |=>{ex}");
			}
			imgLogo.Dispatcher.Invoke(() => imgLogo.Visibility = Visibility.Collapsed);
		}


		/// <summary>
		/// Loads the frames synchronously instead of through LoadImagesAsync, and never enters
		/// processing mode. The fill loop assumes sourceImages holds no more than NS.NumOfFrames
		/// images, because the arrays are sized by that count.
		/// </summary>
		public ScanPreviewView()
		{
			InitializeComponent();
			DataContext = model;
			currentFrame = 0;
			playerTimer = new System.Windows.Forms.Timer();
			playerTimer.Interval = 1000 / Globals.settings.spinInterval;
			playerTimer.Tick += playerTimer_Tick;
			filtersTimer = new System.Windows.Forms.Timer();
			filtersTimer.Interval = 3000;
			filtersTimer.Tick += filtersTimer_Tick;
			NS = Globals.scanRes.Last();
			NS.Name = "Round360";
			NS.Color = "G";
			NS.Shape = "Round";
			NS.Clarity = "VS1";
			NS.Lab = "GIA";
			NS.Weight = "3.60";
			NS.certFile = "200000085564.pdf";
			NS.Cert_Number = "200000085564";

			imageSources = new System.Windows.Media.ImageSource[NS.NumOfFrames];
			processedImages = new System.Drawing.Image[NS.NumOfFrames];
			filtersProgress.Maximum = NS.NumOfFrames;

			SetCompanyDetails();
			if (string.IsNullOrEmpty(tbWebsite.Text))
				tbWebsite.Visibility = Visibility.Collapsed;

			SetLogoImage(Globals.settings.company_logo);

			foreach (System.Drawing.Image img in sourceImages)
			{
				imageSources[currentFrame] = GetPngImgSrc(img);
				processedImages[currentFrame++] = img;
			}

			// The loop above used currentFrame as its write index, so it is rewound before
			// playback.
			currentFrame = 0;
			AutoGenerateEmailBody();
			SetSliderImageSourceNumber_htmlPreview();

			Globals.MainModel.extScanEnabled = Globals.MainModel.extScan2Extend = Globals.MainModel.extScan1Extend = Globals.MainModel.extScanExtend =
				Globals.MainModel.extMyScansEnabled = Globals.MainModel.extSettingsEnabled = Globals.MainModel.extSupportEnabled = false;

		}

		public static ImageSource GetPngImgSrc(System.Drawing.Image image) => ConvertImage(image);

		/// <summary>
		/// Stops both timers and disposes every bitmap in processedImages. For frames never
		/// filtered, those are the sourceImages bitmaps themselves.
		/// </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			Playing = false;
			playerTimer.Stop();
			filtersTimer.Stop();
			foreach (System.Drawing.Image img in processedImages)
			{
				img.Dispose();
			}
			for (int i = 0; i < imageSources.Length; i++)
			{
				imageSources[i] = null;
			}
			GC.Collect();
		}

		/// <summary>
		/// Copies the source frames into both arrays on the dispatcher, starts playback through
		/// AutoGenerateEmailBody, sets the slider thumbnails, and finally re-enables Save and
		/// Delete.
		/// </summary>
		private async void LoadImagesAsync()
		{
			Utils.LogInfo("ScanPreviewView/LoadImagesAsync: start!");
			currentFrame = 0;
			filtersProgress.Maximum = NS.NumOfFrames;
			Utils.LogInfo($"LoadImagesAsync: loading the images FN|{NS.NumOfFrames}|==G.R.count|{sourceImages.Length}|");
			// Array.Clone copies only references, so each processedImages entry starts as the same
			// Bitmap as in sourceImages. ApplyFilters relies on this when it checks
			// ReferenceEquals before disposing.
			await this.Dispatcher.InvokeAsync(() => processedImages = (System.Drawing.Image[])sourceImages.Clone());
			await this.Dispatcher.InvokeAsync(() => imageSources = sourceImages.Select(GetPngImgSrc).ToArray());
			// Restarts playerTimer with the spinInterval interval, which replaces the fps-based
			// interval the video constructor chose.
			AutoGenerateEmailBody();
			SetSliderImageSourceNumber_htmlPreview();
			Playing = true;
			SetNotProcessingMode_view();
			Utils.LogInfo("LoadImagesAsync: Finished");
			GC.Collect();
		}

		/// <summary>
		/// Advances one frame with wraparound. With 36 frames, forward goes 35 to 0 and reverse
		/// goes 0 to 35. The filtered bitmap is converted to an image source again on every tick.
		/// </summary>
		private void playerTimer_Tick(object sender, EventArgs e)
		{
			if (Playing == false)
				return;
			if (reverse)
			{
				currentFrame = currentFrame == 0 ? NS.NumOfFrames - 1 : currentFrame - 1;
			}
			else
			{
				currentFrame = currentFrame == NS.NumOfFrames - 1 ? 0 : currentFrame + 1;
			}
			imgPreview.ImageSource = model.NotInProsses && model.WithFilters ? GetPngImgSrc(processedImages[currentFrame]) : imageSources[currentFrame];
			pbOriginal.ImageSource = imageSources[currentFrame];
			// In GTG mode the direction flips whenever the frame is a multiple of NumOfFrames/6.
			// With 36 frames that is every 6 frames, so playback rocks between two neighbouring
			// multiples, for example 0 and 6. Fewer than 6 frames would make the divisor zero.
			if (model.b2CSettings.GTG)
			{
				if (isGridleControlImageSet == false)
				{
					if (currentFrame % (NS.NumOfFrames / 6) == 0)
					{
						reverse = !reverse;
						return;
					}
				}
			}
			else { isGridleControlImageSet = false; }
		}

		/// <summary>
		/// Stops and restarts playerTimer, so the new interval takes effect and the count starts
		/// fresh.
		/// </summary>
		public void AutoGenerateEmailBody()
		{
			playerTimer.Stop();

			playerTimer.Interval = 1000 / Globals.settings.spinInterval;
			playerTimer.Start();
		}

		/// <summary>
		/// Each filter button steps a string level on the model by one within its range and arms
		/// the debounced render. Ranges are -50..50 for saturation, hue and brightness, -20..40 for
		/// contrast, and -3..3 for sharpen.
		/// </summary>
		private void btnSaturationdDown(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Saturation) > -50)
			{
				int newValue = int.Parse(model.Saturation);
				model.Saturation = (--newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnSaturationUp(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Saturation) < 50)
			{
				int newValue = int.Parse(model.Saturation);
				model.Saturation = (++newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnHueDown(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Hue) > -50)
			{
				int newValue = int.Parse(model.Hue);
				model.Hue = (--newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnHueUp(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Hue) < 50)
			{
				int newValue = int.Parse(model.Hue);
				model.Hue = (++newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnBrightnessDown(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Brightness) > -50)
			{
				int newValue = int.Parse(model.Brightness);
				model.Brightness = (--newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnBrightnessUp(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Brightness) < 50)
			{
				int newValue = int.Parse(model.Brightness);
				model.Brightness = (++newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnContrastDown(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Contrast) > -20)
			{
				int newValue = int.Parse(model.Contrast);
				model.Contrast = (--newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnContrastUp(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Contrast) < 40)
			{
				int newValue = int.Parse(model.Contrast);
				model.Contrast = (++newValue).ToString();
				setFiltersLevel();
			}
		}

		private void btnSharpenDown(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Sharpen) > -3)
			{
				int newValue = int.Parse(model.Sharpen);
				newValue = --newValue;
				model.Sharpen = (newValue).ToString();
				// Down sets the global flag to whether the new level is nonzero.
				Globals.shapen_on = newValue != 0;
				setFiltersLevel();
			}
		}

		private void btnSharpenUp(object sender, RoutedEventArgs e)
		{
			if (Convert.ToInt32(model.Sharpen) < 3)
			{
				int newValue = int.Parse(model.Sharpen);
				newValue = ++newValue;
				model.Sharpen = (newValue).ToString();
				// Up only sets the flag when the level turns positive and never clears it; for
				// example, going from -1 to 0 leaves it unchanged.
				if (newValue > 0)
					Globals.shapen_on = true;
				setFiltersLevel();
			}
		}

		private void b2CGTGValueChange(object sender, RoutedEventArgs e)
		{
			if (model.b2CSettings.GTG)
				btnFrontViewImg.Source = GetPngImgSrc(ScansTable.Properties.Resources.frontON);
			else
				btnFrontViewImg.Source = GetPngImgSrc(ScansTable.Properties.Resources.front);
			// Restarts from the front frame so GTG rocking begins at frame 0.
			currentFrame = 0;

		}

		/// <summary>
		/// Puts the thumbnails back on the unfiltered sources and turns filtered display off.
		/// processedImages keeps its last render until the next filter pass.
		/// </summary>
		private void btnReset_Click(object sender, RoutedEventArgs e)
		{
			// Reset to default
			model.Contrast = "0";
			model.Brightness = "0";
			model.Hue = "0";
			model.Saturation = "0";
			model.Sharpen = "0";
			SetSliderImageSourceNumber_htmlPreview();
			model.NotInProsses = true;
			model.WithFilters = false;
		}

		/// <summary>
		/// Copies the display options and filter levels into NS, then opens the details view. The
		/// level conversions match ApplyFilters: saturation 10 gives 1.5, hue 10 gives 15,
		/// brightness 25 gives 0.5, and contrast -20 gives 0.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{

			// set if B2B/B2C GTG mode true/false
			NS.GTG = model.b2CSettings.GTG;
			// set the B2C SizeCombo value
			switch (model.b2CSettings.SizeIndex)
			{
				// A SizeIndex outside 0..2 leaves NS.SizeValue unchanged.
				case 0:
					NS.SizeValue = "50%";
					break;
				case 1:
					NS.SizeValue = "75%";
					break;
				case 2:
					NS.SizeValue = "100%";
					break;
			}
			NS.ShowCert = model.ShowItems.cert;
			NS.FrontPic = model.ShowItems.front;
			NS.BackPic = model.ShowItems.back;
			NS.LeftPic = model.ShowItems.left;
			NS.RightPic = model.ShowItems.right;
			NS.CompanyDetalesAndLogo = model.ShowItems.ownerDetails;
			// set the B2CSettings.Zoom 
			NS.Zoom = model.b2CSettings.Zoom;
			NS.shouldUpdateOnRapnet = model.Rapnet;
			// Clears the fixed display values the constructor wrote into NS.
			NS.Name = "";
			NS.Color = "";
			NS.Shape = "";
			NS.Clarity = "";
			NS.Lab = "";
			NS.Weight = "";
			NS.certFile = "";
			NS.Cert_Number = "";
			NS.saturationLevel = Convert.ToInt32(model.Saturation) / 20f + 1f;
			NS.hueLevel = Convert.ToInt32(model.Hue) * 1.5f;
			NS.brightnessLevel = Convert.ToInt32(model.Brightness) / 50f;
			NS.contrastLevel = Convert.ToInt32(model.Contrast) / 20f + 1f;
			// Same mapping as the sharpen levels in ApplyFilters, except that "0" saves the
			// default level 0.7.
			switch (model.Sharpen)
			{
				case "-3":
					NS.sharpenLevel = -0.3;
					break;
				case "-2":
					NS.sharpenLevel = -0.2;
					break;
				case "-1":
					NS.sharpenLevel = -0.1;
					break;
				case "0":
					NS.sharpenLevel = 0.7;
					break;
				case "1":
					NS.sharpenLevel = 0.2;
					break;
				case "2":
					NS.sharpenLevel = 0.5;
					break;
				case "3":
					NS.sharpenLevel = 0.8;
					break;
			}

			Dispatcher.Invoke(() => Globals.MainModel.CenterApp = new ScanDetailsView());

		}

		/// <summary>
		/// if picture do not taken deletes the partial data always should easy the upload progress
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">the event to know if the trigger or mouseButton</param>
		private void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			this.Dispatcher.Invoke(() =>
			{
				// Buttons are disabled first so the same click cannot run twice.
				btnDelete.IsEnabled = false;
				btnSave.IsEnabled = false;
				model.WithFilters = false;
			});

			filtersTimer.Stop();
			playerTimer.Stop();

			formUploading.uploaderTimer.Start();

			// Delete in a path in the computer
			try
			{
				// Deletes the scan's temp folder recursively. The scanRes entry is removed only if
				// the delete succeeds, so after a failure the entry stays in the list.
				Directory.Delete(NS.LocalTempScanFolder, true);
				Utils.LogInfo($"PreviewForm/btnDelete_Click: DELETED FolderScanID={NS.ScanID}");
				Globals.scanRes.RemoveAt(Globals.scanRes.Count()-1);
			}
			catch (Exception ex)
			{
				Utils.LogInfo("PreviewForm/btnDelete_Click:", "Exception",
					$" NOT DELETED FolderScanID={NS.ScanID}" +
					" , Delete: *** EXCEPTION *** failed to delete scan directory | " +
					$"\nException details: |=>{ex}");
			}

			// Loads the saved scans only when none are in memory yet.
			if (NewScansDB.OldScans.Count == 0)
			{
				NewScansDB.LoadData();
			}

			try
			{
				// Disposes the pending disconnect timer and closes the serial link on a pool
				// thread so the UI is not held up. Failures are only logged.
				Arduino.DisconnectTimer?.Dispose();
				Task.Run(() => Arduino.DisconnectClosingSerial());
			}
			catch (Exception ex) { Utils.LogInfo("PreviewForm/btnDelete_Click:", "Exception", $" \n|=>{ex}"); }

			Dispatcher.Invoke(() => Globals.MainModel.CenterApp = new MainScansTable(null, true));

			Globals.MainModel.extMyScansEnabled = false;
			Globals.MainModel.extSupportEnabled = Globals.MainModel.extMyScansExtend = Globals.MainModel.extSettingsEnabled = Globals.MainModel.extInMyScansEnabled = Globals.MainModel.extScanEnabled = true;
		}

		private void BtnPlay_Click(object sender, RoutedEventArgs e)
		{
			Playing = !Playing;
		}

		private void BtnRevers_Click(object sender, RoutedEventArgs e)
		{
			reverse = !reverse;
			btnReverseImg.Source = GetPngImgSrc(reverse ? ScansTable.Properties.Resources.changeDirectionON : ScansTable.Properties.Resources.changeDirection);
		}

		/// <summary>
		/// Mirrors Delete's enabled state onto Save. It then restarts the 3 s countdown, so five
		/// quick clicks produce a single render 3 s after the last click.
		/// </summary>
		private void setFiltersLevel(bool timer = true)
		{
			btnSave.IsEnabled = btnDelete.IsEnabled;

			if (timer)
			{
				if (filtersTimer.Enabled)
					filtersTimer.Stop();
				else filtersTimer.Enabled = true;
				filtersTimer.Start();
			}
		}

		/// <summary>
		/// One-shot, since it disables itself first. A tick that comes while a render is running is
		/// dropped, and the newer levels are rendered only after another button press restarts the
		/// timer. Any failure turns filtered display off, and the finally block always hides the
		/// progress bar and re-enables the buttons.
		/// </summary>
		private async void filtersTimer_Tick(object sender, EventArgs e)
		{
			filtersTimer.Enabled = false;
			if (processing)
				return;
			try
			{
				await this.Dispatcher.InvokeAsync(() =>
				{
					filtersProgress.Value = 0;
					filtersProgress.Visibility = Visibility.Visible;
				}, DispatcherPriority.Background);
				await UpdateFramesAsync();
			}
			catch (Exception ex)
			{
				Utils.LogInfo("filtersTimer_Tick", "Exception!", $"this is the exception: {ex}");
				model.WithFilters = false;
			}
			finally
			{
				await this.Dispatcher.InvokeAsync(() => filtersProgress.Visibility = Visibility.Hidden, DispatcherPriority.Background);
				SetNotProcessingMode_view();
			}

		}

		private void SetStartProcessingMode_view()
		{
			processing = true;
			model.NotInProsses = btnSave.IsEnabled = btnDelete.IsEnabled = false;
		}
		private void SetNotProcessingMode_view()
		{
			processing = false;
			model.NotInProsses = btnSave.IsEnabled = btnDelete.IsEnabled = true;
		}

		/// <summary>
		/// WithFilters is false during the render so the player shows unfiltered frames. Afterwards
		/// the four thumbnails take filtered frames 0, N/2, N/4 and 3N/4; for 36 frames those are
		/// 0, 18, 9 and 27.
		/// </summary>
		private async Task UpdateFramesAsync()
		{
			SetStartProcessingMode_view();
			model.WithFilters = false;
			//Apply the filtters
			await Task.Run(() => ApplyFilters());
			imgFront.ImageSource = GetPngImgSrc(processedImages[0]);
			imgBack.ImageSource = GetPngImgSrc(processedImages[Convert.ToInt32(NS.NumOfFrames / 2)]);
			imgLeft.ImageSource = GetPngImgSrc(processedImages[Convert.ToInt32(NS.NumOfFrames / 4)]);
			imgRight.ImageSource = GetPngImgSrc(processedImages[Convert.ToInt32(NS.NumOfFrames * 3 / 4)]);
			model.WithFilters = true;
		}

		/// <summary>
		/// Rebuilds every frame from its source, so filters never stack across renders. It applies
		/// the colour filter only when a level is off neutral, and sharpening only when Sharpen is
		/// not "0". An unknown Sharpen string maps to 0.5.
		/// </summary>
		private async Task ApplyFilters()
		{
			float saturationLevel = (Convert.ToInt32(model.Saturation) / 20f) + 1f;
			float hueLevel = Convert.ToInt32(model.Hue) * 1.5f;
			float brightnessLevel = Convert.ToInt32(model.Brightness) / 50f;
			float contrastLevel = Convert.ToInt32(model.Contrast) / 20f + 1f;
			double sharpenLevel = model.Sharpen switch
			{
				"-3" => -0.3,
				"-2" => -0.2,
				"-1" => -0.1,
				"0" => 0.5,
				"1" => 0.2,
				"2" => 0.5,
				"3" => 0.8,
				_ => 0.5,
			};
			string message = "";
			processing = true;
			for (int i = 0; i < NS.NumOfFrames; i++)
			{
				message = "Starting ";
				try
				{
					var previousFrame = processedImages[i];
					// new Bitmap(clone) makes an independent copy. The temporary clone is disposed
					// by the using block.
					using (var clone = (Bitmap)sourceImages[i].Clone())
						processedImages[i] = new Bitmap(clone);
					// The old frame is disposed only when it is not the source bitmap itself,
					// which it still is right after loading.
					if (previousFrame != null && !ReferenceEquals(previousFrame, sourceImages[i]))
						previousFrame.Dispose();
					message = $"\nCloned image: {i}it is: {saturationLevel != 1f || hueLevel != 0f || brightnessLevel != 0f || contrastLevel != 1f}";
					if (saturationLevel != 1f || hueLevel != 0f || brightnessLevel != 0f || contrastLevel != 1f)
					{
						var unfiltered = processedImages[i];
						processedImages[i] = ImageProcessor.ApplyFiltersStatic((Bitmap)processedImages[i], saturationLevel, hueLevel, brightnessLevel, contrastLevel);
						// Filter calls may return a new bitmap; the input is disposed only in that
						// case.
						if (!ReferenceEquals(unfiltered, processedImages[i]))
							unfiltered.Dispose();
					}
					message += $"\nSharpining ";
					if (model.Sharpen != "0")
					{
						var unsharpened = processedImages[i];
						processedImages[i] = ImageProcessor.Sharpen((Bitmap)processedImages[i], sharpenLevel);
						if (!ReferenceEquals(unsharpened, processedImages[i]))
							unsharpened.Dispose();
					}
					message += $"\nSharpened";
					// Progress is updated through the dispatcher because this loop runs on a pool
					// thread.
					await this.Dispatcher.InvokeAsync(() => filtersProgress.Value = i);
					message += $"\nfinshed";
				}
				catch(OutOfMemoryException ex)
				{
					Utils.LimitedSystemDiagnostics();
					LogInfo("ScanPreviewView/ApplyFilters", "Exception", $" |=>{ex?.Message}");
					GC.Collect();
				}
				catch (Exception ex)
				{			
					LogInfo("ScanPreviewView/ApplyFilters", "filtring", $"|=>{message}");
					LogInfo("ScanPreviewView/ApplyFilters", "Exception", $"Image was not updated |{i}|=>{ex.Message}");
				}
			}
			GC.Collect();
			processing = false;
		}

		/// <summary>
		/// Starts a drag scrub from the pressed X and pauses playback.
		/// </summary>
		private void FrameOriginal_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			mouseDown = true;
			lastX = (int)e.GetPosition(FrameOriginal).X;
			if (Playing)
				Playing = !Playing;
		}

		private void FrameOriginal_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			mouseDown = false;
		}

		private void FrameOriginal_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			MouseMoveAction(e);
		}

		private void FrameimgPreview_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			MouseMoveAction(e);
		}

		/// <summary>
		/// Positions are taken relative to FrameOriginal for both frames. Moves of 1 to 4 px either
		/// way are ignored, and lastX is not updated for them, so each step needs 5 px from the
		/// last step point. Dragging left advances a frame and dragging right goes back; a zero
		/// move falls to the else branch.
		/// </summary>
		private void MouseMoveAction(System.Windows.Input.MouseEventArgs e)
		{
			if (mouseDown)
			{
				int x = (int)e.GetPosition(FrameOriginal).X - lastX;
				if ((x > 0 && x < 5) || (x < 0 && x > -5))
					return;
				lastX = (int)e.GetPosition(FrameOriginal).X;
				if (x < 0)
				{
					currentFrame++;
					RenderFrame();
				}
				else
				{
					currentFrame--;
					RenderFrame();
				}
			}

		}

		private void FrameimgPreview_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			mouseDown = false;
		}

		/// <summary>
		/// Steps are one frame at a time, so a single wrap check is enough: -1 becomes the last
		/// frame and NumOfFrames becomes 0.
		/// </summary>
		private void RenderFrame()
		{
			if (currentFrame > NS.NumOfFrames - 1)
				currentFrame = 0;
			else if (currentFrame < 0)
				currentFrame = NS.NumOfFrames - 1;

			pbOriginal.ImageSource = imageSources[currentFrame];
			if (model.WithFilters && !processing)
				imgPreview.ImageSource = GetPngImgSrc(processedImages[currentFrame]);
			else
				imgPreview.ImageSource = imageSources[currentFrame];
		}

		private void FrameOriginal_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Desiligna movimentul Mouse-ului
			mouseDown = false;
		}

		/// <summary>
		/// Sizes the preview box for the chosen slider size: 110x110, 250x190 or 400x300 with
		/// aspect kept. It also swaps the slider background and realigns the thumbnails.
		/// </summary>
		private void SizeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var sliderBitmap = ScansTable.Properties.Resources.Slider100of100;
			switch (SizeCombo.SelectedIndex)
			{
				case 0:
					SetEditedPreviewDimensions(110, 110);
					sliderBitmap = ScansTable.Properties.Resources.Slider50of100;
					break;
				case 1:
					SetEditedPreviewDimensions(250, 190);
					sliderBitmap = ScansTable.Properties.Resources.Slider75of100;
					break;
				case 2:
					SetEditedPreviewDimensions(400, 300);
					sliderBitmap = ScansTable.Properties.Resources.Slider100of100;
					break;

			}
			var bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
				sliderBitmap.GetHbitmap(),
				IntPtr.Zero,
				Int32Rect.Empty,
				BitmapSizeOptions.FromEmptyOptions());
			SliderImg.ImageSource = bs;
			sliderBitmap.Dispose();
			AlignImagesInSlider_htmlPreview();
		}

		private void cbChecked(object sender, RoutedEventArgs e)
		{
			AlignImagesInSlider_htmlPreview();
		}

		private void CbFront_Unchecked(object sender, RoutedEventArgs e)
		{
			AlignImagesInSlider_htmlPreview();
			SetSliderImageSourceNumber_htmlPreview();
		}

		/// <summary>
		/// as name said allign and set columns
		/// </summary>
		private void AlignImagesInSlider_htmlPreview()
		{
			int count = 0;
			if (model.ShowItems.certVisibility == Visibility.Visible)
			{
				panelCert.SetValue(Grid.ColumnProperty, count++);
			}
			if (model.ShowItems.frontVisibility == Visibility.Visible)
			{
				panelFront.SetValue(Grid.ColumnProperty, count++);
			}
			if (model.ShowItems.backVisibility == Visibility.Visible)
			{
				panelBack.SetValue(Grid.ColumnProperty, count++);
			}
			if (model.ShowItems.leftVisibility == Visibility.Visible && count < 5)
			{
				panelLeft.SetValue(Grid.ColumnProperty, count++);
			}
			if (model.ShowItems.right)
			{
				if (count < 5)
				{
					model.ShowItems.rightView = true;
					panelRight.SetValue(Grid.ColumnProperty, count);
				}
				else model.ShowItems.rightView = false;
			}
		}

		/// <summary>
		/// Runs synchronously on the UI thread. It fits the thumbnails into a 110x110 box and
		/// points them at the unfiltered frames 0, N/2, N/4 and 3N/4.
		/// </summary>
		private void SetSliderImageSourceNumber_htmlPreview()
		{
			Dispatcher.Invoke(() =>
			{
				double newWidth = 110;
				double newHeight = 110;
				ConvertImageDimentionsToFit(out newWidth, out newHeight);

				model.ImagePreviewWidth = (int)newWidth;
				model.ImagePreviewHeight = (int)newHeight;
				imgFront.ImageSource = imageSources[0];
				imgBack.ImageSource = imageSources[Convert.ToInt32(NS.NumOfFrames / 2)];
				imgLeft.ImageSource = imageSources[Convert.ToInt32(NS.NumOfFrames / 4)];
				imgRight.ImageSource = imageSources[Convert.ToInt32(NS.NumOfFrames * 3 / 4)];
				Utils.LogInfo($"SetSliderImageSourceNumber_htmlPreview: {0} {Convert.ToInt32(NS.NumOfFrames / 2)} {Convert.ToInt32(NS.NumOfFrames / 4)} {Convert.ToInt32(NS.NumOfFrames * 3 / 4)}");

				AlignImagesInSlider_htmlPreview();
			});
		}

		/// <summary>
		/// Fits the cropped image into 110x110 keeping aspect. A portrait 600x800 gives width 82.5
		/// and height 110; a landscape 800x600 gives height 82.5.
		/// </summary>
		private void ConvertImageDimentionsToFit(out double newWidth, out double newHeight)
		{
			newWidth = 110;
			newHeight = 110;
			double imageHeight = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Height;
			double imageWidth = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Width;

			if(imageHeight > imageWidth)
			{
				newWidth = (imageWidth / imageHeight) * newHeight;
				return;
			}
			newHeight = (imageHeight / imageWidth) * newWidth;
		}

		/// <summary>
		/// Fills each text block from settings and collapses it when its text is empty or
		/// whitespace. The full name is at least a single space, so empty first and last names
		/// collapse it.
		/// </summary>
		private void SetCompanyDetails()
		{
			Func<string, Visibility> emptyCheck = (text) => string.IsNullOrWhiteSpace(text) ? Visibility.Collapsed : Visibility.Visible;
			tbCompanyName.Visibility = emptyCheck(tbCompanyName.Text = Globals.settings.company_name);
			tbFullName.Visibility = emptyCheck(tbFullName.Text = Globals.settings.first_name + " " + Globals.settings.last_name);
			tbPhoneNumber.Visibility = emptyCheck(tbPhoneNumber.Text = Globals.settings.phone_number);
			tbEmail.Visibility = emptyCheck(tbEmail.Text = Globals.settings.email);
			tbWebsite.Visibility = emptyCheck(tbWebsite.Text = Globals.settings.website);
		}

		/// <summary>
		/// Zero or negative limits fall back to the model's current preview size. The
		/// cross-multiplied test picks the limiting side: in a 400x300 box, a 600x800 image is
		/// height-bound (180000 &lt; 320000) and becomes 225x300, while 1600x900 is width-bound and
		/// becomes 400x225.
		/// </summary>
		private void SetEditedPreviewDimensions(int maxWidth = 0, int maxHeight = 0)
		{
			maxHeight = maxHeight <= 0 ? model.MainPreviewImagesHeight : maxHeight;
			maxWidth = maxWidth <= 0 ? model.MainPreviewImagesWidth : maxWidth;
			double imageHeight = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Height;
			double imageWidth = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Width;
			if (imageWidth * maxHeight < maxWidth * imageHeight)
			{
				model.MainPreviewImagesWidth = (int)((imageWidth / imageHeight) * maxHeight);
				model.MainPreviewImagesHeight = maxHeight;
				return;
			}
			
			model.MainPreviewImagesHeight = (int)((imageHeight / imageWidth) * maxWidth);
			model.MainPreviewImagesWidth = maxWidth;
		}

	}
}
