/*
 * Drives the screen shown after a scan. It binds the newest entry of Globals.scanRes, starts
 * background image creation when loaded, and lets the user fetch or pick a certificate before
 * saving or cancelling. The constructor takes the scan and marks it Changed, Loaded starts
 * processing, and both Save and Cancel end the screen by replacing Globals.MainModel.CenterApp and
 * resetting the navigation flags. Save looks for a name clash in the local database and the
 * enabled storage targets, may delete the clashing scan and its pairs, then writes the record.
 * Cancel raises the shared stop flag and removes the temporary files.
 */
using CyreRel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using File = System.IO.File;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Threading.DispatcherTimer;

namespace ScansTable.Views
{
    /// <summary>
    /// Holds an attached boolean that the drop border's DragEnter and PreviewDragLeave handlers
    /// switch on and off, so any element can carry its own drag-over state.
    /// </summary>
    public class DragDropHelper
    {
        /// <summary>
        /// Registered as an attached property with a default of false, so an element that was never
        /// dragged over reads false.
        /// </summary>
        public static readonly DependencyProperty IsDragOverProperty =
DependencyProperty.RegisterAttached("IsDragOver", typeof(bool), typeof(DragDropHelper),
new PropertyMetadata(false));

        public static void SetIsDragOver(DependencyObject element, bool value)
        {
            element.SetValue(IsDragOverProperty, value);
        }

        public static bool GetIsDragOver(DependencyObject element)
        {
            return (bool)element.GetValue(IsDragOverProperty);
        }

    }
    /// <summary>
    /// Interaction logic for ScanDetailsView.xaml
    /// </summary>
    /// 
    public partial class ScanDetailsView
    {
        /// <summary>
        /// The scan being edited. It is the same object as the last item of Globals.scanRes, and it
        /// is the DataContext for every binding on the view.
        /// </summary>
        NewScan NS;
        /// <summary>
        /// Written by the ImageProcess event handler in imageProcessorWrapper; it holds the latest
        /// total file count and the current image reported by the processor.
        /// </summary>
        ImageCropAndProcessEventArgs processingState;
        /// <summary>
        /// Last() throws InvalidOperationException on an empty sequence, so Globals.scanRes must
        /// hold at least one scan before this view is created.
        /// </summary>
        public ScanDetailsView()
        {
            InitializeComponent();
            // Get the last scan (the recent scan)
            NS = Globals.scanRes.Last();
            // Changed = true keeps this in-progress scan out of the duplicate query in
            // btnSave_Click, which matches only records whose Changed is false.
            NS.Changed = true;
            DataContext = NS;
        }

        /// <summary>
        /// The sender is the element that raised the event, and the flag is set on that element
        /// rather than on the view.
        /// </summary>
        private void DropBorder_OnDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            DragDropHelper.SetIsDragOver((DependencyObject)sender, true);
        }

        private void DropBorder_OnPreviewDragLeave(object sender, System.Windows.DragEventArgs e)
        {
            DragDropHelper.SetIsDragOver((DependencyObject)sender, false);
        }




        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                btnCancel.IsEnabled = false;
                btnSave.IsEnabled = false;
            });
            formUploading.uploaderTimer.Start();
            // Raises the shared stop flag. imageProcessorWrapper lowers it again before it starts
            // processing, so a later scan is not blocked.
            if (!Globals.ImageProcessorStop)
            {
                Globals.ImageProcessorStop = true;
            }

            try
            {
                // The certificate PDF is stored as <local_path>\<Cert_Number>.pdf. An empty cert
                // number is skipped so that no file named only ".pdf" is deleted, and failures
                // here are ignored so cleanup continues.
                string pdfFile = Globals.local_path + "\\" + NS.Cert_Number + ".pdf";
                if (!String.IsNullOrEmpty(NS.Cert_Number) && File.Exists(pdfFile))
                {
                    File.Delete(pdfFile);
                }
            }
            catch { }

            try
            {
                // Recursive delete of the temporary scan folder. The scan is dropped from
                // Globals.scanRes only when the delete succeeds, so a failed delete leaves the
                // entry in place and logs the exception.
                Directory.Delete(NS.LocalTempScanFolder, true);
                Utils.LogInfo("PreviewForm/btnDelete_Click: DELETED FolderScanID=" + NS.ScanID);
                Globals.scanRes.RemoveAt(Globals.scanRes.Count() - 1);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("PreviewForm/btnDelete_Click: NOT DELETED FolderScanID=" + NS.ScanID + " , Delete: *** EXCEPTION *** failed to delete scan directory | Exception details: " + ex);
            }
            // Reloads the local scans only when the cached OldScans list is empty, so the table
            // shown next has data.
            if (NewScansDB.OldScans.Count == 0)
            {
                NewScansDB.LoadData();// This is done because LocalScans was not refreshed and didn't contain the 
            }
            //Back to MainWindow

            this.Dispatcher.Invoke(() =>
            {
                // Swapping CenterApp replaces this view. The flags below then restore the
                // navigation state used by the scans table.
                Globals.MainModel.CenterApp = new MainScansTable(null, true);
            });

            Globals.MainModel.extScanEnabled = true;
            Globals.MainModel.extMyScansEnabled = false;
            Globals.MainModel.extInMyScansEnabled = true;
            Globals.MainModel.extSettingsEnabled = true;
            Globals.MainModel.extSupportEnabled = true;
            Globals.MainModel.extMyScansExtend = true;
        }

        /// <summary>
        /// Saving runs in this order: take the certificate path, detect a name clash, optionally
        /// delete the old scan after confirmation, write this scan, then navigate. The button is
        /// disabled first and re-enabled only when the user goes back to rename.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty path box leaves any certificate already set, for example one filled in by
            // BtnGetCert_Click, unchanged.
            if (!string.IsNullOrEmpty(tbCertPath.Text))
            {
                NS.certFile = tbCertPath.Text;
            }
            btnSave.IsEnabled = false;
            List<NewScan> existScans = new List<NewScan>();
            bool bExist = false;
            // Duplicate detection runs only when at least one storage target is enabled. Otherwise
            // existScans stays empty and the overwrite dialog is never shown.
            if (Globals.settings.ExternalCloud || Globals.settings.external_ftp || Globals.settings.local_storage)
            {
                // Case-insensitive name match that excludes this scan's own Id and any record
                // still being edited, since Changed is true. Example: NS.Name "Ring A" matches a
                // saved "ring a".
                existScans = NewScansDB.GetScans().Where(x => String.Compare(x.Name, NS.Name, true) == 0 && x.Id != NS.Id && x.Changed == false).ToList();
                if (existScans.Count > 0 && existScans[0].Name != Globals.scanRes.Last().Name)
                {
                    bExist = true;
                }
            }
            // The remote and local probes run only when the database check did not already flag a
            // clash. Each probe can only set bExist, never clear it.
            if (bExist == false)
            {
                if (Globals.settings.external_ftp && NS != null)
                {
                    FtpService ftp = new FtpService();
                    // A clash on FTP means a scanresult.html already exists under ftp_Path plus
                    // the scan name with special characters fixed.
                    bool rr = ftp.IsFileExists(Globals.settings.ftp_Path + Utils.FixSpecialChars(NS.Name), "scanresult.html");
                    if (rr)
                    {
                        bExist = true;
                    }
                }

                if (Globals.settings.ExternalCloud && NS != null)
                {
                    ExternalAwsService es = new ExternalAwsService();
                    bool rr = es.IsFileExists(Utils.FixSpecialChars(NS.Name) + "/scanresult.html");
                    if (rr)
                    {
                        bExist = true;
                    }
                }

                if (Globals.settings.local_storage && NS != null)
                {
                    // For local storage, any existing folder data\scans\<name> counts as a clash,
                    // whether or not it holds results.
                    if (Directory.Exists(Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(NS.Name)))
                    {
                        bExist = true;
                    }
                }
            }
            // The dialog needs both a matching database record and bExist, because the overwrite
            // branch deletes existScans[0]. A clash found only on storage, with no local record,
            // does not prompt.
            if (existScans.Count > 0 & bExist)
            {
                Confirm confirm = new Confirm(ConfirmMessageType.YesNoButtons);
                {
                    confirm.Header = "Duplicated scan name";
                    confirm.TopMessage = "There is already a scan with that name." + Environment.NewLine + "Would you like to overwrite it with this new scan or" + Environment.NewLine + "Would you like to rename this new scan?";
                };
                confirm.Yesbtn.Content = "Overwrite";
                confirm.Nobtn.Content = "Rename";
                confirm.ShowDialog();
                if (confirm.Value)
                {
                    // The list of scans to delete always starts with the clashing record. Its pair
                    // scans are added only if they exist, are not already deleted, and are not yet
                    // listed.
                    var scanToDelete = new List<NewScan>();
                    bool pairScanExist = false;
                    if (existScans.Count > 0 && existScans[0].Pairs != null && existScans[0].Pairs.Count > 0)
                    {
                        scanToDelete.Add(existScans[0]);
                        foreach (int pair in existScans[0].Pairs)
                        {
                            NewScan existePairScan = NewScansDB.GetScan(pair);
                            try
                            {
                                if (existePairScan != null && !existePairScan.deleted && !scanToDelete.Contains(existePairScan))
                                {
                                    scanToDelete.Add(existePairScan);
                                    pairScanExist = true;
                                }
                            }
                            catch { }
                        }

                    }
                    else
                    {
                        scanToDelete.Add(existScans[0]);
                    }
                    // The pair warning appears only when at least one live pair scan was added. It
                    // is informational and cannot cancel the overwrite.
                    if (pairScanExist)
                    {
                        Confirm confo = new Confirm(ConfirmMessageType.OkButton);
                        confo.Header = "Warning";
                        confo.TopMessage = "This scan is part of a pair.\nOverwrite the scan will delete the pair scan";
                        confo.ShowDialog();

                    }
                    // A second, explicit confirmation follows. Answering No here behaves like
                    // choosing Rename.
                    Confirm conf1 = new Confirm(ConfirmMessageType.YesNoButtons)
                    {
                        Header = "Warning",
                        TopMessage = "Are you sure you would like to overwrite the previous scan?"
                    };
                    conf1.ShowDialog();
                    if (conf1.Value)
                    {
                        // Each scan is marked as being deleted before the deletion call, so its
                        // status already shows the pending removal.
                        scanToDelete.ForEach(scan =>
                        {
                            scan.RecStatus = RecordStatus.Deleteing;
                        });
                        Utils.DeleteScansAsync(scanToDelete, true, true);
                    }
                    else
                    {
                        // The Rename path returns before anything is written. Focus goes back to
                        // the name box and Save is enabled again for another attempt.
                        tbScanName.Focus();
                        btnSave.IsEnabled = true;
                        return;
                    }
                }
                else
                {
                    tbScanName.Focus();
                    btnSave.IsEnabled = true;
                    return;
                }
            }
            // A certificate path that no longer points to an existing file is cleared, so the
            // record never stores a dangling path.
            if (!String.IsNullOrEmpty(NS.certFile) && !File.Exists(NS.certFile))
            {
                NS.certFile = "";
            }
            if (NS != null)
            {
                NS.B2C = Globals.TorberioAPI.GetFeatures(Features.ScanCloud_upload);
                NS.Link = "Processing...";
                // Setting Changed back to false makes this scan visible to future duplicate
                // queries once it is saved by AddUpdateScanInDB.
                NS.Changed = false;
                NS.AddUpdateScanInDB();
            }

            Utils.CheckNetwork();
            this.Dispatcher.Invoke(() =>
            {
                // With the Emails feature the user goes on to the email screen and all navigation
                // is locked. Without it the user returns to the scans table with navigation
                // re-enabled.
                if (Globals.TorberioAPI.GetFeatures(Features.Emails))
                {
                    Globals.MainModel.CenterApp = new ManageEmailsView(NS);
                    Globals.MainModel.extScanEnabled = false;
                    Globals.MainModel.extMyScansEnabled = false;
                    Globals.MainModel.extSettingsEnabled = false;
                    Globals.MainModel.extSupportEnabled = false;
                    Globals.MainModel.extMyScansExtend = false;
                }
                else
                {
                    Globals.MainModel.CenterApp = new MainScansTable(null, true);

                    Globals.MainModel.extScanEnabled = true;
                    Globals.MainModel.extMyScansEnabled = false;
                    Globals.MainModel.extSettingsEnabled = true;
                    Globals.MainModel.extSupportEnabled = true;
                    Globals.MainModel.extMyScansExtend = true;
                }
            });

        }

        /// <summary>
        /// Save is enabled only while the scan name box has text, so a scan cannot be saved without
        /// a name.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(tbScanName.Text))
            {
                btnSave.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
            }
        }

        /// <summary>
        /// Fetches certificate data for NS from its lab off the UI thread. A non-modal "searching"
        /// window stays open until one of the result branches closes it, then either an error is
        /// shown or NS is updated from the returned dictionary.
        /// </summary>
        private async void BtnGetCert_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            Confirm featureInfo = new Confirm(ConfirmMessageType.Message)
            {
                TopMessage = "Searching certificate... Please wait."
                , Header = "Connecting to " + NS.Lab
                , FontSize = 12
            };
            featureInfo.Show();
            Confirm LabMessage = new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Connecting to " + NS.Lab,
                FontSize = 12
            };


            // The call runs on the thread pool so the UI stays responsive. The method resumes on
            // the UI thread, so the dialogs below can be used directly.
            await Task.Run(() => { data = NS.GetCertificate(); });
            // A null result is reported as a network failure. A non-null result must carry an
            // "errMsg" entry, where "OK" means success.
            if (data == null)
            {
                featureInfo.Close();
                LabMessage.TopMessage = "Internet connection is unavailable.\r\nPlease check your internet settings";
                LabMessage.ShowDialog();
                return;
            }
            // This exact lab message is replaced by a friendlier wording. Any other non-OK message
            // is shown as-is, with "<NewLine>" markers turned into real line breaks.
            if (data["errMsg"] == "Please check your entries and try again.")
            {
                featureInfo.Close();
                LabMessage.TopMessage = "Certificate number or size are wrong.\r\nPlease check your entries and try again.";
                LabMessage.ShowDialog();
                return;
            }
            else if (data["errMsg"] != "OK")
            {
                featureInfo.Close();
                LabMessage.TopMessage = data["errMsg"].ToString().Replace("<NewLine>", Environment.NewLine);
                LabMessage.ShowDialog();
                return;
            }
            else
            {
                featureInfo.Close();
                NS.UpdateFromDictionary(data);
            }


        }

        /// <summary>
        /// Uses the WinForms OpenFileDialog to pick a single local certificate file. The filter has
        /// one entry that accepts PDF and the listed image types together.
        /// </summary>
        private void btnGetLocalCert_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.SupportMultiDottedExtensions = false;
                    dialog.Multiselect = false;
                    dialog.Filter = "PDF (*.pdf), JPG (*.jpg,*.jpeg), BMP (*.bmp), PNG (*.png), TIFF (*.tif, *.tiff)|*.jpg;*.jpeg;*.bmp;*.png;*.tif;*.tiff;*.pdf;";

                    dialog.ShowDialog();
                    // When the dialog is cancelled, FileName is an empty string, so the path box
                    // is cleared and btnSave_Click keeps the existing certificate.
                    tbCertPath.Text = dialog.FileName;
                    tbCertPath.Foreground = System.Windows.Media.Brushes.Black;
                }
            }
            catch
            {
                // On any failure the path box is reset to empty, which also leaves the existing
                // certificate unchanged.
                tbCertPath.Text = "";
                tbCertPath.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// Focuses the scan name box and starts image processing. imageProcessorWrapper is async
        /// void, so this handler returns once processing has moved to the background.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                tbScanName.Focus();
                imageProcessorWrapper();
            }
            catch (Exception ex)
            {
                Utils.LogInfo("UserControl_Loaded: im here ");
            }
        }
        /// <summary>
        /// Creates the normal and zoom images for the scan from its temporary folder into
        /// data\scans under local_path, using the adjustment levels stored on NS.
        /// </summary>
        private async void imageProcessorWrapper()
        {
            string scansFolder = Globals.local_path + "\\data\\scans\\";
            string sourceScanFolder = NS.LocalTempScanFolder;
            ImageProcessor imageProcessor = new ImageProcessor();
            processingState = new ImageCropAndProcessEventArgs();

            // Progress reports overwrite the processingState field each time, so it holds only the
            // latest total file count and current image.
            imageProcessor.ImageProcess += new ImageProcessor.ImageCropAndProcessEventHandler(delegate (ImageCropAndProcessEventArgs eventParams)
            {
                processingState.TotalFiles = eventParams.TotalFiles;
                processingState.currentImage = eventParams.currentImage;
            });
            // Clears a stop flag that an earlier Cancel may have left raised, before the new run
            // begins.
            if (Globals.ImageProcessorStop)
            {
                Globals.ImageProcessorStop = false;
            }
            // The work runs on the thread pool, and errors are caught inside it, so a failure is
            // logged but never reaches the UI or the Loaded handler.
            await Task.Run(() =>
            {
                try
                {
                    Utils.LogInfo("###imageProcessor:" + scansFolder + ", sourceScanFolder:" + sourceScanFolder + ", FolderScanID:" + NS.ScanID + ", saturationLevel:" + NS.saturationLevel + ", brightnessLevel:" + NS.brightnessLevel + ", contrastLevel:" + NS.contrastLevel + ", sharpenLevel:" + NS.sharpenLevel + "###");
                    imageProcessor.CreateNormalAndZoomImages(scansFolder, sourceScanFolder, NS.ScanID, NS, false, NS.saturationLevel, NS.hueLevel, NS.brightnessLevel, NS.contrastLevel, NS.sharpenLevel);
                }
                catch (Exception ex)
                {
                    // On failure, system diagnostics are logged first, then the exception type and
                    // full details.
                    Utils.FullSystemDiagnostics();
                    Utils.LogInfo("ScanDetailsView/imageProcessorWrapper", "Exception", "The image creation failed with exception:" + ex.GetType().Name + "\n|=>" + ex);
                }
            });
        }
    }

}
