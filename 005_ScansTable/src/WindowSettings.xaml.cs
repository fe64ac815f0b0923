/*
 * Drives the main shell of the scanning app. A side menu swaps the page held in the view model's
 * CenterApp, a filter panel builds match lists for the scans table, and scan-page controls forward
 * to the current camera view or to the Arduino class. Navigation handlers first call
 * settingsChange, which asks the user to discard pending settings, table edits or a running scan;
 * only on consent do they reset the menu state and install the new page. Filter toggles add or
 * remove lowercase keys in lists on the shared view model and then call runSearch, which checks
 * the weight boxes and asks the hosted MainScansTable for a new search. The static
 * DontWaitWithSearch flag lets bulk resets clear many toggles and then run a single search. Scan
 * controls cast CenterApp to MyScan or MyScanCanon, so they act only while that page is shown, and
 * hold-to-repeat crop buttons use a 100 ms DispatcherTimer driven by four flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyreRel;
using CyreRel.ViewModels;
using ScansTable.Views;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using System.Globalization;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using Expander = System.Windows.Controls.Expander;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;


namespace ScansTable
{
    public partial class WindowSettings : UserControl
    {
        /// <summary>
        /// Created in the constructor as a fresh Button, separate from anything declared in markup,
        /// and its Click opens the image-edit page. Because the field is public and static, one
        /// instance is shared by the type, and each new WindowSettings replaces it with a new
        /// button.
        /// </summary>
        public static Button btnImageEdit;
        /// <summary>
        /// Same instance as Globals.MainModel, assigned in the constructor. Handlers use either
        /// reference interchangeably, and the XAML bindings reach it through DataContext.
        /// </summary>
        private WindowSettingsViewModel model;

        /// <summary>
        /// Fires every 100 ms while a crop button on the MyScan page is held, and Timer_Tick
        /// repeats whichever crop flag is set. RadButton_MouseDown starts it and RadButton_MouseUp
        /// stops it.
        /// </summary>
        DispatcherTimer CropTimer;
        /// <summary>
        /// Ticks every 100 ms into CanonTimer_Tick, which repeats the held crop actions through the
        /// MyScanCanon page instead of MyScan.
        /// </summary>
        DispatcherTimer CropCanonTimer;
        DispatcherTimer ArduinoCanonTimer;

        private double elapsedTime = 0;

        /// <summary>
        /// Hold flags read on each timer tick. The matching button's mouse-down sets each one, and
        /// mouse-up clears all four together. More than one can be true, and every true flag fires
        /// its action on each tick.
        /// </summary>
        bool CropSizeUp = false;
        bool CropSizeDown = false;

        bool CropMoveUp = false;
        bool CropMoveDown = false;
        /// <summary>
        /// Static, so it is shared by every instance of this control. Reset routines set it false
        /// while they uncheck many toggles, so handlers that test it skip their own search; they
        /// then set it true and run one search.
        /// </summary>
        private static bool DontWaitWithSearch = true;
        /// <summary>
        /// Matches any run of characters other than digits, '.' and '-'. IsTextAllowed rejects text
        /// as soon as this finds one.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9.-]+");

        /// <summary>
        /// Hold the delegates that loadKeyClickHandler subscribes to this control's KeyDown and
        /// KeyUp; unloadKeyClickHandler sets them back to null.
        /// </summary>
        KeyEventHandler KeyDownEventHandle;
        KeyEventHandler KeyUpEventHandle;

        public WindowSettings()
        {
            InitializeComponent();
            // A new view model is created for every WindowSettings and published globally before
            // anything else runs here, so code that reads Globals.MainModel talks to this
            // control's model and to what its bindings show.
            Globals.MainModel = new WindowSettingsViewModel();
            model = Globals.MainModel;
            btnImageEdit = new Button();
            btnImageEdit.Click += btnImageEdit_Click;
            // The version label joins the resource version string with Globals.subVersion.
            tbVer.Text = CyreRel.Properties.Resources.version + Globals.subVersion;
            this.DataContext = model;
            // The crop timer only gets its interval and tick handler here; it starts when a crop
            // button is pressed.
            CropTimer = new DispatcherTimer();
            CropTimer.Interval = TimeSpan.FromMilliseconds(100);
            CropTimer.Tick += Timer_Tick;
            // The host window is a Windows Forms form, hence the FormWindowState enum. It is
            // maximised when this control is built.
            Globals.MainWindow.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            // Set up like CropTimer, but its ticks go to CanonTimer_Tick so the held crop actions
            // reach the MyScanCanon page.
            CropCanonTimer = new System.Windows.Threading.DispatcherTimer();
            CropCanonTimer.Interval = TimeSpan.FromMilliseconds(100);
            CropCanonTimer.Tick += CanonTimer_Tick;
        }

        /// <summary>
        /// Returns true when the caller may leave the current page. Only the first pending state,
        /// in the order settings, table edits, running scan, is prompted for. For example, with
        /// both SettingsChange and TableChange set, the user sees only the settings prompt, and a
        /// yes clears SettingsChange alone. With nothing pending it returns true without showing a
        /// dialog.
        /// </summary>
        private bool settingsChange()
        {
            if (Globals.SettingsChange)
            {
                return IsCancelWithoutSavingSettings();
            }
            else if (Globals.TableChange)
            {
                return IsCancelWithoutSavingTable();
            }
            else if (Globals.ScanInAction)
            {
                // For a running scan, consent cancels it through Arduino.CancelScan(true) and
                // falls through to return true; refusal keeps the user on the current page.
                if (IsCancelWithoutSavingScan())
                {
                    Arduino.CancelScan(true);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a modal yes/no prompt and returns the answer. It changes no state itself and
        /// leaves the cancel to settingsChange.
        /// </summary>
        private bool IsCancelWithoutSavingScan()
        {
            var dlg = new Confirm(ConfirmMessageType.YesNoButtons)
            {
                Header = "Attention",
                TopMessage = "You are about to cancel scaning." + Environment.NewLine + "Are you sure you would like to cancel?",
                Topmost = true
            };
            dlg.ShowDialog();

            return (bool)dlg.Value;
        }

        /// <summary>
        /// On yes, every scan that GetScans returns for these arguments loses its Changed and
        /// dockOpen marks, and TableChange is cleared, so the next settingsChange call passes
        /// without a prompt. On no, nothing changes.
        /// </summary>
        private bool IsCancelWithoutSavingTable()
        {
            var dlg = new Confirm(ConfirmMessageType.YesNoButtons)
            {
                Header = "Attention",
                TopMessage = "You are about to cancel editing." + Environment.NewLine + "Are you sure you would like to cancel?",
                Topmost = true
            };
            dlg.ShowDialog();

            if ((bool)dlg.Value)
            {
                NewScansDB.GetScans(null, false, true).ForEach(x =>
                {
                    x.Changed = false;
                    x.dockOpen = false;
                });
                Globals.TableChange = false;
            }
           

            return (bool)dlg.Value;
        }

        /// <summary>
        /// On yes only the SettingsChange flag is cleared. The edited settings values are not
        /// reverted in this method.
        /// </summary>
        private bool IsCancelWithoutSavingSettings()
        {
            var dlg = new Confirm(ConfirmMessageType.YesNoButtons)
            { Header = "Warning", TopMessage = "You are about to cancel settings changes" + Environment.NewLine + "Are you sure you would like to cancel?", Topmost = true };
            dlg.ShowDialog();
            if ((bool)dlg.Value)
            {
                Globals.SettingsChange = false;
            }

            return (bool)dlg.Value;
        }


        /// <summary>
        /// Settings-page handlers share one sequence: ask settingsChange, reset the menu while
        /// keeping the settings sub-expanders open, run DisableSettings, install the page, then
        /// gray this button. The gray must come after ResetMainButtons, which paints every settings
        /// button white.
        /// </summary>
        private void CompanyDetails_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new CompanyDetailsView();
                btnCompanyDetails.Foreground = Brushes.Gray;
            }
        }


        /// <summary>
        /// Collapses every My Scans sub-expander plus the two scan sub-expanders in the model,
        /// without touching any enabled state.
        /// </summary>
        private void DisableForSettings()
        {
            model.extMyScans1Extend = false;
            model.extMyScans2Extend = false;
            model.extMyScans3Extend = false;
            model.extMyScans4Extend = false;
            model.extMyScans5Extend = false;
            model.extMyScans6Extend = false;
            model.extMyScans7Extend = false;
            model.extMyScans8Extend = false;
            model.extMyScansExtend = false;
            model.extScan1Extend = false;
            model.extScan2Extend = false;
            model.extMyScans2Extend = false;
        }


        /// <summary>
        /// Same guarded sequence as CompanyDetails_Click, with its own page and button. Declining
        /// the prompt leaves the current page and menu untouched.
        /// </summary>
        private void btnGiaApi_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new GiaApiView();
                btnGiaApi.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Opens the scans table. The My Scans header is left expanded but disabled, which marks it
        /// as the active section until ResetMainButtons re-enables it on the next navigation.
        /// </summary>
        private void btnMyScans_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons();
                model.extMyScansExtend = true;
                model.extMyScansEnabled = false;

                // The inner My Scans controls are enabled explicitly, even though ResetMainButtons
                // has already set this flag.
                model.extInMyScansEnabled = true;


                // Data is loaded only when the OldScans collection is empty. A non-empty
                // collection is reused as it is, so returning to this page does not reload from
                // storage.
                if (NewScansDB.OldScans.Count() == 0)
                {
                    NewScansDB.LoadData();
                }
                // CenterApp must hold the MainScansTable before ResetAllLists runs, because
                // runSearch casts CenterApp to that type. The table's own search bar and sort
                // buttons are then collapsed, so filtering on this page comes from this control's
                // panel through runSearch.
                model.CenterApp = new MainScansTable(null, true);

                (model.CenterApp as MainScansTable).TopSearchBar.Visibility = Visibility.Collapsed;
                (model.CenterApp as MainScansTable).TopSortButtons.Visibility = Visibility.Collapsed;

                // Clears every filter toggle and text box, then runs one search, so the newly
                // built table starts unfiltered.
                ResetAllLists();
            }
        }

        /// <summary>
        /// Disables the top Settings header and enables its three sub-sections, leaving their
        /// expansion state as ResetMainButtons(true) left it.
        /// </summary>
        private void DisableSettings()
        {
            Globals.MainModel.extSettingsEnabled = false;
            Globals.MainModel.extSettings1Enabled = true;
            Globals.MainModel.extSettings2Enabled = true;
            Globals.MainModel.extSettings3Enabled = true;
        }

        /// <summary>
        /// Puts the side menu back into a neutral state: all main headers enabled, all My Scans and
        /// scan sub-expanders collapsed, and every settings button foreground white. With
        /// FromSettings true the settings expanders keep their current state, so moving between
        /// settings pages does not fold the settings menu; with false they are collapsed too.
        /// </summary>
        private void ResetMainButtons(bool FromSettings = false)
        {
            model.extScanEnabled = true;
            model.extMyScansEnabled = true;
            model.extSettingsEnabled = true;
            model.extSupportEnabled = true;
            model.extMyScans1Extend = false;
            model.extMyScans2Extend = false;
            model.extMyScans3Extend = false;
            model.extMyScans4Extend = false;
            model.extMyScans5Extend = false;
            model.extMyScans6Extend = false;
            model.extMyScans7Extend = false;
            model.extMyScans8Extend = false;
            model.extMyScansExtend = false;
            model.extScanExtend = false;
            model.extScan1Extend = false;
            model.extScan2Extend = false;
            model.extInMyScansEnabled = true;
            if (!FromSettings)
            {
                model.extSettings1Extend = false;
                model.extSettings2Extend = false;
                model.extSettings3Extend = false;
                model.extSettingsExtend = false;
            }
            // The white reset is what clears the previous page's gray mark. Callers that open a
            // settings page gray their own button after this call.
            btnAmazonStorage.Foreground = Brushes.White;
            btnB2cSettings.Foreground = Brushes.White;
            btnCompanyDetails.Foreground = Brushes.White;
            btnFtpStorage.Foreground = Brushes.White;
            btnDiacamStorage.Foreground = Brushes.White;
            btnOnlineWebsite.Foreground = Brushes.White;
            btnGiaApi.Foreground = Brushes.White;
            btnAppManagement.Foreground = Brushes.White;
            btnManageEmails.Foreground = Brushes.White;
            btnManageFields.Foreground = Brushes.White;
            btnModifyLinks.Foreground = Brushes.White;
            btnProxySettings.Foreground = Brushes.White;
            btnRapnetApi.Foreground = Brushes.White;
            btnScheduleUpdate.Foreground = Brushes.White;
            btnShowItems.Foreground = Brushes.White;
            btnWorkingDirectory.Foreground = Brushes.White;
        }

        /// <summary>
        /// Opens a fixed address through Process.Start, which hands it to the system's default
        /// handler.
        /// </summary>
        private void btnDiacamLogo_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.scanner-vendor.example");
        }

        /// <summary>
        /// Records in the shared model that Left Ctrl is held. Right Ctrl and all other keys are
        /// ignored, and auto-repeat while the flag is already set does nothing.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Globals.MainModel.IsContolePressed)
            {
                if (e.Key == Key.LeftCtrl)
                {
                    Globals.MainModel.IsContolePressed = true;
                }
            }
        }

        /// <summary>
        /// Clears the flag when Left Ctrl is released, and also when any key is released while the
        /// flag is set. For example, holding Left Ctrl and tapping A clears the flag when A comes
        /// up, even though Ctrl is still down.
        /// </summary>
        private void MainWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (Globals.MainModel.IsContolePressed || e.Key == Key.LeftCtrl)
            {
                Globals.MainModel.IsContolePressed = false;
            }
        }

        /// <summary>
        /// Opens the scan page. The key handlers are subscribed before the prompt, so they are
        /// attached even when the user declines to leave the current page.
        /// </summary>
        private async void btnScan_Click(object sender, RoutedEventArgs e)
        {
                KeyDownEventHandle = null;
                KeyUpEventHandle = null;

                loadKeyClickHandler();

                if (settingsChange())
                {
                    ResetMainButtons();
                    // The Scan header is disabled while expanded, marking it as the active
                    // section, and both scan sub-expanders start collapsed.
                    model.extScanEnabled = false;
                    model.extScanExtend = true;

                    exScan1.IsExpanded = false;
                    exScan2.IsExpanded = false;

                    // The color adjustments in the shared scan model start at zero on each visit
                    // to the scan page, before the device-specific page is created.
                    Globals.MainModel.scanModel.Brightness = 0;
                    Globals.MainModel.scanModel.Saturation = 0;
                    Globals.MainModel.scanModel.Green = 0;
                    Globals.MainModel.scanModel.Red = 0;
                    Globals.MainModel.scanModel.Blue = 0;
                    Utils.LogInfo("WindowSettings/btnScan_Click: Openning scan page.");

                    // The work moves to a pool thread only to post straight back to the UI
                    // dispatcher at Background priority. The click handler returns first, and
                    // pending input, layout and render work, such as the expander changes above,
                    // runs before the device check and page creation. Both must happen on the UI
                    // thread because they build controls.
                    await Task.Run(() =>
                    {
                        Dispatcher.Invoke(() =>
                        {

                            // The connected board type picks the page: ArduinoUno opens MyScan,
                            // ArduinoMega opens MyScanCanon, and any other result opens
                            // SelectCameraView. The scan handlers further down cast CenterApp to
                            // these types, so each works only on its matching page.
                            ConnectedArduinoType cType = Arduino.GetConnectedArduinoType();

                            if (cType == ConnectedArduinoType.ArduinoUno)
                            {
                                Globals.MainModel.CenterApp = new MyScan();
                            }
                            else if (cType == ConnectedArduinoType.ArduinoMega)
                            {
                                Globals.MainModel.CenterApp = new MyScanCanon();
                            }
                            else
                            {
                                model.CenterApp = new SelectCameraView();

                            }

                        }, DispatcherPriority.Background);
                    });
                }
        }

        /// <summary>
        /// Stores the two key delegates in fields and subscribes them to this control's KeyDown and
        /// KeyUp. Key events bubbling up from child controls then reach the Left Ctrl tracking.
        /// </summary>
        private void loadKeyClickHandler()
        {
            KeyDownEventHandle = MainWindow_KeyDown;
            KeyUpEventHandle = MainWindow_KeyUp;
                
            this.KeyDown += KeyDownEventHandle;
            this.KeyUp += KeyUpEventHandle;

            Utils.LogInfo("windowsettings/btnscan_click: listening for key down ");

        }

        /// <summary>
        /// Both delegate fields are null after this returns, ready for the next loadKeyClickHandler
        /// call to refill them.
        /// </summary>
        private void unloadKeyClickHandler()
        {
            if (KeyDownEventHandle == null)
            {
                this.KeyDown -= KeyDownEventHandle;
            }

            if (KeyUpEventHandle == null)
            {
                this.KeyUp -= KeyUpEventHandle;

            }

            KeyDownEventHandle = null;
            KeyUpEventHandle = null;
        }

        /// <summary>
        /// Support uses the full reset, so the settings expanders collapse as well, and its header
        /// is disabled to mark the active section.
        /// </summary>
        private void btnSupport_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons();
                model.extSupportEnabled = false;
                model.CenterApp = new SupportView();
            }
        }

        /// <summary>
        /// Opens the page for choosing which items are shown, using the guarded settings sequence.
        /// </summary>
        private void btnShowItems_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new ShowItemsView();
                btnShowItems.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the B2C settings page; nothing changes if the user keeps
        /// pending work.
        /// </summary>
        private void btnB2cSettings_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new B2cSettingsView();
                btnB2cSettings.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Unlike the menu handlers, this swaps the page without calling settingsChange, so pending
        /// settings, table edits or a running scan are not prompted for.
        /// </summary>
        private void btnImageEdit_Click(object sender, RoutedEventArgs e)
        {
            model.CenterApp = new ImageModifyView();
        }

        /// <summary>
        /// Guarded settings sequence for the links page, graying its own button as the current-page
        /// mark.
        /// </summary>
        private void btnModifyLinks_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new ModifyLinksView();
                btnModifyLinks.Foreground = Brushes.Gray;
            }
        }
        /// <summary>
        /// Guarded settings sequence for the working-directory page.
        /// </summary>
        private void btnWorkingDirectory_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new WorkingDirectoryView();
                btnWorkingDirectory.Foreground = Brushes.Gray;
            }
        }

        
        /// <summary>
        /// Follows the settings sequence but grays no button. ResetMainButtons has already turned
        /// the settings buttons white, so no settings button carries the current-page mark while
        /// this page is open.
        /// </summary>
        private void btnCalibrateColors_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new CalibrateColorsView();
            }
        }

        /// <summary>
        /// Same as the calibrate handler: settings sequence, crop-settings page, no gray mark.
        /// </summary>
        private void btnCropSettings_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new CropSettingsView();
            }
        }

        /// <summary>
        /// When opened from the settings menu, the emails page receives a new, empty scan list.
        /// </summary>
        private void btnManageEmails_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                List<NewScan> lstNewscan = new List<NewScan>();
                model.CenterApp = new ManageEmailsView(lstNewscan);
                btnManageEmails.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the proxy page.
        /// </summary>
        private void btnProxySettings_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new ProxySettingsView();
                btnProxySettings.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the Rapnet API page, graying btnRapnetApi.
        /// </summary>
        private void btnRapnetApi_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new RapnetApiView();
                btnRapnetApi.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the FTP storage page.
        /// </summary>
        private void btnFtpStorage_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new FtpStorageView();
                btnFtpStorage.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the storage page bound to btnAmazonStorage.
        /// </summary>
        private void btnAmazonStorage_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new AmazonStorageView();
                btnAmazonStorage.Foreground = Brushes.Gray;
            }
        }
        /// <summary>
        /// Guarded settings sequence for the schedule-update page.
        /// </summary>
        private void btnScheduleUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new ScheduleUpdateView();
                btnScheduleUpdate.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// A right-button press on the settings header shows Globals.TopMainPanel. Other buttons do
        /// nothing here.
        /// </summary>
        private void ExtSettings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                Globals.TopMainPanel.Visible = true;
            }
        }

        /// <summary>
        /// Guarded by an admin login instead of settingsChange. A non-admin sees the password
        /// dialog, and only a true DialogResult sets Globals.IsAdmin and shows the confirmation.
        /// IsAdmin is not cleared anywhere in this class, so later clicks skip the password dialog
        /// and open the page directly.
        /// </summary>
        private void AppManagement_Click(object sender, RoutedEventArgs e)
        {
            if (!Globals.IsAdmin)
            {
                var userPasswordView = new PasswordInput();
                userPasswordView.ShowDialog();

                // The confirmation dialog is built before the result is known but is shown only on
                // success.
                var dlg = new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Admin Login",
                    TopMessage = "You are now logged in as admin"
                };
                if (userPasswordView.DialogResult == true)
                {
                    Globals.IsAdmin = true;
                    dlg.ShowDialog();
                }

            }
            if (Globals.IsAdmin)
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new AppManagementView();
                btnAppManagement.Foreground = Brushes.Gray;
                // The host form's title is replaced with one that signals admin mode.
                Globals.MainWindow.Text = "GalroDor - Sell Your Diamonds Faster (Admin mode)";
            }
        }

        /// <summary>
        /// Guarded settings sequence for the online website page.
        /// </summary>
        private void OnlineWebsite_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new OnlineWebsiteView();
                btnOnlineWebsite.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Guarded settings sequence for the fields page.
        /// </summary>
        private void btnManageFields_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new ManageFieldsView();
                btnManageFields.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Opens My Scans as the first page by calling its click handler directly. Both arguments
        /// are null, which that handler never reads, and with nothing pending settingsChange
        /// returns true without a dialog.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            btnMyScans_Click(null, null);
        }


        /// <summary>
        /// Guarded settings sequence for the storage page behind btnDiacamStorage.
        /// </summary>
        private void btnDiacamStorage_Click(object sender, RoutedEventArgs e)
        {
            if (settingsChange())
            {
                ResetMainButtons(true);
                DisableSettings();
                model.CenterApp = new GalroDorStorageView();
                btnDiacamStorage.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Searches on every text change and, unlike the toggle handlers, does not consult
        /// DontWaitWithSearch.
        /// </summary>
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            runSearch();
        }

        /// <summary>
        /// Checks the weight boxes, then asks the hosted MainScansTable to search using the current
        /// model. Only the first bad box is marked red per call. For example, '1,5' in From turns
        /// From red and stops, and To is not checked until From passes. Empty boxes pass.
        /// </summary>
        private void runSearch()
        {
            if (!IsTextAllowed(tbWeightFrom.Text))
            {
                tbWeightFrom.Background = Brushes.Red;
                return;
            }
            else if (!IsTextAllowed(tbWeightTo.Text))
            {
                tbWeightTo.Background = Brushes.Red;

                return;
            }

            try
            {
                // Dispatcher.Invoke called on the UI thread runs the delegate inline. If CenterApp
                // is not a MainScansTable, the as-cast yields null and the call throws. The empty
                // catch swallows that and any search error, so no search happens and nothing is
                // reported.
                Dispatcher.Invoke(() =>
                {
                    (model.CenterApp as MainScansTable).NewSearch(model, true);

                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the four B toggles, copies the pressed button's Uid into tbType and collapses the
        /// pressed button. The sender must be a Button; any other type makes the as-cast null and
        /// the property access throws.
        /// </summary>
        private void btSort_Click(object sender, RoutedEventArgs e)
        {
            B1.Visibility = Visibility.Visible;
            B2.Visibility = Visibility.Visible;
            B3.Visibility = Visibility.Visible;
            B4.Visibility = Visibility.Visible;

            tbType.Text = (sender as Button).Uid;
            (sender as Button).Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unchecks every shape toggle, empties the free-text shape box and then clears
        /// ShapesContainsSort, so the list ends empty even for keys that no Unchecked handler
        /// removed. It runs no search itself; callers run one afterwards.
        /// </summary>
        private void ResetShapesBtns()
        {
            btShapes1.IsChecked = false;
            btShapes2.IsChecked = false;
            btShapes3.IsChecked = false;
            btShapes4.IsChecked = false;
            btShapes5.IsChecked = false;
            btShapes6.IsChecked = false;
            btShapes7.IsChecked = false;
            btShapes8.IsChecked = false;
            btShapes9.IsChecked = false;
            btShapes10.IsChecked = false;
            btShapes11.IsChecked = false;
            btShapes12.IsChecked = false;
            btShapes13.IsChecked = false;
            btShapes14.IsChecked = false;
            btShapes15.IsChecked = false;
            btShapes16.IsChecked = false;
            btShapes17.IsChecked = false;
            btShapes18.IsChecked = false;
            btShapes19.IsChecked = false;
            btShapes20.IsChecked = false;
            btShapes21.IsChecked = false;
            btShapes22.IsChecked = false;
            btShapes23.IsChecked = false;
            btShapes24.IsChecked = false;
            btShapes25.IsChecked = false;
            btShapes26.IsChecked = false;
            btShapes27.IsChecked = false;
            btShapes30.IsChecked = false;
            tbShapeOther.Text = "";
            model.ShapesContainsSort.Clear();
        }

        /// <summary>
        /// Bulk reset pattern shared by the Reset*_Click handlers: lower DontWaitWithSearch while
        /// the toggles are cleared, so handlers that check it skip their searches, restore it, then
        /// run one search. With ten colors checked, this gives one search instead of ten.
        /// </summary>
        private void btnResetShapes_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetShapesBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Unchecks all color toggles, empties the free-text color box and clears ColorContainsSort
        /// last, so no key survives the reset.
        /// </summary>
        private void ResetColorsBtns()
        {
            btColors1.IsChecked = false;
            btColors2.IsChecked = false;
            btColors3.IsChecked = false;
            btColors4.IsChecked = false;
            btColors5.IsChecked = false;
            btColors6.IsChecked = false;
            btColors7.IsChecked = false;
            btColors8.IsChecked = false;
            btColors9.IsChecked = false;
            btColors10.IsChecked = false;
            btColors11.IsChecked = false;
            btColors12.IsChecked = false;
            btColors13.IsChecked = false;
            btColors14.IsChecked = false;
            btColors15.IsChecked = false;
            btColors16.IsChecked = false;
            btColors17.IsChecked = false;
            btColors18.IsChecked = false;
            btColors19.IsChecked = false;
            btColors20.IsChecked = false;
            btColors21.IsChecked = false;
            btColors22.IsChecked = false;
            btColors23.IsChecked = false;
            tbColorOther.Text = "";
            model.ColorContainsSort.Clear();
        }

        /// <summary>
        /// Unchecks every clarity toggle, including btClarity81, empties its other box, then clears
        /// ClaritysSort.
        /// </summary>
        private void ResetClarityBtns()
        {
            btClarity1.IsChecked = false;
            btClarity2.IsChecked = false;
            btClarity3.IsChecked = false;
            btClarity81.IsChecked = false;
            btClarity4.IsChecked = false;
            btClarity5.IsChecked = false;
            btClarity6.IsChecked = false;
            btClarity7.IsChecked = false;
            btClarity8.IsChecked = false;
            btClarity9.IsChecked = false;
            btClarity10.IsChecked = false;
            btClarity11.IsChecked = false;
            btClarity12.IsChecked = false;
            btClarity13.IsChecked = false;
            btClarity14.IsChecked = false;
            tbClarityOther.Text = "";
            model.ClaritysSort.Clear();
        }

        /// <summary>
        /// Unchecks the fifteen lab toggles, empties the other-lab box and clears LabsSort.
        /// </summary>
        private void ResetLabsBtns()
        {
            btLabs1.IsChecked = false;
            btLabs2.IsChecked = false;
            btLabs3.IsChecked = false;
            btLabs4.IsChecked = false;
            btLabs5.IsChecked = false;
            btLabs6.IsChecked = false;
            btLabs7.IsChecked = false;
            btLabs8.IsChecked = false;
            btLabs9.IsChecked = false;
            btLabs10.IsChecked = false;
            btLabs11.IsChecked = false;
            btLabs12.IsChecked = false;
            btLabs13.IsChecked = false;
            btLabs14.IsChecked = false;
            btLabs15.IsChecked = false;
            tbLabOther.Text = "";
            model.LabsSort.Clear();
        }


        /// <summary>
        /// Clears the three finish groups together: five cut, five polish and five symmetry
        /// toggles, then each group's list. Resetting one of them alone is not offered.
        /// </summary>
        private void ResetFinish()
        {
            btCut1.IsChecked = false;
            btCut2.IsChecked = false;
            btCut3.IsChecked = false;
            btCut4.IsChecked = false;
            btCut5.IsChecked = false;
            btPolish1.IsChecked = false;
            btPolish2.IsChecked = false;
            btPolish3.IsChecked = false;
            btPolish4.IsChecked = false;
            btPolish5.IsChecked = false;
            btSymmetry1.IsChecked = false;
            btSymmetry2.IsChecked = false;
            btSymmetry3.IsChecked = false;
            btSymmetry4.IsChecked = false;
            btSymmetry5.IsChecked = false;
            model.CutSort.Clear();
            model.PolishSort.Clear();
            model.SymmetryhSort.Clear();
        }

        /// <summary>
        /// Color reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetColors_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetColorsBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }


        /// <summary>
        /// Clarity reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetClarity_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetClarityBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Lab reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetLabs_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetLabsBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }


        /// <summary>
        /// Null or empty text is allowed, so a blank weight box counts as no bound. Otherwise any
        /// character outside digits, '.' and '-' rejects it: '0.5' and '-1' pass, while '1,5' and
        /// '1 ct' fail. It checks only which characters appear, so '1.2.3' and '--' also pass.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            return !_regex.IsMatch(text);
        }
        /// <summary>
        /// Clears every filter group, both weight boxes and the search box, then runs one search,
        /// logging the start and finish. The flag is lowered before any clearing so handlers that
        /// test it stay quiet until the single search at the end.
        /// </summary>
        private void ResetAllLists()
        {
            Utils.LogInfo("NewCoreWindow", "INFO", $"ResetAllLists Start");
            DontWaitWithSearch = false;
            ResetItemBtns();
            ResetShapesBtns();
            ResetColorsBtns();
            ResetClarityBtns();
            ResetLabsBtns();
            ResetFinish();
            ResetbtFluorescenceBtns();
            tbWeightFrom.Text = "";
            tbWeightTo.Text = "";
            SearchBox.Text = "";
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
            Utils.LogInfo("NewCoreWindow", "INFO", $"ResetAllLists Finish");
        }

        /// <summary>
        /// Adds the toggle's lowercased Uid plus alias spellings for that shape to
        /// ShapesContainsSort, each tagged 'like' or 'equl'; the search that reads the model
        /// decides how each tag matches. For Uid 'Round' the keys are round, brilliant, rb and rd.
        /// Keys are lowercased so btShapes_Unchecked can remove exactly the same set.
        /// </summary>
        private void btShapes_Checked(object sender, RoutedEventArgs e)
        {
            // Every shape adds its own Uid, including shapes with no case below, which add only
            // this key.
            model.ShapesContainsSort.Add((sender as ToggleButton).Uid.ToLower(), "like");
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "round":
                    model.ShapesContainsSort.Add("Brilliant".ToLower(), "equl");
                    model.ShapesContainsSort.Add("RB".ToLower(), "like");
                    model.ShapesContainsSort.Add("RD".ToLower(), "like");
                    break;
                case "oval":
                    model.ShapesContainsSort.Add("OV".ToLower(), "like");
                    break;
                case "pear":
                    model.ShapesContainsSort.Add("PS".ToLower(), "like");
                    model.ShapesContainsSort.Add("PB".ToLower(), "like");
                    break;
                case "cushion":
                    model.ShapesContainsSort.Add("CMB".ToLower(), "like");
                    model.ShapesContainsSort.Add("CUS".ToLower(), "like");
                    break;
                case "radiant":
                    model.ShapesContainsSort.Add("RAD".ToLower(), "like");
                    model.ShapesContainsSort.Add("CUT CORNERED RECTANGULAR MODIFIED BRILLIANT".ToLower(), "equl");
                    model.ShapesContainsSort.Add("Cut Cornered Rect. Modified Brilliant".ToLower(), "equl");
                    model.ShapesContainsSort.Add("CUT-CORNERED RECT. MOD. BRILLIANT".ToLower(), "equl");
                    model.ShapesContainsSort.Add("Cut-Cornered Rectangular Modified Brilliant".ToLower(), "equl");
                    model.ShapesContainsSort.Add("Cut-Cornered Square Modified Brilliant".ToLower(), "equl");
                    model.ShapesContainsSort.Add("Cut-Cornered Rectangular Mixed Cut".ToLower(), "equl");
                    model.ShapesContainsSort.Add("CRMB".ToLower(), "like");
                    model.ShapesContainsSort.Add("CSMB".ToLower(), "like");
                    break;
                case "emerald":
                    model.ShapesContainsSort.Add("EM".ToLower(), "like");
                    break;
                case "heart":
                    model.ShapesContainsSort.Add("HS".ToLower(), "like");
                    break;
                case "marquise":
                    model.ShapesContainsSort.Add("MQ".ToLower(), "like");
                    model.ShapesContainsSort.Add("MARQ".ToLower(), "like");
                    break;
                case "princess":
                    model.ShapesContainsSort.Add("PR".ToLower(), "like");
                    model.ShapesContainsSort.Add("SMB".ToLower(), "like");
                    model.ShapesContainsSort.Add("Square Modified Brilliant".ToLower(), "equl");
                    model.ShapesContainsSort.Add("Rectangular Modified Brilliant".ToLower(), "equl");
                    break;
                case "asscher":
                    model.ShapesContainsSort.Add("AC".ToLower(), "like");
                    model.ShapesContainsSort.Add("AS".ToLower(), "like");
                    model.ShapesContainsSort.Add("Square Emerald Cut".ToLower(), "equl");
                    break;
                case "trilliant":
                    model.ShapesContainsSort.Add("Tri".ToLower(), "like");
                    model.ShapesContainsSort.Add("MTRB".ToLower(), "like");
                    break;
                case "baguette":
                    model.ShapesContainsSort.Add("BAG".ToLower(), "like");
                    break;
                case "briolette":
                    model.ShapesContainsSort.Add("BRIO".ToLower(), "like");
                    break;
                case "bullets":
                    model.ShapesContainsSort.Add("BULLET".ToLower(), "like");
                    break;
                case "european cut":
                    model.ShapesContainsSort.Add("Euro".ToLower(), "like");
                    break;
                case "half moon":
                    model.ShapesContainsSort.Add("Half-Moon".ToLower(), "like");
                    break;
                case "hexagonal":
                    model.ShapesContainsSort.Add("HEX".ToLower(), "like");
                    break;
                case "lozenge":
                    model.ShapesContainsSort.Add("LOZ".ToLower(), "like");
                    break;
                case "octagonal":
                    model.ShapesContainsSort.Add("Oct".ToLower(), "like");
                    break;
                case "old miner":
                    model.ShapesContainsSort.Add("Old-Miner".ToLower(), "like");
                    model.ShapesContainsSort.Add("Old Mine".ToLower(), "like");
                    model.ShapesContainsSort.Add("Mine".ToLower(), "like");
                    break;
                case "pentagonal":
                    model.ShapesContainsSort.Add("Pentagon".ToLower(), "like");
                    break;
                case "shield":
                    model.ShapesContainsSort.Add("Sheild".ToLower(), "like");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }
        /// <summary>
        /// Mirror of btShapes_Checked: it removes the Uid key and the same aliases, so checking and
        /// then unchecking Radiant leaves the list as it was. The add and remove switches must be
        /// edited together, or keys will linger or fail to match.
        /// </summary>
        private void btShapes_Unchecked(object sender, RoutedEventArgs e)
        {
            model.ShapesContainsSort.Remove((sender as ToggleButton).Uid.ToLower());
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "round":
                    model.ShapesContainsSort.Remove("Brilliant".ToLower());
                    model.ShapesContainsSort.Remove("RB".ToLower());
                    model.ShapesContainsSort.Remove("RD".ToLower());
                    break;
                case "oval":
                    model.ShapesContainsSort.Remove("OV".ToLower());
                    break;
                case "pear":
                    model.ShapesContainsSort.Remove("PS".ToLower());
                    model.ShapesContainsSort.Remove("PB".ToLower());
                    break;
                case "cushion":
                    model.ShapesContainsSort.Remove("CMB".ToLower());
                    model.ShapesContainsSort.Remove("CUS".ToLower());
                    break;
                case "radiant":
                    model.ShapesContainsSort.Remove("RAD".ToLower());
                    model.ShapesContainsSort.Remove("CRMB".ToLower());
                    model.ShapesContainsSort.Remove("CSMB".ToLower());
                    model.ShapesContainsSort.Remove("CUT CORNERED RECTANGULAR MODIFIED BRILLIANT".ToLower());
                    model.ShapesContainsSort.Remove("Cut Cornered Rect. Modified Brilliant".ToLower());
                    model.ShapesContainsSort.Remove("CUT-CORNERED RECT. MOD. BRILLIANT".ToLower());
                    model.ShapesContainsSort.Remove("Cut-Cornered Rectangular Modified Brilliant".ToLower());
                    model.ShapesContainsSort.Remove("Cut-Cornered Square Modified Brilliant".ToLower());
                    model.ShapesContainsSort.Remove("Cut-Cornered Rectangular Mixed Cut".ToLower());
                    break;
                case "emerald":
                    model.ShapesContainsSort.Remove("EM".ToLower());
                    break;
                case "heart":
                    model.ShapesContainsSort.Remove("HS".ToLower());
                    break;
                case "marquise":
                    model.ShapesContainsSort.Remove("MQ".ToLower());
                    model.ShapesContainsSort.Remove("MARQ".ToLower());
                    break;
                case "princess":
                    model.ShapesContainsSort.Remove("PR".ToLower());
                    model.ShapesContainsSort.Remove("SMB".ToLower());
                    model.ShapesContainsSort.Remove("Square Modified Brilliant".ToLower());
                    model.ShapesContainsSort.Remove("Rectangular Modified Brilliant".ToLower());
                    break;
                case "asscher":
                    model.ShapesContainsSort.Remove("AC".ToLower());
                    model.ShapesContainsSort.Remove("AS".ToLower());
                    model.ShapesContainsSort.Remove("Square Emerald Cut".ToLower());
                    break;
                case "trilliant":
                    model.ShapesContainsSort.Remove("Tri".ToLower());
                    model.ShapesContainsSort.Remove("MTRB".ToLower());
                    break;
                case "baguette":
                    model.ShapesContainsSort.Remove("BAG".ToLower());
                    break;
                case "briolette":
                    model.ShapesContainsSort.Remove("BRIO".ToLower());
                    break;
                case "bullets":
                    model.ShapesContainsSort.Remove("BULLET".ToLower());
                    break;
                case "european cut":
                    model.ShapesContainsSort.Remove("Euro".ToLower());
                    break;
                case "half moon":
                    model.ShapesContainsSort.Remove("Half-Moon".ToLower());
                    break;
                case "hexagonal":
                    model.ShapesContainsSort.Remove("HEX".ToLower());
                    break;
                case "lozenge":
                    model.ShapesContainsSort.Remove("LOZ".ToLower());
                    break;
                case "octagonal":
                    model.ShapesContainsSort.Remove("Oct".ToLower());
                    break;
                case "old miner":
                    model.ShapesContainsSort.Remove("Old-Miner".ToLower());
                    model.ShapesContainsSort.Remove("Old Mine".ToLower());
                    model.ShapesContainsSort.Remove("Mine".ToLower());
                    break;
                case "pentagonal":
                    model.ShapesContainsSort.Remove("Pentagon".ToLower());
                    break;
                case "shield":
                    model.ShapesContainsSort.Remove("Sheild".ToLower());
                    break;
            }

            runSearch();
        }

        /// <summary>
        /// Adds three keys per color: the Uid with a trailing hyphen and with a leading hyphen,
        /// both tagged 'like', and the bare Uid tagged 'equl'. For Uid 'G' these are 'g-', '-g' and
        /// 'g'. Convert.ToChar("-") gives the hyphen character, which string concatenation joins to
        /// the Uid.
        /// </summary>
        private void btColors_Checked(object sender, RoutedEventArgs e)
        {

            model.ColorContainsSort.Add(((sender as ToggleButton).Uid + Convert.ToChar("-")).ToLower(), "like");
            model.ColorContainsSort.Add((Convert.ToChar("-") + (sender as ToggleButton).Uid).ToLower(), "like");
            model.ColorContainsSort.Add(((sender as ToggleButton).Uid).ToLower(), "equl");
            if (DontWaitWithSearch)
            {
                runSearch();
            }

        }

        /// <summary>
        /// Removes the same three keys, built the same way, so a check followed by an uncheck
        /// restores the list.
        /// </summary>
        private void btColors_Unchecked(object sender, RoutedEventArgs e)
        {

            model.ColorContainsSort.Remove(((sender as ToggleButton).Uid +  Convert.ToChar("-")).ToLower());
            model.ColorContainsSort.Remove((Convert.ToChar("-") + (sender as ToggleButton).Uid).ToLower());
            model.ColorContainsSort.Remove(((sender as ToggleButton).Uid).ToLower());
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Adds the Uid and its spaced or spelled-out forms, all tagged 'equl'. For 'VS1' the keys
        /// are 'vs1' and 'vs 1', and 'IF' adds 'if', 'lc', 'internally flawless' and
        /// 'internallyflawless'. Uids with no case below add only themselves.
        /// </summary>
        private void btClarity_Checked(object sender, RoutedEventArgs e)
        {
            model.ClaritysSort.Add((sender as ToggleButton).Uid.ToLower(), "equl");
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "if":
                    model.ClaritysSort.Add("LC".ToLower(), "equl");
                    model.ClaritysSort.Add("INTERNALLY FLAWLESS".ToLower(), "equl");
                    model.ClaritysSort.Add("InternallyFlawless".ToLower(), "equl");
                    break;
                case "fl":
                    model.ClaritysSort.Add("FLAWLESS".ToLower(), "equl");
                    break;
                case "vvs1":
                    model.ClaritysSort.Add("vvs 1".ToLower(), "equl");
                    break;
                case "vvs2":
                    model.ClaritysSort.Add("vvs 2".ToLower(), "equl");
                    break;
                case "vs1":
                    model.ClaritysSort.Add("vs 1".ToLower(), "equl");
                    break;
                case "vs2":
                    model.ClaritysSort.Add("vs 2".ToLower(), "equl");
                    break;
                case "si1":
                    model.ClaritysSort.Add("si 1".ToLower(), "equl");
                    break;
                case "si2":
                    model.ClaritysSort.Add("si 2".ToLower(), "equl");
                    break;
                case "si3":
                    model.ClaritysSort.Add("si 3".ToLower(), "equl");
                    break;
                case "i1":
                    model.ClaritysSort.Add("i 1".ToLower(), "equl");
                    break;
                case "i2":
                    model.ClaritysSort.Add("i 2".ToLower(), "equl");
                    break;
                case "i3":
                    model.ClaritysSort.Add("i 3".ToLower(), "equl");
                    break;
                case "p1":
                    model.ClaritysSort.Add("p 1".ToLower(), "equl");
                    break;
                case "p2":
                    model.ClaritysSort.Add("p 2".ToLower(), "equl");
                    break;
                case "p3":
                    model.ClaritysSort.Add("p 3".ToLower(), "equl");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the Uid key and the same extra forms that btClarity_Checked added for it.
        /// </summary>
        private void btClarity_Unchecked(object sender, RoutedEventArgs e)
        {

            model.ClaritysSort.Remove((sender as ToggleButton).Uid.ToLower());
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "if":
                    model.ClaritysSort.Remove("LC".ToLower());
                    model.ClaritysSort.Remove("INTERNALLY FLAWLESS".ToLower());
                    model.ClaritysSort.Remove("InternallyFlawless".ToLower());
                    break;
                case "fl":
                    model.ClaritysSort.Remove("FLAWLESS".ToLower());
                    break;
                case "vvs1":
                    model.ClaritysSort.Remove("vvs 1".ToLower());
                    break;
                case "vvs2":
                    model.ClaritysSort.Remove("vvs 2".ToLower());
                    break;
                case "vs1":
                    model.ClaritysSort.Remove("vs 1".ToLower());
                    break;
                case "vs2":
                    model.ClaritysSort.Remove("vs 2".ToLower());
                    break;
                case "si1":
                    model.ClaritysSort.Remove("si 1".ToLower());
                    break;
                case "si2":
                    model.ClaritysSort.Remove("si 2".ToLower());
                    break;
                case "si3":
                    model.ClaritysSort.Remove("si 3".ToLower());
                    break;
                case "i1":
                    model.ClaritysSort.Remove("i 1".ToLower());
                    break;
                case "i2":
                    model.ClaritysSort.Remove("i 2".ToLower());
                    break;
                case "i3":
                    model.ClaritysSort.Remove("i 3".ToLower());
                    break;
                case "p1":
                    model.ClaritysSort.Remove("p 1".ToLower());
                    break;
                case "p2":
                    model.ClaritysSort.Remove("p 2".ToLower());
                    break;
                case "p3":
                    model.ClaritysSort.Remove("p 3".ToLower());
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// The Uid is lowercased and underscores become spaces, so Uid 'Ab_Cd' adds 'ab cd' tagged
        /// 'equl'. btLabs_Unchecked builds the key the same way, so the two stay paired.
        /// </summary>
        private void btLabs_Checked(object sender, RoutedEventArgs e)
        {
            model.LabsSort.Add((sender as ToggleButton).Uid.ToLower().Replace("_", " "), "equl");
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the key built with the same lowercase and underscore rules used when it was
        /// added.
        /// </summary>
        private void btLabs_Unchecked(object sender, RoutedEventArgs e)
        {
            model.LabsSort.Remove((sender as ToggleButton).Uid.ToLower().Replace("_", " "));
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Switches the extra-shapes panel between Collapsed and Visible and sets the caption to
        /// match. A panel in the Hidden state counts as showing, so the next click collapses it.
        /// </summary>
        private void BtnMoreShapes_Click(object sender, RoutedEventArgs e)
        {
            if (MoreShapes.Visibility == System.Windows.Visibility.Collapsed)
            {
                MoreShapes.Visibility = System.Windows.Visibility.Visible;
                tbMoreShapes.Text = "Hide More Shapes";
            }
            else
            {
                MoreShapes.Visibility = System.Windows.Visibility.Collapsed;
                tbMoreShapes.Text = "More Shapes";
            }
        }

        /// <summary>
        /// Same show or hide toggle for the extra colors panel and its caption.
        /// </summary>
        private void BtnMoreColors_Click(object sender, RoutedEventArgs e)
        {
            if (MoreColors.Visibility == System.Windows.Visibility.Collapsed)
            {
                MoreColors.Visibility = System.Windows.Visibility.Visible;
                tbMoreColors.Text = "Hide More Colors";
            }
            else
            {
                MoreColors.Visibility = System.Windows.Visibility.Collapsed;
                tbMoreColors.Text = "More Colors";
            }
        }

        /// <summary>
        /// Runs the same full reset used when My Scans opens.
        /// </summary>
        private void BtnResetAll_Click(object sender, RoutedEventArgs e)
        {
            ResetAllLists();
        }

        /// <summary>
        /// Same show or hide toggle for the extra clarity panel and its caption.
        /// </summary>
        private void BtnMoreClarities_Click(object sender, RoutedEventArgs e)
        {
            if (MoreClarity.Visibility == System.Windows.Visibility.Collapsed)
            {
                MoreClarity.Visibility = System.Windows.Visibility.Visible;
                tbMoreClarities.Text = "Hide More Claritie";
            }
            else
            {
                MoreClarity.Visibility = System.Windows.Visibility.Collapsed;
                tbMoreClarities.Text = "More Claritie";
            }
        }

        /// <summary>
        /// Same show or hide toggle for the extra labs panel and its caption.
        /// </summary>
        private void BtnMoreLabs_Click(object sender, RoutedEventArgs e)
        {
            if (MoreLabs.Visibility == System.Windows.Visibility.Collapsed)
            {
                MoreLabs.Visibility = System.Windows.Visibility.Visible;
                tbMoreLabs.Text = "Hide More Labs";
            }
            else
            {
                MoreLabs.Visibility = System.Windows.Visibility.Collapsed;
                tbMoreLabs.Text = "More Labs";
            }
        }

        /// <summary>
        /// Clears the red marks on both weight boxes before checking again, so a box the user has
        /// fixed loses its mark. runSearch sets red again if a box still fails.
        /// </summary>
        private void tbWeightFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            tbWeightFrom.Background = Brushes.Transparent;
            tbWeightTo.Background = Brushes.Transparent;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Text-change handlers that test the flag skip their search while the boxes are cleared,
        /// and one search follows.
        /// </summary>
        private void btnResetWeight_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            tbWeightFrom.Text = "";
            tbWeightTo.Text = "";
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Item reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetItem_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetItemBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Unchecks the four B toggles. Unlike the other reset helpers, it does not clear ItemsSort
        /// itself.
        /// </summary>
        private void ResetItemBtns()
        {
            B1.IsChecked = false;
            B2.IsChecked = false;
            B3.IsChecked = false;
            B4.IsChecked = false;

        }

        /// <summary>
        /// The key follows the lab rules: lowercased, with underscores turned into spaces, tagged
        /// 'equl'.
        /// </summary>
        private void btItem_Checked(object sender, RoutedEventArgs e)
        {
            model.ItemsSort.Add((sender as ToggleButton).Uid.ToLower().Replace("_", " "), "equl");
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the item key built with the same lowercase and underscore rules.
        /// </summary>
        private void btItem_Unchecked(object sender, RoutedEventArgs e)
        {
            model.ItemsSort.Remove((sender as ToggleButton).Uid.ToLower().Replace("_", " "));
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Only the five listed Uids add anything. The intensities add their Uid tagged 'start'
        /// plus short codes tagged 'like', while 'none' adds its Uid as 'equl' with 'nil' and
        /// 'non'. For 'Medium' the keys are 'medium' and 'med'.
        /// </summary>
        private void btFluorescence_Checked(object sender, RoutedEventArgs e)
        {
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "faint":
                    model.FluorescenceSort.Add((sender as ToggleButton).Uid.ToLower(), "start");
                    model.FluorescenceSort.Add("Slight".ToLower(), "like");
                    model.FluorescenceSort.Add("FNT".ToLower(), "like");
                    break;
                case "medium":
                    model.FluorescenceSort.Add((sender as ToggleButton).Uid.ToLower(), "start");
                    model.FluorescenceSort.Add("Med".ToLower(), "like");
                    break;
                case "strong":
                    model.FluorescenceSort.Add((sender as ToggleButton).Uid.ToLower(), "start");
                    model.FluorescenceSort.Add("STG".ToLower(), "like");
                    break;
                case "very strong":
                    model.FluorescenceSort.Add((sender as ToggleButton).Uid.ToLower(), "start");
                    model.FluorescenceSort.Add("VST".ToLower(), "like");
                    break;
                case "none":
                    model.FluorescenceSort.Add((sender as ToggleButton).Uid.ToLower(), "equl");
                    model.FluorescenceSort.Add("NIL".ToLower(), "like");
                    model.FluorescenceSort.Add("NON".ToLower(), "like");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the Uid key, with underscores turned into spaces, and then the codes added for
        /// that case.
        /// </summary>
        private void btFluorescence_Unchecked(object sender, RoutedEventArgs e)
        {
            model.FluorescenceSort.Remove(((sender as ToggleButton).Uid.ToLower()).Replace("_", " "));
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "faint":
                    model.FluorescenceSort.Remove("Slight".ToLower());
                    model.FluorescenceSort.Remove("FNT".ToLower());
                    break;
                case "medium":
                    model.FluorescenceSort.Remove("Med".ToLower());
                    break;
                case "strong":
                    model.FluorescenceSort.Remove("STG".ToLower());
                    break;
                case "very strong":
                    model.FluorescenceSort.Remove("VST".ToLower());
                    break;
                case "none":
                    model.FluorescenceSort.Remove("NIL".ToLower());
                    model.FluorescenceSort.Remove("NON".ToLower());
                    break;

            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Adds the Uid, with underscores turned into spaces, and long-form names, all tagged
        /// 'equl'. 'EX' also adds 'e', 'excellent', 'exc' and 'ideal', and 'VG' adds 'very good'.
        /// The polish and symmetry handlers use the same table for their own lists.
        /// </summary>
        private void btCut_Checked(object sender, RoutedEventArgs e)
        {
            model.CutSort.Add((sender as ToggleButton).Uid.ToLower().Replace("_", " "), "equl");
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.CutSort.Add("E".ToLower(), "equl");
                    model.CutSort.Add("Excellent".ToLower(), "equl");
                    model.CutSort.Add("Exc".ToLower(), "equl");
                    model.CutSort.Add("Ideal".ToLower(), "equl");
                    break;
                case "vg":
                    model.CutSort.Add("Very Good".ToLower(), "equl");
                    break;
                case "g":
                    model.CutSort.Add("Good".ToLower(), "equl");
                    break;
                case "f":
                    model.CutSort.Add("Fair".ToLower(), "equl");
                    break;
                case "p":
                    model.CutSort.Add("Poor".ToLower(), "equl");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the cut keys that btCut_Checked added for this Uid.
        /// </summary>
        private void btCut_Unchecked(object sender, RoutedEventArgs e)
        {
            model.CutSort.Remove((sender as ToggleButton).Uid.ToLower().Replace("_", " "));
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.CutSort.Remove("E".ToLower());
                    model.CutSort.Remove("Excellent".ToLower());
                    model.CutSort.Remove("Exc".ToLower());
                    model.CutSort.Remove("Ideal".ToLower());
                    break;
                case "vg":
                    model.CutSort.Remove("Very Good".ToLower());
                    break;
                case "g":
                    model.CutSort.Remove("Good".ToLower());
                    break;
                case "f":
                    model.CutSort.Remove("Fair".ToLower());
                    break;
                case "p":
                    model.CutSort.Remove("Poor".ToLower());
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Polish uses the cut table against PolishSort.
        /// </summary>
        private void btPolish_Checked(object sender, RoutedEventArgs e)
        {
            model.PolishSort.Add((sender as ToggleButton).Uid.ToLower().Replace("_", " "), "equl");
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.PolishSort.Add("E".ToLower(), "equl");
                    model.PolishSort.Add("Excellent".ToLower(), "equl");
                    model.PolishSort.Add("Exc".ToLower(), "equl");
                    model.PolishSort.Add("Ideal".ToLower(), "equl");
                    break;
                case "vg":
                    model.PolishSort.Add("Very Good".ToLower(), "equl");
                    break;
                case "g":
                    model.PolishSort.Add("Good".ToLower(), "equl");
                    break;
                case "f":
                    model.PolishSort.Add("Fair".ToLower(), "equl");
                    break;
                case "p":
                    model.PolishSort.Add("Poor".ToLower(), "equl");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the polish keys that btPolish_Checked added for this Uid.
        /// </summary>
        private void btPolish_Unchecked(object sender, RoutedEventArgs e)
        {
            model.PolishSort.Remove((sender as ToggleButton).Uid.ToLower().Replace("_", " "));
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.PolishSort.Remove("E".ToLower());
                    model.PolishSort.Remove("Excellent".ToLower());
                    model.PolishSort.Remove("Exc".ToLower());
                    model.PolishSort.Remove("Ideal".ToLower());
                    break;
                case "vg":
                    model.PolishSort.Remove("Very Good".ToLower());
                    break;
                case "g":
                    model.PolishSort.Remove("Good".ToLower());
                    break;
                case "f":
                    model.PolishSort.Remove("Fair".ToLower());
                    break;
                case "p":
                    model.PolishSort.Remove("Poor".ToLower());
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Symmetry uses the cut table against SymmetryhSort.
        /// </summary>
        private void btSymmetry_Checked(object sender, RoutedEventArgs e)
        {
            model.SymmetryhSort.Add((sender as ToggleButton).Uid.ToLower().Replace("_", " "), "equl");
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.SymmetryhSort.Add("E".ToLower(), "equl");
                    model.SymmetryhSort.Add("Excellent".ToLower(), "equl");
                    model.SymmetryhSort.Add("Exc".ToLower(), "equl");
                    model.SymmetryhSort.Add("Ideal".ToLower(), "equl");
                    break;
                case "vg":
                    model.SymmetryhSort.Add("Very Good".ToLower(), "equl");
                    break;
                case "g":
                    model.SymmetryhSort.Add("Good".ToLower(), "equl");
                    break;
                case "f":
                    model.SymmetryhSort.Add("Fair".ToLower(), "equl");
                    break;
                case "p":
                    model.SymmetryhSort.Add("Poor".ToLower(), "equl");
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Removes the symmetry keys that btSymmetry_Checked added for this Uid.
        /// </summary>
        private void btSymmetry_Unchecked(object sender, RoutedEventArgs e)
        {
            model.SymmetryhSort.Remove((sender as ToggleButton).Uid.ToLower().Replace("_", " "));
            switch ((sender as ToggleButton).Uid.ToLower())
            {
                case "ex":
                    model.SymmetryhSort.Remove("E".ToLower());
                    model.SymmetryhSort.Remove("Excellent".ToLower());
                    model.SymmetryhSort.Remove("Exc".ToLower());
                    model.SymmetryhSort.Remove("Ideal".ToLower());
                    break;
                case "vg":
                    model.SymmetryhSort.Remove("Very Good".ToLower());
                    break;
                case "g":
                    model.SymmetryhSort.Remove("Good".ToLower());
                    break;
                case "f":
                    model.SymmetryhSort.Remove("Fair".ToLower());
                    break;
                case "p":
                    model.SymmetryhSort.Remove("Poor".ToLower());
                    break;
            }
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        /// <summary>
        /// Finish reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetFinish_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetFinish();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }
        /// <summary>
        /// Unchecks the five fluorescence toggles and empties the other box. FluorescenceSort
        /// itself is not cleared here.
        /// </summary>
        private void ResetbtFluorescenceBtns()
        {
            btFluorescence1.IsChecked = false;
            btFluorescence2.IsChecked = false;
            btFluorescence3.IsChecked = false;
            btFluorescence4.IsChecked = false;
            btFluorescence00.IsChecked = false;
            tbFluorescenceOther.Text = "";
        }
        /// <summary>
        /// Fluorescence reset using the lowered-flag pattern, followed by one search.
        /// </summary>
        private void BtnResetFluorescence_Click(object sender, RoutedEventArgs e)
        {
            DontWaitWithSearch = false;
            ResetbtFluorescenceBtns();
            DontWaitWithSearch = true;
            if (DontWaitWithSearch)
            {
                runSearch();
            }
        }

        private void SensitivitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // ValueChanged can fire while the XAML is still loading, before tbSensitivityValue is
            // assigned, hence the null check. The value is shown with default double formatting;
            // for example, 3 shows as '3'.
            if (tbSensitivityValue != null)
            {
                tbSensitivityValue.Text = SensitivitySlider.Value.ToString();
            }
        }

        private void CbAutoCrop_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CbAutoCrop_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sends one serial command only when the port exists and is open; otherwise the click does
        /// nothing. The format pads 30 to four digits, so the text sent is 'S0030D0V003~'. The
        /// left-turn handler sends the same text with D1 in place of D0.
        /// </summary>
        private void BtTurnRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CyreRel.Arduino.serial1 != null && CyreRel.Arduino.serial1.IsOpen)
                {
                    CyreRel.Arduino.WriteSerial(string.Format("S{0:0000.}D0V003~", 30));
                }
            }
            catch (Exception ex)
            {
                // Write failures are logged and swallowed, so a serial error does not escape the
                // click handler.
                CyreRel.Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// Same guard and logging as the right turn; only the D1 field in the command differs.
        /// </summary>
        private void BtTurnLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CyreRel.Arduino.serial1 != null && CyreRel.Arduino.serial1.IsOpen)
                {
                    CyreRel.Arduino.WriteSerial(String.Format("S{0:0000.}D1V003~", 30));
                }
            }
            catch (Exception ex)
            {
                CyreRel.Utils.LogInfo("formscan/pictureBoxRotateLeft_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void CemeraReady()
        {

        }

        private void BtnResetCrop_Click(object sender, RoutedEventArgs e)
        {
            // Turns cropping off in the scan model, then rebuilds the MyScanCanon crop rectangle
            // at the origin with size 660 by 500. On any other page the as-cast yields null and
            // the call throws.
            Globals.MainModel.scanModel.cropEnabled = false;
            (Globals.MainModel.CenterApp as MyScanCanon).buildCropRectangle(0, 0, 660, 500);
        }

        private void BtBrightnessUp_Click(object sender, RoutedEventArgs e)
        {
            // The model value changes first, then the MyScan page applies the matching step. All
            // the brightness, saturation, red, green and blue up and down handlers follow this
            // order.
            model.scanModel.Brightness++;
            (model.CenterApp as MyScan).BtBrightnessUp_Click();
        }

        private void BtBrightnessDown_Click(object sender, RoutedEventArgs e)
        {
            // This handler has no range check, so repeated presses keep lowering the model value;
            // any limit is left to the model and the page.
            model.scanModel.Brightness--;
            (model.CenterApp as MyScan).BtBrightnessDown_Click();
        }

        private void BtSaturationUp_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Saturation++;
            (model.CenterApp as MyScan).BtSaturationUp_Click();
        }

        private void BtSaturationDown_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Saturation--;
            (model.CenterApp as MyScan).BtSaturationDown_Click();
        }

        private void BtRedUp_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Red++;
            (model.CenterApp as MyScan).BtRedUp_Click();
        }

        private void RedDown_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Red--;
            (model.CenterApp as MyScan).btRedDown_Click();
        }

        private void BtGreenUp_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Green++;
            (model.CenterApp as MyScan).BtGreenUp_Click();
        }

        private void BtGreenDown_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Green--;
            (model.CenterApp as MyScan).BtGreenDown_Click();
        }

        private void BtBlueUp_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Blue++;
            (model.CenterApp as MyScan).BtBlueUp_Click();
        }

        private void BtBlueDown_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Blue--;
            (model.CenterApp as MyScan).BtBlueDown_Click();
        }

        /// <summary>
        /// Zeroes the adjustments in the model, then has the MyScan page reload its values through
        /// ResetToIniFile.
        /// </summary>
        private void BtResetIni_Click(object sender, RoutedEventArgs e)
        {
            model.scanModel.Brightness = 0;
            model.scanModel.Saturation = 0;
            model.scanModel.Blue = 0;
            model.scanModel.Red = 0;
            model.scanModel.Green = 0;
            model.scanModel.Brightness = 0;
            (model.CenterApp as MyScan).ResetToIniFile();
        }

        /// <summary>
        /// After any of the three background handlers, exactly one of bg1, bg2 and bg3 is true.
        /// </summary>
        private void btnBackgrounds1_Click(object sender, RoutedEventArgs e)
        {
            Globals.MainModel.bg1 = true;
            Globals.MainModel.bg2 = false;
            Globals.MainModel.bg3 = false;

        }

        private void btnBackgrounds2_Click(object sender, RoutedEventArgs e)
        {
            Globals.MainModel.bg1 = false;
            Globals.MainModel.bg2 = true;
            Globals.MainModel.bg3 = false;
        }

        private void btnBackgrounds3_Click(object sender, RoutedEventArgs e)
        {
            Globals.MainModel.bg1 = false;
            Globals.MainModel.bg2 = false;
            Globals.MainModel.bg3 = true;
        }

        /// <summary>
        /// Repeats every held crop action on the MyScanCanon page. The flags are checked
        /// independently, so if two are set, both run in the same tick.
        /// </summary>
        private void CanonTimer_Tick(object sender, EventArgs e)
        {
            if (CropMoveUp)
            {
                (model.CenterApp as MyScanCanon).btCropMoveUp();
            }
            if (CropMoveDown)
            {
                (model.CenterApp as MyScanCanon).btCropMoveDown();
            }

            if (CropSizeDown)
            {
                (model.CenterApp as MyScanCanon).btCropSizeDown();
            }

            if (CropSizeUp)
            {
                (model.CenterApp as MyScanCanon).btCropSizeUp();
            }
        }

        /// <summary>
        /// CropTimer's tick applies the same flags through the MyScan page. With a crop button held
        /// for half a second, the mouse-down step plus about five ticks give roughly six steps.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (CropMoveUp)
            {
                (model.CenterApp as MyScan).btCropMoveUp();
            }
            if (CropMoveDown)
            {
                (model.CenterApp as MyScan).btCropMoveDown();
            }

            if (CropSizeDown)
            {
                (model.CenterApp as MyScan).btCropSizeDown();
            }

            if (CropSizeUp)
            {
                (model.CenterApp as MyScan).btCropSizeUp();
            }
        }

        /// <summary>
        /// Dispatches on the pressed button's lowercased Name. Crop buttons act once at once
        /// through MyScan, raise their hold flag and rely on CropTimer for repeats until mouse-up.
        /// Angle, tilt and zoom buttons send one fixed serial command each and set no flag. The
        /// timer starts for every button, but its tick acts only on the crop flags.
        /// </summary>
        private void RadButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If CenterApp is not a MyScan, view is null. A crop button then throws before
                // CropTimer.Start, the empty catch swallows it, and no hold repeat begins.
                var view = model.CenterApp as MyScan;
                switch ((sender as Button).Name.ToLower())
                {
                    case "btncropsizeup":
                        view.btCropSizeUp();
                        CropSizeUp = true;
                        break;
                    case "btncropsizedown":
                        view.btCropSizeDown();
                        CropSizeDown = true;
                        break;
                    case "btncropmoveup":
                        view.btCropMoveUp();
                        CropMoveUp = true;
                        break;
                    case "btncropmovedown":
                        view.btCropMoveDown();
                        CropMoveDown = true;
                        break;
                    case "btnangleup":
                        // Unlike the turn buttons, this handler makes no open-port check before
                        // writing.
                        Arduino.WriteSerial("au0001~");
                        break;
                    case "btnangledown":
                        Arduino.WriteSerial("ad0001~");
                        break;
                    case "btntiltup":
                        Arduino.WriteSerial("tu0001~");
                        break;
                    case "btntiltdown":
                        Arduino.WriteSerial("td0001~");
                        break;
                    case "btnzoomtin":
                        Arduino.WriteSerial("zi0001~");
                        break;
                    case "btnzoomout":
                        Arduino.WriteSerial("zo0001~");
                        break;
                }
                CropTimer.Start();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clamps ColorBalance to the range 2500 to 10000 inclusive: 10050 becomes 10000, 2450
        /// becomes 2500, and values inside the range are left alone.
        /// </summary>
        private void ColorBalanceInRange()
        {
            if (model.scanCanonModel.ColorBalance > 10000)
            {
                model.scanCanonModel.ColorBalance = 10000;
            }
            if (model.scanCanonModel.ColorBalance < 2500)
            {
                model.scanCanonModel.ColorBalance = 2500;
            }
        }

        /// <summary>
        /// Steps by 100, clamps, then lets the MyScanCanon page apply the value. The value the page
        /// returns is stored back, so the model holds what the page reports.
        /// </summary>
        private void BtCanonColorBalanceUp_Click(object sender, RoutedEventArgs e)
        {
            model.scanCanonModel.ColorBalance += 100;
            ColorBalanceInRange();
            var view = (model.CenterApp as MyScanCanon);
            model.scanCanonModel.ColorBalance = view.ColorTempChange(model.scanCanonModel.ColorBalance);
        }

        /// <summary>
        /// Same as the up handler but steps down by 100; from 2550 this gives 2450, which clamps to
        /// 2500.
        /// </summary>
        private void BtCanonColorBalanceDown_Click(object sender, RoutedEventArgs e)
        {
            model.scanCanonModel.ColorBalance -= 100;
            ColorBalanceInRange();
            var view = (model.CenterApp as MyScanCanon);
            model.scanCanonModel.ColorBalance = view.ColorTempChange(model.scanCanonModel.ColorBalance);
        }

        /// <summary>
        /// Stores the brightness that the MyScanCanon page returns from its BrightessUp call.
        /// </summary>
        private void BtCanonBrightnessDown1_Click(object sender, RoutedEventArgs e)
        {
            var view = (model.CenterApp as MyScanCanon);

            Globals.MainModel.scanCanonModel.Brightness = view.BrightessUp();
        }

        /// <summary>
        /// Stores the brightness that the page returns from its BrightessDown call.
        /// </summary>
        private void BtCanonbBrightnessUp_Click(object sender, RoutedEventArgs e)
        {
            var view = (model.CenterApp as MyScanCanon);
            Globals.MainModel.scanCanonModel.Brightness = view.BrightessDown();
        }

        /// <summary>
        /// Stores the second brightness value that the page returns from Brightess2Down.
        /// </summary>
        private void BtCanonBrightness2Down_Click(object sender, RoutedEventArgs e)
        {
            var view = (model.CenterApp as MyScanCanon);
            Globals.MainModel.scanCanonModel.Brightness2 = view.Brightess2Down();
        }

        /// <summary>
        /// Stores the second brightness value that the page returns from Brightess2Up.
        /// </summary>
        private void BtCanonBrightness2UP_Click(object sender, RoutedEventArgs e)
        {
            var view = (model.CenterApp as MyScanCanon);
            Globals.MainModel.scanCanonModel.Brightness2 = view.Brightess2Up();
        }

        /// <summary>
        /// Adds the value that Arduino.VerticalMoveActionByValue returns for the current angle and
        /// the given fraction to CameraAngle, so that return value is treated as a change rather
        /// than a new absolute angle. In developer mode VerticalValueDebug shows the result, and
        /// every change is logged.
        /// </summary>
        private void AngleChanged(int fractions)
        {

            model.scanCanonModel.CameraAngle += Arduino.VerticalMoveActionByValue(model.scanCanonModel.CameraAngle, fractions);


            if (Globals.IsDeveloper)
            {
                VerticalValueDebug.Text = model.scanCanonModel.CameraAngle.ToString();
            }
            Utils.LogInfo("WinsowSettings/AngleChanged", "Angle Changed", $"angle changed to {model.scanCanonModel.CameraAngle} and the fraction sent is {fractions}");
        }
        /// <summary>
        /// Steps the picture-style color tone by one and refreshes the page's description only if
        /// the model value actually moved. If the model keeps the old value after the step, the
        /// refresh is skipped. The contrast, saturation and sharpness handlers below follow the
        /// same pattern.
        /// </summary>
        private void btCanonColorToneDown_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleColorTone;
            model.scanCanonModel.PictureStyleColorTone -= 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleColorTone)
            {
                view.SetPictureStyleDescription();
            }

        }

        /// <summary>
        /// Up step for color tone, refreshing the description only on a real change.
        /// </summary>
        private void btCanonColorToneUp_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleColorTone;
            model.scanCanonModel.PictureStyleColorTone += 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleColorTone)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Contrast up by one, with the same changed-value check before refreshing.
        /// </summary>
        private void btCanonContrastUp_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleContrast;
            model.scanCanonModel.PictureStyleContrast += 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleContrast)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Contrast down by one, with the same changed-value check.
        /// </summary>
        private void BtCanonContrastDown_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleContrast;
            model.scanCanonModel.PictureStyleContrast -= 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleContrast)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Saturation up by one, with the same changed-value check.
        /// </summary>
        private void BtCanonSaturationUp_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleSaturation;
            model.scanCanonModel.PictureStyleSaturation += 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleSaturation)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Saturation down by one, with the same changed-value check.
        /// </summary>
        private void BtCanonSaturationDown_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleSaturation;
            model.scanCanonModel.PictureStyleSaturation -= 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleSaturation)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Sharpness up by one, with the same changed-value check.
        /// </summary>
        private void BtCanonSharpnessUp_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleSharpness;
            model.scanCanonModel.PictureStyleSharpness += 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleSharpness)
            {
                view.SetPictureStyleDescription();
            }
        }

        /// <summary>
        /// Sharpness down by one, with the same changed-value check.
        /// </summary>
        private void BtCanonSharpnessDown_Click(object sender, RoutedEventArgs e)
        {
            int prev = model.scanCanonModel.PictureStyleSharpness;
            model.scanCanonModel.PictureStyleSharpness -= 1;
            var view = (model.CenterApp as MyScanCanon);
            if (prev != model.scanCanonModel.PictureStyleSharpness)
            {
                view.SetPictureStyleDescription();
            }
        }


        /// <summary>
        /// Shared Checked handler for the four angle radio buttons. The button Name picks the
        /// fraction passed to AngleChanged: btAngle1 gives 1, btAngle2 gives 116, btAngle3 gives
        /// 233 and btAngle4 gives 500. Any other name changes nothing but is still logged.
        /// </summary>
        private void BAngle1_Checked(object sender, RoutedEventArgs e)
        {
            Utils.LogInfo("WinsowSettings/BAngle1_Checked", "Angle Changed", $"radio button clicked: {(sender as ToggleButton).Name.ToLower()}");
            switch ((sender as ToggleButton).Name.ToLower())
            {
                case "btangle1":
                    AngleChanged(1);
                    break;
                case "btangle2":
                    AngleChanged(116);
                    break;
                case "btangle3":
                    AngleChanged(233);
                    break;
                case "btangle4":
                    AngleChanged(500);
                    break;
            }
            Utils.LogInfo("WinsowSettings/BAngle1_Checked", "Angle Changed", $"angle value is {model.scanCanonModel.CameraAngle}" );
        }



        private void CheckBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Performs one step per press for the MyScanCanon page, with no hold-repeat. The cast is
        /// direct, so on another page it throws InvalidCastException, which the catch logs. Each
        /// move updates the model only when the Arduino call reports success, which keeps the model
        /// in step with the hardware: from CameraAngle 40, a successful angle-up gives 45 and a
        /// failed one leaves 40.
        /// </summary>
        private void CanonRadButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Utils.LogInfo($"WindowSettings/CanonRadButton", "Button click", $"Button clicked is: {(sender as Button).Name.ToLower()}");

                var view = (MyScanCanon)model.CenterApp;
                int amount = 1;

                switch ((sender as Button).Name.ToLower()) //up
                {

                    case "btnangleup":

                        amount = 5;
                        bool verticalChanged = Arduino.PreformCameraVerticalMoveAction(amount, ArduinoVerticalMoveType.up);
                        if (verticalChanged)
                        {
                            model.scanCanonModel.CameraAngle += amount;
                        }

                        break;
                    case "btnangledown":     //down

                        amount = 5;
                        bool verticalName = Arduino.PreformCameraVerticalMoveAction(amount, ArduinoVerticalMoveType.down);
                        if (verticalName)
                        {
                            model.scanCanonModel.CameraAngle -= amount;
                        }

                        break;
                    case "btntiltup":      //tilt up

                        amount = 1;
                        // Tilt up maps to MoveIn and adds 1 to CameraTilt; tilt down maps to
                        // MoveOut and subtracts 1, each only on success.
                        if (Arduino.PreformCameraTiltAction(ArduinoCameraActions.MoveIn, amount))
                        {
                            model.scanCanonModel.CameraTilt += amount;
                        }

                        break;
                    case "btntiltdown":      //tilt down

                        amount = 1;
                        if (Arduino.PreformCameraTiltAction(ArduinoCameraActions.MoveOut, amount))
                        {
                            model.scanCanonModel.CameraTilt -= amount;
                        }

                        break;
                    case "btnzoomin":      //zoom in

                        // Zoom in works in two stages. Until Arduino.IsZoomedMaxIn is true, the
                        // hardware moves in by 10 and CameraZoom drops by 10. At the hardware
                        // limit, the page's ZoomValue rises by 5 and is applied through
                        // SetCanonZoom. The limit is checked before the step, so with a maximum of
                        // 12 and a value of 11, the value becomes 16.
                        if (Arduino.IsZoomedMaxIn)
                        {
                            if (model.scanCanonModel.ZoomValue < Globals.MAX_CAMERA_ZOOM_VALUE)
                            {
                                model.scanCanonModel.ZoomValue += 5;
                                (model.CenterApp as MyScanCanon).SetCanonZoom(model.scanCanonModel.ZoomValue);
                            }
                        }
                        else
                        {
                            amount = 10;
                            if (Arduino.PreformCameraZoomMoveAction(ArduinoCameraActions.MoveIn, amount))
                            {
                                model.scanCanonModel.CameraZoom -= amount;
                            }
                        }

                        break;
                    case "btnzoomout":     //zoom out

                        // Zoom out runs in the reverse order. The page zoom steps down by 5 while
                        // ZoomValue is above 1, and only at 1 or below does the hardware move out
                        // by 10, raising CameraZoom by 10. From ZoomValue 6, one press gives 1 and
                        // the next press moves the hardware.
                        if (model.scanCanonModel.ZoomValue > 1)
                        {
                            model.scanCanonModel.ZoomValue -= 5;
                            (model.CenterApp as MyScanCanon).SetCanonZoom(model.scanCanonModel.ZoomValue);
                        }
                        else
                        {
                            amount = 10;
                            if (Arduino.PreformCameraZoomMoveAction(ArduinoCameraActions.MoveOut, amount))
                            {
                                model.scanCanonModel.CameraZoom += amount;
                            }
                        }

                        break;
                    case "btnzoommaxin":       //zoom max in

                        // Max in and max out pass an amount of 0 and, on success, set CameraZoom
                        // directly to 0 or 255 instead of stepping it.
                        if (Arduino.PreformCameraZoomMoveAction(ArduinoCameraActions.MoveMaxIn, 0))
                        {
                            model.scanCanonModel.CameraZoom = 0;
                        }

                        break;
                    case "btnzoommaxout":       //zoom max out

                        if (Arduino.PreformCameraZoomMoveAction(ArduinoCameraActions.MoveMaxOut, 0))
                        {
                            model.scanCanonModel.CameraZoom = 255;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("CanonRadButton_MouseDown:", "Error!", "Here is the small error " + ex);
            }
        }

        private void CanonRadButton_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Releases all four hold flags at once, not just the pressed button's, and stops
        /// CropTimer, ending repeats that RadButton_MouseDown started.
        /// </summary>
        private void RadButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CropSizeUp = false;
            CropSizeDown = false;
            CropMoveUp = false;
            CropMoveDown = false;
            CropTimer.Stop();
        }

        /// <summary>
        /// Flips isCropInverted on the scan model; a second click restores the original state.
        /// </summary>
        private void FlipAspectRatioBtn_Click(object sender, RoutedEventArgs e)
        {
            model.scanCanonModel.isCropInverted = !model.scanCanonModel.isCropInverted;
        }

        /// <summary>
        /// Holds only a static helper; this nested class does not implement IValueConverter.
        /// </summary>
        public class ColorConverter
        {
            /// <summary>
            /// Builds an opaque brush with alpha 255. Each channel is cast to byte, which in the
            /// default unchecked context keeps the low eight bits: 256 becomes 0, 300 becomes 44
            /// and -1 becomes 255.
            /// </summary>
            public static SolidColorBrush GetColorFromRPG(int R, int G, int B)
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                (byte)R, (byte)G, (byte)B));
            }

        }
        /// <summary>
        /// Binding converter that turns a string into a bool: true for null or empty text, false
        /// otherwise. The value is cast to string, so a non-string source throws
        /// InvalidCastException. ConvertBack always throws, so the converter suits one-way bindings
        /// only.
        /// </summary>
        public class IsEmptyConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return string.IsNullOrEmpty((string)value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new InvalidOperationException("IsEmptyConverter can only be used OneWay.");
            }
        }
    }

}
