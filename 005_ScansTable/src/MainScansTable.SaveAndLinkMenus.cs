/*
 * Saves an edited scan row from the grid and builds context-menu entries that open, copy or show
 * the links of a saved scan. SaveScan_Click takes the first changed scan and compares its edited
 * name with the pre-edit copy in NewScansDB.TempNewScan. It then checks whether the scan can be
 * found on FTP, external AWS and local storage, asks the user through dialogs when something is
 * missing, and may route same-name scans through DeleteOldScanConfirmation before writing the scan
 * and its pairs to the DB. The menu factories return MenuItems with click handlers, and the
 * storage-specific helpers append groups of these items to a caller-supplied ContextMenu.
 */
using CyreRel;
using System;
using System.IO;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;





namespace ScansTable
{
    public partial class MainScansTable : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns true to stop the save (the user declined the overwrite) and false to let it
        /// continue. Only the first entry of ExistingScansSameName is looked at; any further
        /// same-name entries are neither deleted nor shown. With an empty list nothing is queued,
        /// yet the overwrite question is still asked.
        /// </summary>
        private bool DeleteOldScanConfirmation(List<NewScan> ExistingScansSameName)
        {
            List<NewScan> scansToDelete = new List<NewScan>();
            bool popScansToDeleteUpMessage = false;

            // When the first scan has pairs, it is queued together with every pair that GetScan
            // resolves, that is not marked deleted and that is not already queued. The pair
            // warning is raised only when at least one such pair was actually added.
            if (ExistingScansSameName.Count > 0)
            {
                // verify pairing
                if (ExistingScansSameName[0].Pairs != null && ExistingScansSameName[0].Pairs.Count > 0)//if the scan in DB has pair, we need to check the actual pair in the table/DB, in case working on table with adding the scan to existing table
                {
                    scansToDelete.Add(ExistingScansSameName[0]);
                    foreach (var item in ExistingScansSameName[0].Pairs)
                    {
                        NewScan pair = NewScansDB.GetScan(item);
                        // Any exception while checking one pair is swallowed so the loop moves on
                        // to the remaining pairs.
                        try
                        {
                            if (pair != null)
                                if (pair.deleted == false && scansToDelete.Contains(pair) == false)
                                {
                                    scansToDelete.Add(pair);
                                    popScansToDeleteUpMessage = true;
                                }
                        }
                        catch { }
                    }
                }
                else
                {
                    scansToDelete.Add(ExistingScansSameName[0]);
                }
            }
            if (popScansToDeleteUpMessage)
            {
                // The result of this pair warning is not read; only the overwrite question below
                // decides the outcome.
                CreateYesNoQuestionDialog(1, "Warning", "This scan is part of a pair.\nOverwrite the scan will delete the pair scan", "yes", "no");
            }
            bool? b00 = CreateYesNoQuestionDialog(2,"Warning", "Are you sure you would like to overwrite the previous scan?", "yes", "no").Value;
            if (b00.Value)
            {
                // Queued scans are marked Deleteing before they are handed to DeleteScansAsync, so
                // their state changes as soon as the user confirms.
                scansToDelete.ForEach(scan => scan.RecStatus = RecordStatus.Deleteing);
                Utils.DeleteScansAsync(scansToDelete, true, true);//remove the previous scan and it's pair
                //Can save scan now
            }
            else
                return true;//user doesn't want to overwrite, need to stop save process
            return false;
        }
        
        
        private void SaveScan_Click(object sender, RoutedEventArgs e)
        {
            // Pushes any pending cell edit into the bound objects first; without it the Changed
            // flags and the edited Name read below could still hold values from before the edit.
            dgUsers.CommitEdit();
            int temp = dgUsers.Items.CurrentPosition; // used to save the row that user was editing (after save, it will be back to the current position)
            // Only the first changed scan is handled. When no scan is marked Changed, indexing [0]
            // throws, the catch returns, and nothing is saved.
            List<NewScan> scansChanged = scans.Where(x => x.Changed).ToList();
            NewScan TempOriginalScan;
            try { TempOriginalScan = scansChanged[0]; }// if the caller is save button, the name and the video_path is already changed. but the old scan is still saved in databst  
            catch { return; }
            // The save proceeds only for a row that is still in the editing state.
            if (TempOriginalScan.RecStatus != RecordStatus.editing)
                return;

            bool popIfScanExist = false;
            bool popIfScanNotExistsOnCloud = false;
            bool scanNameChanged = false;

            bool BeginEditProcess = true;
            bool CloudUpdateFTP = false;
            bool CloudUpdateAWS = false;
            bool CloudUpdateLocal = false;

            //Chack if User change Name of scan
            if (NewScansDB.TempNewScan.Name != TempOriginalScan.Name)//name changed
            {//for ftp, aws and local storge - if name changed, it will except scan not exists at all, therefore we can accept it even if scan isn't on cloud.
                scanNameChanged = true;
                
                Utils.LogInfo("NewScan/EditScan:", "INFO", "Rename Scan from: " + NewScansDB.TempNewScan.Name + " To " + TempOriginalScan.Name);
            }
            //after the class update - we check here if the user tried to change the script name to scipt that already exist in the system (in this case need to asck if he want to cancel this action or delete the other file that exisit.
            //we notice in ftp, aws or local files

            //below we get scan/s (or pair/s), that are saved with similar name, the want to save step is limited to 1 (except pair save or if merge happened)
            List<NewScan> ExistingScansSameName = new List<NewScan>();
            bool ftp = Globals.settings.external_ftp;
            bool aws = Globals.settings.ExternalCloud;
            bool local = Globals.settings.local_storage;
            // The name lookup runs only after a rename, with FTP, external AWS or local storage
            // enabled, and with cloud_storage off. The match ignores case, and the !x.Changed
            // filter leaves out the row being edited, whose Changed flag is still true.
            if (scanNameChanged && (aws || ftp || local) && !Globals.settings.cloud_storage)
            {
                ExistingScansSameName = NewScansDB.GetScans(null, false, true).Where(x => string.Compare(x.Name, TempOriginalScan.Name, true) == 0 && !x.Changed).ToList();
                if (ExistingScansSameName.Count > 0)
                {
                    popIfScanExist = true;
                }
            }

            // Because && short-circuits, ScanExistAlreadyMessageDialog is only called when a
            // same-name scan was found, and the flag stays true only if that dialog also returns
            // true.
            popIfScanExist = popIfScanExist && ScanExistAlreadyMessageDialog();

            // FTP is checked only for scans saved there. If the folder under the pre-edit name
            // holds scanresult.html, the FTP copy is marked for update; otherwise the edit is
            // flagged as not fully available.
            if (ftp && TempOriginalScan.savedFTP)
            {
                FtpService ftpService = new FtpService();
                popIfScanNotExistsOnCloud = scanNameChanged && ftpService.IsFileExists(ftp.ToString()+ "/" + FixChars(TempOriginalScan.Name), "scanresult.html");
                
                if (ftpService.IsFileExists(Globals.settings.ftp_Path + "/" + FixChars(NewScansDB.TempNewScan.Name), "scanresult.html"))
                {
                    BeginEditProcess = true;
                    CloudUpdateFTP = true;
                    TempOriginalScan.UpdateFtp = true;
                }
                else
                {
                    BeginEditProcess = false;
                }
            }

            // The external AWS check first looks for the edited name, unless a same-name overwrite
            // is pending. For a rename from "A" to "B", it tests FixChars("B")/scanresult.html.
            // Without a rename a miss means the scan is absent; after a rename it falls back to
            // the old name, FixChars("A")/scanresult.html, and marks the update only if that
            // exists.
            if (aws && TempOriginalScan.SavedExternalAws)
            {
                ExternalAwsService awsService = new ExternalAwsService();
                if (!popIfScanExist && awsService.IsFileExists(FixChars(TempOriginalScan.Name) + "/scanresult.html"))
                {
                    popIfScanNotExistsOnCloud = true;
                    CloudUpdateAWS = true;
                    TempOriginalScan.UpdateExternalAWS = true;
                }
                else if (scanNameChanged == false)
                {
                    // Without a rename, the old and new names are equal, so the first test already
                    // covered the only possible location.
                    BeginEditProcess = false;
                }
                else if (awsService.IsFileExists(FixChars(NewScansDB.TempNewScan.Name) + "/scanresult.html"))
                {
                    CloudUpdateAWS = true;
                    TempOriginalScan.UpdateExternalAWS = true;
                }
                else
                {
                    // Once BeginEditProcess is false, none of the later storage checks set it back
                    // to true, so a miss on any single storage leads to the prompts below.
                    BeginEditProcess = false;
                    CloudUpdateAWS = false;
                }
            }

            //local
            if (local && TempOriginalScan.savedLocal)
            {
                // Local storage follows the same order as AWS. Here CloudUpdateLocal and
                // UpdateLocal are both set when the scan is found.
                if (!popIfScanExist && IsScanDirectoryAvailableLocal(TempOriginalScan.Name))
                {
                    // A local folder under the edited name counts as found, the same way the AWS
                    // branch treats an AWS hit.
                    popIfScanNotExistsOnCloud = true;
                    CloudUpdateLocal = true;
                    TempOriginalScan.UpdateLocal = true;
                }
                else if (scanNameChanged == false)
                {
                    BeginEditProcess = false;
                }
                else if (File.Exists(Globals.local_path + "\\data\\scans\\" + FixChars(NewScansDB.TempNewScan.Name) + "/scanresult.html"))
                {
                    CloudUpdateLocal = true;
                    TempOriginalScan.UpdateLocal = true;
                }
                else
                {
                    BeginEditProcess = false;
                    CloudUpdateLocal = false;
                }
            }

            // At least one storage lacked the scan. The Update flags then follow which storages
            // were found, or the save is abandoned, depending on the answers.
            if (!BeginEditProcess)
            {
                // For a scan also saved in the main AWS storage, answering yes keeps only the
                // updates for storages where the scan was found; answering no ends the save
                // without writing anything.
                if (TempOriginalScan.savedAWS)
                {
                    string awsStrinfgResult = GetAvailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal);
                    
                    if (CreateYesNoQuestionDialog(2, "Attention", "The scan is not available on the " +
                        GetUnavailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal) +
                        "." + Environment.NewLine + "Would you like to update only on GalroDor cloud?", "yes", "no").Value)
                    {
                        TempOriginalScan.UpdateFtp = CloudUpdateFTP;
                        TempOriginalScan.UpdateExternalAWS = CloudUpdateAWS;
                        TempOriginalScan.UpdateLocal = CloudUpdateLocal;
                    }
                    else
                        return;
                }
                else if (GetAvailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal) != ""
                         && ((TempOriginalScan.savedFTP && (TempOriginalScan.SavedExternalAws || TempOriginalScan.savedLocal))
                          || ((TempOriginalScan.SavedExternalAws) && (TempOriginalScan.savedFTP || TempOriginalScan.savedLocal))))
                {
                    if (!CreateYesNoQuestionDialog(2, "Attention", "The scan is not available on the " +
                        GetUnavailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal) +
                        "." + Environment.NewLine + "Would you like to update only on " +
                        GetAvailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal) + "?", "yes", "no").Value)
                    {
                        return;
                    }
                    TempOriginalScan.UpdateFtp = CloudUpdateFTP;
                    TempOriginalScan.UpdateExternalAWS = CloudUpdateAWS;
                    TempOriginalScan.UpdateLocal = CloudUpdateLocal;
                }
                else if(CreateYesNoQuestionDialog(1, "Attention", "The scan is not available on the " +
                        GetUnavailableCloudsString(TempOriginalScan, CloudUpdateFTP, CloudUpdateAWS, CloudUpdateLocal) +
                        "." + Environment.NewLine + "Edit process is cancelled.", "yes", "no").Value)
                {
                    return;
                }
                else
                {
                    TempOriginalScan.UpdateFtp = CloudUpdateFTP;
                    TempOriginalScan.UpdateExternalAWS = CloudUpdateAWS;
                    TempOriginalScan.UpdateLocal = CloudUpdateLocal;
                }
            }

            // Deletion of the same-name scans is confirmed only after the storage checks. A true
            // result means the user refused the overwrite, so nothing is written.
            if (popIfScanExist && DeleteOldScanConfirmation(ExistingScansSameName))
            {
                return;
            }

            // Clearing Changed matters: the next save selects rows by Changed, and a row left
            // flagged would be picked up again.
            TempOriginalScan.prosses = -1;
            TempOriginalScan.Changed = false;
            TempOriginalScan.RecStatus = RecordStatus.changed;
            TempOriginalScan.AddUpdateScanInDB();

            // Pair names are rewritten by replacing the old name inside them with the new one. For
            // example, after renaming "Room" to "Hall", a pair named "Room_2" becomes "Hall_2" and
            // is saved as changed. Pairs whose RecStatus is Deleted are left alone.
            if (TempOriginalScan.Pairs != null)
            {
                TempOriginalScan.Pairs.ForEach(x =>
                {
                    NewScan scan = NewScansDB.GetScan(x);
                    // A pair id that GetScan cannot resolve ends in the catch and is skipped,
                    // while the other pairs are still processed.
                    try
                    {
                        if(scan.RecStatus != RecordStatus.Deleted)
                        {
                            scan.Name = scan.Name.Replace(NewScansDB.TempNewScan.Name, TempOriginalScan.Name);
                            scan.RecStatus = RecordStatus.changed;
			    scan.prosses = -1; 
                            scan.AddUpdateScanInDB();
                        }
                    }
                    catch { }
                });
            }
            Globals.TableChange = false;

            // Restores the grid's current item to the position recorded before the save.
            dgUsers.Items.MoveCurrentToPosition(temp);
            // Records the grid row that holds the clicked button in TempDgrSelectedRowObj. If the
            // sender is not a Button, the cast throws and the catch skips this step.
            try
            {
                Button myButton = (Button)sender;
                if (myButton != null)
                {
                    DataGridRow dgr = DataGridRow.GetRowContainingElement((FrameworkElement)myButton);
                    TempDgrSelectedRowObj = dgr; //save socal data grid row obj 
                    if (dgr != null) dgr = TempDgrSelectedRowObj;
                }
            }
            catch { }
        }


        /// <summary>
        /// The link string is fixed when the menu is built, not when it is clicked. On click, copy,
        /// retry and delay are passed through to CopyToClipBoard; every caller in this file passes
        /// 5 and 200.
        /// </summary>
        private MenuItem CopyToClipboardMenuItem(NewScan currentScan, string text, string link, bool copy, int retry, int delay)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Click += (senderObject, eventArgs) =>
            {
                CopyToClipBoard(link, copy , retry, delay);
            };
            menuItem.Header = text;
            return menuItem;
        }

        /// <summary>
        /// Hands the string to Process.Start on click. Any failure, such as an empty or
        /// unlaunchable target, is swallowed, so the click simply does nothing.
        /// </summary>
        private MenuItem OpenLinkOnClickMenuItem(string text, string fileName)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Click += (senderObject, eventArgs) =>
            {
                try
                {
                    Process.Start(fileName);
                }
                catch { }
            };
            menuItem.Header = text;
            return menuItem;
        }

        /// <summary>
        /// On click, disables MainGrid and opens EmbedPopUp with the given text, which keeps the
        /// grid from taking input while the popup is shown.
        /// </summary>
        private MenuItem ShowEmbededCodePopupMenuItem(string text, string popupText)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Click += (senderObject, eventArgs) =>
            {
                MainGrid.IsEnabled = false;
                EmbedPopUpText.Text = popupText;
                EmbedPopUp.IsOpen = true;
            };
            menuItem.Header = text;
            return menuItem;
        }

        /// <summary>
        /// Builds entries for the main AWS storage using SpacialLink keys. The group ends with two
        /// separators, which the other helpers also add, except savedLocalHelper.
        /// </summary>
        private void savedAwsHelper(NewScan currentScan, ContextMenu m)
        {
            m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy Link to Clipboard", currentScan.getLinkByType(ScanStorage.Aws), true, 5, 200));
            m.Items.Add(ShowEmbededCodePopupMenuItem("Get embed code", currentScan.SpacialLink(ScanStorage.Aws, "embedCode")));
            // B2C entries are added only for B2C scans. The open entry is skipped when the link is
            // not a valid absolute URI, because the Uri constructor throws into the catch.
            if (currentScan.B2C)
            {
                m.Items.Add(new Separator());
                try
                {
                    var url = new Uri(currentScan.SpacialLink(ScanStorage.Aws, "embedb2c"));
                    m.Items.Add(OpenLinkOnClickMenuItem("Open B2C Link", url.AbsoluteUri));
                }
                catch { }
                try
                {
                    // The copy entry is added only for a non-empty link that parses as a URI, and
                    // it stores the normalized AbsoluteUri form.
                    string value = currentScan.SpacialLink(ScanStorage.Aws, "embedb2c");
                    if (!string.IsNullOrEmpty(value))
                    {
                        var url = new Uri(value);
                        m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy B2C Link to Clipboard", url.AbsoluteUri, true, 5, 200));
                    }
                }
                catch { }
                // The embed-code entry is added unconditionally, even when the B2C code string is
                // empty.
                m.Items.Add(ShowEmbededCodePopupMenuItem("Get B2C Embed Code", currentScan.SpacialLink(ScanStorage.Aws, "embedb2ccode")));
            }
            m.Items.Add(new Separator());
            m.Items.Add(new Separator());
        }

        /// <summary>
        /// Appends external AWS entries. The copy and embed values are read when the menu is built,
        /// while the B2C open link is read again on each click.
        /// </summary>
        private void savedExternalAwsHelper(NewScan currentScan, ContextMenu m)
        {
            MenuItem OpenInMenu = new MenuItem();
            OpenInMenu.Click += (senderObject, eventArgs) =>
            {
                try
                {
                    Process.Start(currentScan.getLinkByType(ScanStorage.ExternalAws));
                }
                catch { }
            };
            OpenInMenu.Header = "Open AWS Link";
            ContextMenu SubMenu = new ContextMenu();
            m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy AWS Link to Clipboard", currentScan.getLinkByType(ScanStorage.ExternalAws), true, 5, 200));
            m.Items.Add(ShowEmbededCodePopupMenuItem("Get AWS embed code", currentScan.getLinkByType(ScanStorage.ExternalAws, true)));
            if (currentScan.B2C)
            {
                m.Items.Add(new Separator());
                MenuItem OpenInB2CMenu = new MenuItem();
                // Because the link is fetched on click, this entry is always added, and clicking
                // it does nothing when the link is empty or not a valid URI.
                OpenInB2CMenu.Click += (senderObject, eventArgs) =>
                {
                    var b2cLink = currentScan.getB2CLink(ScanStorage.ExternalAws);
                    if (!string.IsNullOrEmpty(b2cLink))
                    {
                        try
                        {
                            var url = new Uri(b2cLink);
                            Process.Start(url.AbsoluteUri);
                        }
                        catch { }
                    }
                };
                OpenInB2CMenu.Header = "Open AWS B2C Link";
                m.Items.Add(OpenInB2CMenu);
                try
                {
                    // The copy entry appears only if the B2C link is non-empty and parses as a URI
                    // at build time.
                    string value = currentScan.getB2CLink(ScanStorage.ExternalAws);
                    if (!string.IsNullOrEmpty(value))
                    {
                        var url = new Uri(value);
                        m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy AWS B2C Link to Clipboard", url.AbsoluteUri, true, 5, 200));
                    }
                }
                catch { }
                m.Items.Add(ShowEmbededCodePopupMenuItem("Get AWS B2C Embed Code", currentScan.getB2CLink(ScanStorage.ExternalAws, true)));
            }
            m.Items.Add(new Separator());
            m.Items.Add(new Separator());
        }

        /// <summary>
        /// Builds FTP entries. Unlike the factory-built items, the copy entry here reads the FTP
        /// link on each click, so it uses the value current at click time.
        /// </summary>
        private void savedFTPHelper(NewScan currentScan, ContextMenu m)
        {
            MenuItem OpenInMenu = new MenuItem();
            OpenInMenu.Click += (senderObject, eventArgs) =>
            {
                try
                {
                    Process.Start(currentScan.getLinkByType(ScanStorage.Ftp));
                }
                catch { }
            };
            OpenInMenu.Header = "Open FTP Link";
            MenuItem CopyToClipboardMenu = new MenuItem();
            CopyToClipboardMenu.Click += (senderObject, eventArgs) =>
            {
                CopyToClipBoard(currentScan.getLinkByType(ScanStorage.Ftp), true, 5, 200);
            };
            CopyToClipboardMenu.Header = "Copy FTP Link to Clipboard";
            ContextMenu SubMenu = new ContextMenu();
            m.Items.Add(OpenInMenu);
            m.Items.Add(CopyToClipboardMenu);
            m.Items.Add(ShowEmbededCodePopupMenuItem("Get FTP embed code", currentScan.getLinkByType(ScanStorage.Ftp, true)));
            // For B2C scans, adds open, copy and embed-code entries. The open entry fetches its
            // link on click and ignores empty or invalid values.
            if (currentScan.B2C)
            {
                m.Items.Add(new Separator());
                MenuItem OpenInB2CMenu = new MenuItem();
                OpenInB2CMenu.Click += (senderObject, eventArgs) =>
                {
                    var b2cLink = currentScan.getB2CLink(ScanStorage.Ftp);
                    if (!string.IsNullOrEmpty(b2cLink))
                    {
                        try
                        {
                            var url = new Uri(b2cLink);
                            Process.Start(url.AbsoluteUri);
                        }
                        catch { }
                    }
                };
                OpenInB2CMenu.Header = "Open FTP B2C Link";
                m.Items.Add(OpenInB2CMenu);
                try
                {
                    string value = currentScan.getB2CLink(ScanStorage.Ftp);
                    if (!string.IsNullOrEmpty(value))
                    {
                        var url = new Uri(value);
                        m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy FTP B2C Link to Clipboard", url.AbsoluteUri, true, 5, 200));
                    }
                }
                catch { }
                m.Items.Add(ShowEmbededCodePopupMenuItem("Get FTP B2C Embed Code", currentScan.getB2CLink(ScanStorage.Ftp, true)));
            }
            m.Items.Add(new Separator());
            m.Items.Add(new Separator());
        }

        /// <summary>
        /// Builds local-storage entries. Its B2C items read the "b2c" and "embedb2ccode" links on
        /// every click rather than at build time, and it adds no trailing separators.
        /// </summary>
        private void savedLocalHelper(NewScan currentScan, ContextMenu m)
        {
            MenuItem OpenInMenu = new MenuItem();
            OpenInMenu.Click += (senderObject, eventArgs) =>
            {
                try
                {
                    Process.Start(currentScan.getLinkByType(ScanStorage.Local));
                }
                catch { }
            };
            OpenInMenu.Header = "Open Local Link";
            ContextMenu SubMenu = new ContextMenu();
            m.Items.Add(OpenInMenu);
            m.Items.Add(CopyToClipboardMenuItem(currentScan, "Copy Local Link to Clipboard", currentScan.getLinkByType(ScanStorage.Local), true, 5, 200));
            m.Items.Add(ShowEmbededCodePopupMenuItem("Get Local embed code", currentScan.getLinkByType(ScanStorage.Local, true)));
            if (currentScan.B2C)
            {
                m.Items.Add(new Separator());
                MenuItem OpenInB2CMenu = new MenuItem();
                // Opening the local B2C link does nothing when the link is empty, is not a valid
                // URI, or cannot be started.
                OpenInB2CMenu.Click += (senderObject, eventArgs) =>
                {
                    var b2cLink = currentScan.SpacialLink(ScanStorage.Local, "b2c");
                    if (!string.IsNullOrEmpty(b2cLink))
                    {
                        try
                        {
                            var url = new Uri(b2cLink);
                            try
                            {
                                Process.Start(url.AbsoluteUri);
                            }
                            catch { }

                        }
                        catch { }
                    }
                };
                OpenInB2CMenu.Header = "Open Local B2C Link";
                m.Items.Add(OpenInB2CMenu);

                MenuItem CopyToClipboardB2CMenu = new MenuItem();
                // The copy entry is always added; on click it copies only a non-empty, parseable
                // link, in its AbsoluteUri form.
                CopyToClipboardB2CMenu.Click += (senderObject, eventArgs) =>
                {
                    var b2cLink = currentScan.SpacialLink(ScanStorage.Local, "b2c");
                    if (!string.IsNullOrEmpty(b2cLink))
                    {
                        try
                        {
                            var url = new Uri(b2cLink);
                            CopyToClipBoard(url.AbsoluteUri, true, 5, 200);
                        }
                        catch { }
                    }
                };
                CopyToClipboardB2CMenu.Header = "Copy Local B2C Link to Clipboard";
                m.Items.Add(CopyToClipboardB2CMenu);
                MenuItem ShowB2CEmbedCode = new MenuItem();
                // Behaves like ShowEmbededCodePopupMenuItem, except that the popup text is looked
                // up when the entry is clicked.
                ShowB2CEmbedCode.Click += (senderObject, eventArgs) =>
                {
                    MainGrid.IsEnabled = false;
                    EmbedPopUpText.Text = currentScan.SpacialLink(ScanStorage.Local, "embedb2ccode");
                    EmbedPopUp.IsOpen = true;
                };
                ShowB2CEmbedCode.Header = "Get Local B2C Embed Code";
                m.Items.Add(ShowB2CEmbedCode);
            }
        }

        /// <summary>
        /// Adds nothing unless the scan is saved on external AWS. Passing showOpenInMenu as false
        /// leaves out only the open entry. Apart from that, it builds the same copy, embed and B2C
        /// group as savedExternalAwsHelper, ending with two separators.
        /// </summary>
        private void createMenuSavedExternalAws(NewScan TempNewScan, ContextMenu m, bool showOpenInMenu = true)
        {
            if (TempNewScan.SavedExternalAws)
            {
                if (showOpenInMenu)
                {
                    m.Items.Add(OpenLinkOnClickMenuItem("Open AWS Link", TempNewScan.getLinkByType(ScanStorage.ExternalAws)));
                }
                m.Items.Add(CopyToClipboardMenuItem(TempNewScan, "Copy AWS Link to Clipboard", TempNewScan.getLinkByType(ScanStorage.ExternalAws), true, 5, 200));
                m.Items.Add(ShowEmbededCodePopupMenuItem("Get AWS embed code", TempNewScan.getLinkByType(ScanStorage.ExternalAws, true)));
                if (TempNewScan.B2C)
                {
                    m.Items.Add(new Separator());
                    // Here the B2C open entry is built from a link read now, so it is omitted
                    // entirely when that link does not parse as a URI.
                    try
                    {
                        var url = new Uri(TempNewScan.getB2CLink(ScanStorage.ExternalAws));
                        m.Items.Add(OpenLinkOnClickMenuItem("Open AWS B2C Link", url.AbsoluteUri));
                    }
                    catch { }
                    try
                    {
                        string value = TempNewScan.getB2CLink(ScanStorage.ExternalAws);
                        if (!string.IsNullOrEmpty(value))
                        {
                            var url = new Uri(value);
                            m.Items.Add(CopyToClipboardMenuItem(TempNewScan, "Copy AWS B2C Link to Clipboard", url.AbsoluteUri, true, 5, 200));
                        }
                    }
                    catch { }
                    m.Items.Add(ShowEmbededCodePopupMenuItem("Get AWS B2C Embed Code", TempNewScan.getB2CLink(ScanStorage.ExternalAws, true)));
                }
                m.Items.Add(new Separator());
                m.Items.Add(new Separator());
            }
        }

        /// <summary>
        /// The FTP counterpart of createMenuSavedExternalAws: it adds nothing unless savedFTP is
        /// set, and showOpenInMenu controls only the open entry.
        /// </summary>
        private void createMenuSavedFTP(NewScan TempNewScan, ContextMenu m, bool showOpenInMenu = true)
        {
            if (TempNewScan.savedFTP)
            {
                if (showOpenInMenu)
                {
                    m.Items.Add(OpenLinkOnClickMenuItem("Open FTP Link", TempNewScan.getLinkByType(ScanStorage.Ftp)));
                }
                m.Items.Add(CopyToClipboardMenuItem(TempNewScan, "Copy FTP Link to Clipboard", TempNewScan.getLinkByType(ScanStorage.Ftp), true, 5, 200));
                m.Items.Add(ShowEmbededCodePopupMenuItem("Get FTP embed code", TempNewScan.getLinkByType(ScanStorage.Ftp, true)));
                if (TempNewScan.B2C)
                {
                    m.Items.Add(new Separator());
                    try
                    {
                        // An empty or invalid FTP B2C link makes the Uri constructor throw, so no
                        // open entry is added for it.
                        var url = new Uri(TempNewScan.getB2CLink(ScanStorage.Ftp));
                        m.Items.Add(OpenLinkOnClickMenuItem("Open FTP B2C Link", url.AbsoluteUri));
                    }
                    catch { }
                    try
                    {
                        string value = TempNewScan.getB2CLink(ScanStorage.Ftp);
                        if (!string.IsNullOrEmpty(value))
                        {
                            var url = new Uri(value);
                            m.Items.Add(CopyToClipboardMenuItem(TempNewScan, "Copy FTP B2C Link to Clipboard", url.AbsoluteUri, true, 5, 200));
                        }
                    }
                    catch { }
                    // The FTP B2C embed-code entry is added even when the code string is empty.
                    m.Items.Add(ShowEmbededCodePopupMenuItem("Get FTP B2C Embed Code", TempNewScan.getB2CLink(ScanStorage.Ftp, true)));
                }
                m.Items.Add(new Separator());
                m.Items.Add(new Separator());
            }
        }
    }
}
