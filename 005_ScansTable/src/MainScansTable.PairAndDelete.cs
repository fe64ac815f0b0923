/*
 * Handles the scan table's link clicks, pairing two selected scans and deleting selected scans. A
 * right-click on a link builds a context menu whose items depend on where the scan is saved, and a
 * left-click opens the link. For pairing, Pair_Click validates the selection and CreatePairScan
 * saves a PairToCreate record. CreatePair then runs in the background: it downloads both scans'
 * frames, merges them, records the pair in each source scan's Pairs list and moves the pair to
 * WaitToUpload. DeleteScans_Click adds each selected scan's linked pairs, asks for confirmation
 * and runs doDelete on a worker task. A UI-thread continuation then offers to force-delete or
 * restore the scans that failed.
 */
using CyreRel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel;
using Microsoft.Win32;
using File = System.IO.File;
using System.Diagnostics;
using System.Windows.Interop;
using System.IO;
using System.Windows.Shell;
using log4net;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for MainScansTable.xaml
    /// </summary>
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds a new context menu on every right-click from the NewScan bound to the clicked
        /// TextBlock. If any step throws, the exception is swallowed and the menu simply does not
        /// open.
        /// </summary>
        private void LinkTextBlock_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NewScan s = (NewScan)((TextBlock)sender).DataContext;
                ContextMenu copyScanLink = new ContextMenu();
                copyScanLink.Items.Clear();
                // A scan counts as held in both kinds of storage only when one external flag (AWS
                // or external AWS) and one local flag (FTP or local) are set; every other case
                // falls through to the generic menu at the end.
                bool saved_ext_storage = (s.savedAWS || s.SavedExternalAws);
                bool saved_local_storage = (s.savedFTP || s.savedLocal);
                if (saved_ext_storage && saved_local_storage)
                {

                    // With default external storage None or Aws, each helper adds its own section
                    // for every saved flag that is set, in the order AWS, external AWS, FTP,
                    // local.
                    if (Globals.settings.default_External_Storage == ScanStorage.None || Globals.settings.default_External_Storage == ScanStorage.Aws)

                    {
                        if (s.savedAWS) savedAwsHelper(s, copyScanLink);
                        if (s.SavedExternalAws) savedExternalAwsHelper(s, copyScanLink);
                        if (s.savedFTP) savedFTPHelper(s, copyScanLink);
                        if (s.savedLocal) savedLocalHelper(s, copyScanLink);

                    }
                    else
                    {
                        // Otherwise the text shown in the cell is matched against each store's
                        // link, and the matching store's section is added last with true. If the
                        // text matches neither link, no FTP or external AWS section is added.
                        if (((TextBlock)sender).Text == s.SpacialLink(ScanStorage.ExternalAws, null, false))
                        {
                            createMenuSavedFTP(s, copyScanLink, false);
                            createMenuSavedExternalAws(s, copyScanLink, true);
                        }
                        else if (((TextBlock)sender).Text == s.SpacialLink(ScanStorage.Ftp, null, false))
                        {
                            createMenuSavedExternalAws(s, copyScanLink, false);
                            createMenuSavedFTP(s, copyScanLink, true);

                        }
                        // In this branch the cloud and local sections come after the FTP and
                        // external AWS sections and depend only on their own saved flags.
                        if (s.savedAWS)
                        {
                            ContextMenu copyScanLinkAws = new ContextMenu();
                            copyScanLink.Items.Add(OpenLinkOnClickMenuItem("Open Cloud Link", s.getLinkByType(ScanStorage.Aws, false)));
                            copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy Cloud Link to Clipboard", s.getLinkByType(ScanStorage.Aws, false), true, 5, 200));
                                    copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get Cloud embed code", s.SpacialLink(ScanStorage.Aws, "embedCode", false)));
                            // Each B2C link is built inside its own try, so a link that Uri
                            // rejects drops only that one item. The B2C embed code item is added
                            // either way.
                            if (s.B2C)
                            {
                                copyScanLink.Items.Add(new Separator());
                                try
                                {
                                    // Passing the link through Uri validates it, and AbsoluteUri
                                    // hands the normalized form to the menu item.
                                    Uri b2cLink = new Uri(s.SpacialLink(ScanStorage.Aws, "embedb2c", false));
                                    copyScanLink.Items.Add(OpenLinkOnClickMenuItem("Open B2C Link", b2cLink.AbsoluteUri)); ;
                                }
                                catch { }
                                try
                                {
                                    var link = s.SpacialLink(ScanStorage.Aws, "embedb2c", false);
                                    // An empty or null link skips the copy item here instead of
                                    // relying on the Uri constructor to throw.
                                    if (!string.IsNullOrEmpty(link))
                                    {
                                        Uri b2cLinkNoWatermark = new Uri(link);
                                        copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy B2C Link to Clipboard", b2cLinkNoWatermark.AbsoluteUri, true, 5, 200));
                                    }

                                }
                                catch { }
                                copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get B2C Embed Code", s.SpacialLink(ScanStorage.Aws, "embedb2ccode", false)));
                            }
                            copyScanLink.Items.Add(new Separator());
                            copyScanLink.Items.Add(new Separator());
                        }
                        if (s.savedLocal)
                        {
                            ContextMenu copyScanLinkAws = new ContextMenu();
                            copyScanLink.Items.Add(OpenLinkOnClickMenuItem("Open Local Link", s.getLinkByType(ScanStorage.Local, false)));
                            copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy Local Link to Clipboard", s.getLinkByType(ScanStorage.Local, false), true, 5, 200));
                            // The local embed code comes from getLinkByType with true, while the
                            // cloud section gets its embed code from SpacialLink.
                            copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get Local embed code", s.getLinkByType(ScanStorage.Local, true)));
                            if (s.B2C)
                            {
                                copyScanLink.Items.Add(new Separator());
                                try
                                {
                                    Uri b2cLink = new Uri(s.SpacialLink(ScanStorage.Local, "b2c", false));
                                    copyScanLink.Items.Add(OpenLinkOnClickMenuItem("Open Local B2C Link", b2cLink.AbsoluteUri));
                                }
                                catch { }
                                try
                                {
                                    var link = s.SpacialLink(ScanStorage.Local, "b2c", false);
                                    if (!string.IsNullOrEmpty(link))
                                    {
                                        Uri b2cLinkNoWatermark = new Uri(link);
                                        copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy Local B2C Link to Clipboard", b2cLinkNoWatermark.AbsoluteUri, true, 5, 200));
                                    }

                                }
                                catch { }
                                copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get Local B2C Embed Code", s.SpacialLink(ScanStorage.Local, "embedb2ccode", false)));
                            }
                        }
                    }
                }
                else
                {
                    // Fallback for scans not held in both kinds of storage. The copy item uses
                    // s.Link directly, and every special link is requested with ScanStorage.None.
                    ContextMenu copyScanLinkAll = new ContextMenu();
                   copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy Link to Clipboard", s.Link, true, 5, 200));
                    copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get embed code", s.SpacialLink(ScanStorage.None, "embedCode", false)));
                    if (s.B2C)
                    {
                        copyScanLink.Items.Add(new Separator());
                        try
                        {
                            Uri b2cLink = new Uri(s.SpacialLink(ScanStorage.None, "b2c", false));
                            copyScanLink.Items.Add(OpenLinkOnClickMenuItem("Open B2C Link", b2cLink.AbsoluteUri)); ;
                        }
                        catch { }
                        try
                        {
                            var link = s.SpacialLink(ScanStorage.None, "b2c", false);
                            if (!string.IsNullOrEmpty(link))
                            {
                                Uri b2cLinkNoWatermark = new Uri(link);
                                copyScanLink.Items.Add(CopyToClipboardMenuItem(s, "Copy B2C Link to Clipboard", b2cLinkNoWatermark.AbsoluteUri, true, 5, 200));
                            }

                        }
                        catch { }
                        copyScanLink.Items.Add(ShowEmbededCodePopupMenuItem("Get B2C Embed Code", s.SpacialLink(ScanStorage.None, "embedb2ccode", false)));
                    }
                }
                // The menu is never assigned to the text block's ContextMenu property; setting
                // IsOpen shows it as a standalone popup.
                copyScanLink.IsOpen = true;

            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the scan's link only when Link is not null and the scan is either fully uploaded
        /// or a local scan. Any failure, including a bad cast of sender or its DataContext, is
        /// swallowed.
        /// </summary>
        private void LinkTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NewScan s = (NewScan)((TextBlock)sender).DataContext;
                if (s.Link != null)
                    if (s.RecStatus == RecordStatus.UploadComplete || s.RecStatus == RecordStatus.LocalScan)
                        try
                        {
                            // The link is passed as the file name, so the system's default handler
                            // for it is used.
                            Process.Start(s.Link);
                        }
                        catch { }

            }
            catch
            {
            }
        }
       
        /// <summary>
        /// Closes the mail popup and re-enables the main grid so the table accepts input again.
        /// </summary>
        private void CancelMail_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MailPopUp.IsOpen = false;
            MainGrid.IsEnabled = true;
        }
        /// <summary>
        /// When storage is not local-only, the network is checked first, and being offline stops
        /// pairing with an information dialog.
        /// </summary>
        private void Pair_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Globals.settings.local_storage)
            {
                bool on_line = Utils.CheckNetwork(false);
                if (!on_line)
                {
                    CreateYesNoQuestionDialog(1, "Information", "No Intenet Connection", "yes", "no");
                    return;

                }
            }
            // The scans that GetScans(null, true, true) returns are treated as the selection, as
            // in DeleteScans_Click. Each is deselected as it is copied, so the table's selection
            // is cleared before any further checks.
            List<NewScan> currentScans = new List<NewScan>();
            NewScansDB.GetScans(null, true, true).ForEach(x =>
            {
                currentScans.Add(x);
                x.IsSelected = false;
            });
            Confirm confirm = new Confirm(ConfirmMessageType.Message);
            confirm.Header = "Creating...";
            confirm.TopMessage = "Creating Pair... Please wait.";
            // Connectivity is checked a second time, and an offline result closes the Confirm
            // object and stops.
            if (!Globals.settings.local_storage)
            {
                bool on_line = Utils.CheckNetwork(false);

                if (!on_line)
                {
                    confirm.Close();
                    return;

                }
            }
            // Only the first two entries of the selection are inspected and paired. A scan that is
            // already a pair is refused, because pairs are built from single-stone scans.
            bool check = currentScans[0].PairScan || currentScans[1].PairScan;
            if (check)
            {
                confirm.Close();
                CreateYesNoQuestionDialog(1, "Warning", "One of the scans you have chosen is a pair by itself. Please choose only single stone scans.", "yes", "no");
                return;
            }
            CreatePairScan(currentScans);
        }
        /// <summary>
        /// Both name orders are checked against non-deleted rows in scans, so picking A then B, or
        /// B then A, finds an existing pair. For scans "A" and "B", the candidates are "Pair-A+B"
        /// and "Pair-B+A".
        /// </summary>
        private void CreatePairScan(List<NewScan> Scans)
        {
            CancellationToken cancellation;
            NewScan scan1 = Scans[0];
            NewScan scan2 = Scans[1];
            cancellation = new CancellationToken();
            string tempName = "Pair-" + scan1.Name + "+" + scan2.Name;
            string tempName2 = "Pair-" + scan2.Name + "+" + scan1.Name;
           if (scans.Where(y => y.Name == tempName && !y.deleted).ToList().Count > 0 || scans.Where(y => y.Name == tempName2 && !y.deleted).ToList().Count > 0)
            {
                CreateYesNoQuestionDialog(1, "Warning!", "This pair already exists. Please choose different scans.", "yes", "no");
                return;
            }
            // The pair starts as a placeholder in PairToCreate, with item, type and frame count
            // copied from the first scan.
            NewScan Pair = new NewScan(true);
            Pair.Name = "Pair-" + FixChars(scan1.Name) + "+" + FixChars(scan2.Name);
            Pair.RecStatus = RecordStatus.PairToCreate;

            Pair.Item = scan1.Item;

            Pair.Stype = scan1.Stype;

            Pair.NumOfFrames = scan1.NumOfFrames;

            // A first-scan fps of 0 means none was recorded, so the settings' spinInterval is used
            // instead; any nonzero fps is kept as is.
            Pair.fps = scan1.fps == 0 ? Globals.settings.spinInterval : scan1.fps;

            // The placeholder is written to the DB before the background work, and scans is then
            // reloaded from NewScansDB.
            Pair.AddUpdateScanInDB(false, false, "PairBtn_Click 1701");

            scans = NewScansDB.GetScans(null, false, true);

            // CreatePair is not awaited and runs on a pool thread, so AllbuttonClick refreshes the
            // table right away. The default CancellationToken never signals, so the downloads
            // cannot be cancelled from here.
            Task.Run(() => CreatePair(Scans, Pair, cancellation));
            AllbuttonClick();

        }
        /// <summary>
        /// Fills in the pair's details, downloads and merges the two scans' frames, and optionally
        /// converts them to video. It then records the pair on both sources and sets WaitToUpload,
        /// saving the pair to the DB both before the downloads and at the end.
        /// </summary>
        private async Task CreatePair(List<NewScan> Scans, NewScan pair, CancellationToken cancellation)
        {
            bool makePairImages = true;
            AsyncResult result = new AsyncResult();
            // GTG is set if either scan has it. The frame count is kept only when both scans
            // agree: 120 and 120 give 120, while 120 and 90 give 0.
            pair.GTG = Scans[0].GTG || Scans[1].GTG;
            pair.NumOfFrames = Scans[0].NumOfFrames == Scans[1].NumOfFrames ? Scans[0].NumOfFrames : 0;
            // The pair's saved flags pick which ID of each source becomes pair_scan1No and
            // pair_scan2No. int.Parse throws on a non-numeric ID. If no saved flag is set, the
            // method returns and the pair stays in PairToCreate.
            if (pair.savedAWS || pair.SavedExternalAws)
            {
                pair.pair_scan1No = int.Parse(Scans[0].TorbeRioServerID);
                pair.pair_scan2No = int.Parse(Scans[1].TorbeRioServerID);
            }
            else if (pair.savedFTP)
            {
                pair.pair_scan1No = int.Parse(Scans[0].FTPScanID);
                pair.pair_scan2No = int.Parse(Scans[1].FTPScanID);
            }
            else if (pair.savedLocal)
            {
                pair.pair_scan1No = int.Parse(Scans[0].LocalScanID);
                pair.pair_scan2No = int.Parse(Scans[1].LocalScanID);
            }
            else
                return;
            pair.PairScan = true;
            // Display options such as logo, certificate and each side picture need both scans to
            // have them, while Zoom needs only one. Contact details come from the global settings,
            // not from the scans.
            pair.CompanyDetalesAndLogo = Scans[0].CompanyDetalesAndLogo && Scans[1].CompanyDetalesAndLogo;
            pair.CompanyName = Globals.settings.company_name;
            pair.ContactName = Globals.settings.first_name + " " + Globals.settings.last_name;
            pair.Phone = Globals.settings.phone_number;
            pair.Email = Globals.settings.email;
            pair.ShowCert = Scans[0].ShowCert && Scans[1].ShowCert;
            pair.WebSite = Globals.settings.website;
            pair.Zoom = Scans[0].Zoom || Scans[1].Zoom;
            // When the sizes differ, the one at the higher index of its own SizeList wins. If scan
            // 1's size is at index 1 and scan 2's at index 3, scan 2's size is used. A size
            // missing from its list gives -1, so the other scan's size wins.
            pair.SizeValue = (Scans[0].SizeValue != Scans[1].SizeValue) ? ((Scans[0].SizeList.IndexOf(Scans[0].SizeValue) < Scans[1].SizeList.IndexOf(Scans[1].SizeValue)) ? Scans[1].SizeValue : Scans[0].SizeValue) : Scans[0].SizeValue;
            pair.FrontPic = Scans[0].FrontPic && Scans[1].FrontPic;
            pair.BackPic = Scans[0].BackPic && Scans[1].BackPic;
            pair.RightPic = Scans[0].RightPic && Scans[1].RightPic;
            pair.LeftPic = Scans[0].LeftPic && Scans[1].LeftPic;
            // The storage flags are taken from the first scan only.
            pair.savedAWS = Scans[0].savedAWS;
            pair.SavedExternalAws = Scans[0].SavedExternalAws;
            pair.savedLocal = Scans[0].savedLocal;
            pair.savedFTP = Scans[0].savedFTP;
            // The pair gets RapnetVideoID "0" of its own and keeps each source's video ID in the
            // pair fields. It is marked for a Rapnet update only when both the setting and the
            // Rapnet feature are on.
            pair.RapnetVideoID = "0";
            pair.RapnetPair1VideoID = Scans[0].RapnetVideoID;
            pair.RapnetPair2VideoID = Scans[1].RapnetVideoID;
            pair.shouldUpdateOnRapnet = Globals.settings.RapnetChecked && Globals.TorberioAPI.GetFeatures(Features.Rapnet, true);
            pair.Item = Scans[0].Item;
            pair.Stype = Scans[0].Stype;
            // The background falls back to "Black" when the first scan has none.
            pair.SBackground = !string.IsNullOrEmpty(Scans[0].SBackground) ? Scans[0].SBackground : "Black";
            pair.RecStatus = RecordStatus.PairToCreate;
            pair.Pairs = new List<int>();
            await pair.AddUpdateScanInDBAsync(false, "CreatePair 2065");
            //download images to scanFolder
            List<Task<bool>> pairDownload = new List<Task<bool>>();
            var pairplayVideo = new List<Task>();
            var Scan1_prog = new Progress<AsyncResult>();
            var Scan2_prog = new Progress<AsyncResult>();
            // Both downloads run at once. makePairImages stays true only if both tasks return
            // true.
            pairDownload.Add(Utils.DownloadScanImagesToScanFolderAsync(Scans[0], cancellation, Scan1_prog));
            pairDownload.Add(Utils.DownloadScanImagesToScanFolderAsync(Scans[1], cancellation, Scan2_prog));
            await Task.WhenAll(pairDownload);
            foreach (var item in pairDownload)
            {
                makePairImages &= item.Result;
            }
            // The merge is attempted only after both downloads succeed, and it uses the first
            // scan's frame count. Once it succeeds, the sources' local folders are removed
            // recursively. A failed delete is only logged and does not stop the pair.
            if (makePairImages && await Utils.MakePairImagesFromScansAsync(Scans[0].LocalScanCam1Folder, Scans[1].LocalScanCam1Folder, pair.LocalScanCam1Folder, Scans[0].NumOfFrames, pair.SBackground))
            {
                try
                {
                    Directory.Delete(Scans[0].LocalScanFolder, true);
                    Directory.Delete(Scans[1].LocalScanFolder, true);
                }
                catch
                {
                    Utils.LogInfo("MainScansTable/CreatePair:", "Exception", "unable to delete scans");

                }
                if (Globals.TorberioAPI.GetFeatures(Features.ConvertToVideo, false))
                {
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Starting To Create Pair Video");
                    // The video uses the settings' spin interval as its frame rate and reads from
                    // the pair's cam1 folder under its ScanID.
                    var path = Globals.local_path + "/data/scans/" + pair.ScanID.ToString() + "/cam1\\";
                    var fps = Globals.settings.spinInterval;
                    var savepath = Globals.local_path + "/data/scans/" + pair.ScanID.ToString() + "\\video.mp4";
                    // IsVideoCreated takes the conversion's result, so a failed conversion leaves
                    // the pair without a video.
                    pair.IsVideoCreated = await Utils.ConvertImagesToH264Async(path, fps, savepath);
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Finish Creating Pair Video");
                }
                else
                {
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Feature ConvertToVideo is off");
                }
            }
            // B2C is turned on for the pair only when the feature is available; otherwise the
            // value it already had is kept.
            if (Globals.TorberioAPI.GetFeatures(Features.B2C, false))
            {
                pair.B2C = true;
            }
            // Makes sure data, data\scans and the pair's ScanID folder exist, creating each level
            // that is missing.
            if (!Directory.Exists(Globals.local_path + "\\data"))
            {
                Directory.CreateDirectory(Globals.local_path + "\\data");
            }
            if (!Directory.Exists(Globals.local_path + "\\data\\scans"))

            {

                Directory.CreateDirectory(Globals.local_path + "\\data\\scans");

            }
            if (!Directory.Exists(Globals.local_path + "\\data\\scans\\" + pair.ScanID.ToString()))

            {
                Directory.CreateDirectory(Globals.local_path + "\\data\\scans\\" + pair.ScanID.ToString());

            }

            try
            {
                // The pair's ScanNumber is added to each source's Pairs list, creating the list
                // when it is null and skipping an ID already present. DeleteScans_Click reads
                // these lists to find the pairs it must delete along with a source.
                if (Scans[0].Pairs == null)
                {
                    var temp = new List<int>();
                    temp = new List<int>();
                    temp.Add(pair.ScanNumber);
                    Scans[0].Pairs = temp;

                }
                else
                {
                    if (!Scans[0].Pairs.Contains(pair.ScanNumber))
                    {
                        var temp = Scans[0].Pairs;
                        temp.Add(pair.ScanNumber);
                        Scans[0].Pairs = temp;
                    }
                }
                if (Scans[1].Pairs == null)
                {
                    var temp = new List<int>() { pair.ScanNumber };
                    Scans[1].Pairs = temp;

                }
                else
                {
                    if (!Scans[1].Pairs.Contains(pair.ScanNumber))
                    {
                        var temp = Scans[1].Pairs;
                        temp.Add(pair.ScanNumber);
                        Scans[1].Pairs = temp;
                    }
                }
            }
            catch { }
            // Both sources are saved with their new Pairs lists and then passed to
            // updatescanfromDB.
            Scans[0].AddUpdateScanInDB(false, false, "CreatePair 2207");
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update " + Scans[0].Name + " in DB");
            Scans[1].AddUpdateScanInDB(false, false, "CreatePair 2209");
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update " + Scans[1].Name + " in DB");
            NewScansDB.updatescanfromDB(Scans[0]);
            NewScansDB.updatescanfromDB(Scans[1]);
            // The owner is the first non-empty owner of the two sources, checking the first scan
            // first. It is set on the DB copy of the pair and sent to the server by the pair's
            // server ID.
            String Owner;
            if (!String.IsNullOrEmpty(Scans[0].Owner))
                Owner = Scans[0].Owner;
            else if (!String.IsNullOrEmpty(Scans[1].Owner))
                Owner = Scans[1].Owner;
            else
                Owner = null;
            if (!String.IsNullOrEmpty(Owner))
            {
                NewScansDB.GetScan(pair.ScanNumber).Owner = Owner;
                Globals.TorberioAPI.UpdateScanOwner(pair.TorbeRioServerID, Owner);
                Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Pair owner:" + Owner.ToString());
            }
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "change Pair status to WaitToUpload");
            // The pair moves to WaitToUpload and is saved, whether or not the images were merged.
            pair.RecStatus = RecordStatus.WaitToUpload;
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update Pair in DB");
            await pair.AddUpdateScanInDBAsync(false, "CreatePair 2237");
        }
        /// <summary>
        /// Deletes the selected scans together with any pair built from them, after the user
        /// confirms. Non-admin users cannot delete scans that are not fully uploaded.
        /// </summary>
        private void DeleteScans_Click()
        {
            bool pair = false;
            bool uploading = false;
            List<NewScan> selectedScans = new List<NewScan>();
            // An empty selection shows a prompt and deletes nothing.
            selectedScans = NewScansDB.GetScans(null, true, true);
            if (selectedScans.Count == 0)
            {
                CreateYesNoQuestionDialog(1, "", "Select Scans To Delete", "yes", "no");
                return;
            }
            // ScansToDelete holds only the user's selection, while ScansToDeleteWithPairs also
            // gains linked pairs. The split keeps the warning wording based on the user's own
            // count.
            List<NewScan> ScansToDelete = new List<NewScan>();
            List<NewScan> ScansToDeleteWithPairs = new List<NewScan>();
            selectedScans.ForEach(x =>
            {
                ScansToDelete.Add(x);
                ScansToDeleteWithPairs.Add(x);
            });
            ScansToDelete.ForEach(x =>
            {
                // Only scans in UploadComplete (or any scan for an admin) have their pairs added.
                // Any other scan sets uploading.
                if (x.RecStatus == RecordStatus.UploadComplete || Globals.IsAdmin)
                {
                    if (x.Pairs != null)
                    {
                        foreach (var id in x.Pairs)
                        {
                            NewScan scan = NewScansDB.GetScan(id);
                            try
                            {
                                // A pair ID is added only if it resolves to a scan that is not
                                // deleted and not already listed. Only such an addition raises the
                                // pair warning.
                                if (scan != null && !scan.deleted && scan != null && !scan.deleted)
                                {
                                    if (!ScansToDeleteWithPairs.Contains(scan))
                                    {
                                        ScansToDeleteWithPairs.Add(scan);
                                        pair = true;
                                    }
                                }

                            }
                            catch { }
                        }
                    }
                }
                else
                    uploading = true;
            });
            // A single scan still uploading stops the whole delete for a non-admin.
            if (uploading && !Globals.IsAdmin)
            {
                CreateYesNoQuestionDialog(1, "Warning!", "Cannot delete scan while uploading", "yes", "no");
                return;
            }
            // The pair warning is informational and its answer is ignored. The wording follows the
            // selection size: one selected scan gives "This scan", more give "One of the scans".
            if (pair)
            {
                var s = "";
                if (ScansToDelete.Count > 1)
                {
                    s = "One of the scans";
                }
                else
                {
                    s = "This scan";
                }
                CreateYesNoQuestionDialog(1, "Warning!", s + " is part of a pair.\n This will delete the pair scan too.", "yes", "no");

            }

            // The count includes the added pairs: 2 selected scans plus 1 pair gives "delete 3
            // scans". Declining leaves every scan's status unchanged.
            if (CreateYesNoQuestionDialog(2, "Warning!", "You are about to delete " + ScansToDeleteWithPairs.Count.ToString() + " scans.\nAre you sure you would like to delete?", "yes", "no").Value)
            {
                ScansToDeleteWithPairs.ForEach(x =>
                {
                    // Marking every scan Deleteing before the worker starts lets the continuation
                    // tell failures apart.
                    x.RecStatus = RecordStatus.Deleteing;
                    x.IsSelected = false;
                });

                // doDelete runs on a pool thread. The continuation is scheduled on the
                // synchronization context captured here, so this method must be called on the UI
                // thread for its dialogs and table updates to run there.
                Task<bool> deleteTask = new Task<bool>(() => doDelete(ScansToDeleteWithPairs));
                deleteTask.Start();
                deleteTask.ContinueWith(t =>
                {
                    Console.WriteLine("DeleteBtn_Click ContinueWith Task on thread {0} started.", Thread.CurrentThread.ManagedThreadId);
                    List<string> faildToDelete = new List<string>();
                    // Success is judged by status, not by the task result: doDelete moves each
                    // deleted scan to ForceDeleted, so any scan still Deleteing here failed.
                    ScansToDeleteWithPairs.Where(x => x.RecStatus == RecordStatus.Deleteing).ToList().ForEach(y => faildToDelete.Add(y.Name));
                    if (faildToDelete.Count > 0)
                    {
                        ConfirmWithList cwl = new ConfirmWithList();
                        cwl.Header = "Delete Scans";
                        cwl.TopMessage = "There was a problem to delete the following scans:";
                        cwl.BottomMessage = "Would you like to delete them from\n the local scans table ?";
                        cwl.SetList = faildToDelete;
                        cwl.ShowDialog();
                        // Answering yes force-deletes the failed scans locally and asks the server
                        // to delete them everywhere. Answering no restores them to UploadComplete
                        // and sends their details to the server again.
                        if (cwl.Value)
                        {
                            ScansToDeleteWithPairs.Where(x => x.RecStatus == RecordStatus.Deleteing).ToList().ForEach(y => {
                                y.RecStatus = RecordStatus.ForceDeleted;
                                y.deleted = true;
                                y.AddUpdateScanInDB(false, false, "DeleteBtn_Click 439");
                                Globals.TorberioAPI.DeleteScanEverywhere(y);
                            });
                        }
                        else
                        {
                            ScansToDeleteWithPairs.Where(x => x.RecStatus == RecordStatus.Deleteing).ToList().ForEach(y => {
                                y.RecStatus = RecordStatus.UploadComplete;
                                y.deleted = false;
                                y.AddUpdateScanInDB(false, false, "DeleteBtn_Click 452");
                                Globals.TorberioAPI.UpdateScanDetails(y, y.GetCoreService());
                            });
                        }
                    }
                    // Each scan's deleted flag is reset from its final status. Force-deleted scans
                    // are removed from OldScans before the table is refreshed.
                    foreach (var scan in ScansToDeleteWithPairs)
                    {
                        scan.deleted = scan.RecStatus == RecordStatus.ForceDeleted;
                        if (scan.deleted)
                            if (NewScansDB.OldScans.Contains(scan))
                            {
                                NewScansDB.OldScans.Remove(scan);
                            }
                    }
                    AllbuttonClick();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        /// <summary>
        /// Runs on the worker thread. The network check's result is not used, so an offline delete
        /// shows up as failures from DeleteScan.
        /// </summary>
        private bool doDelete(List<NewScan> SelectedScans)
        {
            bool deleteFromServer = false;
            Console.WriteLine("doDelete Task on thread {0} started.", Thread.CurrentThread.ManagedThreadId);
            if (!Globals.settings.local_storage)
            {
                Utils.CheckNetwork(false);
            }
            // A pair scan also has its pair data removed, but only after its own delete succeeds.
            // An exception counts as a failure and leaves the scan in Deleteing for the caller to
            // handle.
            foreach (var scan in SelectedScans)
            {
                deleteFromServer = false;
                try
                {
                    deleteFromServer = scan.DeleteScan();
                    if (scan.PairScan && deleteFromServer)
                    {
                        scan.DeletePairDataAfterDeleteScan();
                    }
                }
                catch (Exception)
                {
                    Utils.LogInfo("newscan/doDelete: can't deleteing scan " + scan.Name + " not changeing scan status");
                    deleteFromServer = false;
                }
                // On success the scan is deselected, its dock is closed, it is marked ForceDeleted
                // and it is saved. On failure only deleted is cleared.
                if (deleteFromServer)
                {
                    scan.IsSelected = false;
                    scan.dockOpen = false;
                    scan.deleted = true;
                    scan.RecStatus = RecordStatus.ForceDeleted;
                    scan.AddUpdateScanInDB(false, false, "doDelete 556");
                    continue;
                }
                scan.deleted = false;
            }
            // The return value reflects only the last scan in the list.
            return deleteFromServer;
        }
    }
}
