/*
 * Saves and edits the settings form's values. The Save handler copies control values into the
 * shared Globals.settings object and stores the first group through NewScansDB.SetSettings. It
 * then checks and assigns FTP, cloud-storage and working-folder values, and may return early,
 * closing its loading dialog before each return. Text, check and radio handlers track pending
 * edits in Globals.changes and toggle the Save and Cancel buttons. The FTP test runs on a
 * BackgroundWorker, and its result sets ftp_connectionCheck, which Save reads before it accepts
 * FTP fields.
 */
namespace cyreria {
    using HtmlAgilityPack;
    using CyreRel;
    using ScansTable;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Windows.Forms;
    using cyreria.Properties;

    public partial class formsettings : Form {

        /// <summary>
        /// Steps run in a fixed order. Proxy, profile, display and scan-link values are assigned
        /// and stored in the scans database first, and the FTP, cloud and folder checks come after
        /// that. An early return from those later checks therefore still leaves the earlier fields
        /// stored, while the fields assigned after the failing check are not applied.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) {
            // The loading dialog is closed before every early return and at the end of the method,
            // so any new exit path must close it too.
            formError_Info Loading = Utils.ShowInfo("Saving", "Processing... Please wait", NewMainWindow.P.FindForm());

            // This compares the checkbox with the stored value before the next statement
            // overwrites it. Once the assignment has run, the two would always be equal and the
            // restart notice would never appear.
            if (EnableProxyCB.Checked != Globals.settings.ProxyEnable) {
                formError_Info RestartDialog;
                Utils.RaiseError("Proxy configuration", "To apply the new proxy settings the application must restart", out RestartDialog, CloseActionEnum.CloseDialog);
            }
            Globals.settings.ProxyEnable = EnableProxyCB.Checked;
            Globals.settings.ProxyIP = proxyIPTB.Text;
            // A port field that does not parse leaves the stored port unchanged. For example,
            // "abc" makes TryParse return false and HTTPProxy keeps its old value. The same
            // variable is reused for the HTTPS port.
            int HTTPPort = 0;
            if (int.TryParse(HTTPPortTB.Text, out HTTPPort)) {
                Globals.settings.HTTPProxy = HTTPPort;
            }
            if (int.TryParse(HTTPSPortTB.Text, out HTTPPort)) {
                Globals.settings.HTTPSProxy = HTTPPort;
            }
            Globals.settings.UsernameProxy = ProxyUsernameTB.Text;
            Globals.settings.PasswordProxy = ProxyPasswordTB.Text;
            Globals.settings.ProxyEnableDomain = EnableDomainCB.Checked;
            Globals.settings.ProxyDomain = ProxyDomainTB.Text;

            // An empty path clears the logo, and a path to a missing file leaves the setting as it
            // was. A new file is copied into the data folder as "logo" plus its lower-cased
            // extension, overwriting any earlier copy. For example, C:\pics\Brand.PNG becomes
            // local_path\data\logo.png. When the text already equals the stored path, nothing is
            // copied.
            if (tbLogoPath.Text != "") {
                if (File.Exists(tbLogoPath.Text)) {
                    if (tbLogoPath.Text != Globals.settings.company_logo) {
                        Globals.settings.company_logo = Globals.local_path + "\\data\\logo" + Path.GetExtension(tbLogoPath.Text.ToLower());
                        File.Copy(tbLogoPath.Text, Globals.local_path + "\\data\\logo" + Path.GetExtension(tbLogoPath.Text.ToLower()), true);
                    }
                }
            } else {
                Globals.settings.company_logo = string.Empty;
            }

            Globals.settings.first_name = tbFirstName.Text;
            Globals.settings.last_name = tbLastName.Text;
            Globals.settings.company_name = tbCompany.Text;
            Globals.settings.phone_number = tbPhone.Text;
            Globals.settings.email = tbMail.Text;
            Globals.settings.website = tbSite.Text;

            Globals.settings.cert = chkboxShowCertificate.Checked;
            Globals.settings.owner_details = chkboxShowDetailsAndLogo.Checked;
            Globals.settings.front = chkboxShowFront.Checked;
            Globals.settings.back = chkboxShowBack.Checked;
            // The magnify setting is stored as the inverse of its checkbox.
            Globals.settings.magnify = !chkboxShowMagnify.Checked;

            Globals.settings.FrontView = G2GcheckBox.Checked;
            
            // The combo index is cast straight to the enum, so the order of the combo items must
            // match the enum's numeric values.
            Globals.settings.scan360ViewSize = (Scan360ViewSize)SizecomboBox.SelectedIndex;

            Globals.settings.startAutoCrop = startAutoCrop.Checked;
            Globals.settings.cropMarginNumber = (int) cropMarginNumber.Value;

            // With no company name, the company-name link option cannot stand. Unchecking the
            // modify box here makes the block below treat link modification as switched off.
            if (string.IsNullOrEmpty(Globals.settings.company_name) || this.tbCompany.Text == "")
            {
                if(this.rbCompanyName.Checked) {
                    this.cbModifyScanLink.Checked = false;
                }
            }
            bool ChangeInScanLink = false;
            // Connectivity is checked again on each save and recorded in sysChecks before the
            // scan-link options depend on it.
            Globals.sysChecks.HasServerAccess = Utils.CheckInternet();
            if (Globals.sysChecks.HasServerAccess == true) {
                // Handle ModifyScanLink
                if (Globals.TorberioAPI.GetFeatures(Features.ModifyScanLink)) {
                    // When the feature is granted, the checked radio button sets exactly one of
                    // the three option flags and clears the other two.
                    if (cbModifyScanLink.Checked) {
                        if(rbScanName.Checked) {
                            // The options are rewritten only when the selection (or, for free
                            // text, the text) differs from what was saved, or modification was
                            // previously off. Re-saving the same
                            // choice is not counted as a change.
                            if((Globals.settings.ScanNameScanOption == false) || (Globals.settings.ModifyScanLinkOption == false)) {
                                Globals.settings.ScanNameScanOption = true;
                                Globals.settings.CompanyNameScanOption = false;
                                Globals.settings.FreeText = false;
                                Globals.settings.FreeTextScanOption = "";
                                ChangeInScanLink = true;
                            }
                        } 
                        if(rbCompanyName.Checked) {
                            if((Globals.settings.CompanyNameScanOption == false) || (Globals.settings.ModifyScanLinkOption == false)) {
                                Globals.settings.ScanNameScanOption = false;
                                Globals.settings.CompanyNameScanOption = true;
                                Globals.settings.FreeText = false;
                                Globals.settings.FreeTextScanOption = "";
                                ChangeInScanLink = true;
                            }
                        } 
                        // Free text also counts as a change when only the text differs. For
                        // example, saved "abc" and edited "abd" rewrite the options.
                        if(rbFreeText.Checked) {
                            if((Globals.settings.FreeText == false) || (Globals.settings.ModifyScanLinkOption == false) || (Globals.settings.FreeTextScanOption != tbFreeText.Text)) {
                                Globals.settings.ScanNameScanOption = false;
                                Globals.settings.CompanyNameScanOption = false;
                                Globals.settings.FreeText = true;
                                Globals.settings.FreeTextScanOption = tbFreeText.Text;
                                ChangeInScanLink = true;
                            }
                        }
                        // This flag is set only after the three branches, so their "previously
                        // off" tests see the value from before this save.
                        Globals.settings.ModifyScanLinkOption = true;
                    } else {
                        // Unchecking counts as a change only when modification was on before.
                        if(Globals.settings.ModifyScanLinkOption) {
                            Globals.settings.ModifyScanLinkOption = false;
                            ChangeInScanLink = true;
                        }
                    }
                } else {
                    // Without the feature, an existing link option combined with cloud storage is
                    // switched off once the feature-disabled dialog closes.
                    if (Globals.settings.ModifyScanLinkOption && Globals.settings.cloud_storage) {
                        // pay module message is shown
                        formFeatureDisabled f = new formFeatureDisabled(NewMainWindow.P.FindForm());
                        f.ShowDialog();
                        Globals.settings.ModifyScanLinkOption = false;
                    }
                }
            } else {
                // Offline, the option can only be switched off. Radio selections that differ from
                // the stored flags are not applied, and the user gets a connection warning
                // instead.
                if (Globals.settings.ModifyScanLinkOption && !cbModifyScanLink.Checked) {
                    Globals.settings.ModifyScanLinkOption = false;
                    ChangeInScanLink = true;
                }

                if (this.rbScanName.Checked  != Globals.settings.ScanNameScanOption || 
                    this.rbCompanyName.Checked != Globals.settings.CompanyNameScanOption ||
                    this.rbFreeText.Checked != Globals.settings.FreeText) {
                    Utils.ShowMessage("Error!", "Internet connection is unavailable. \r\nPlease check your internet settings", NewMainWindow.P.FindForm());
                }
            }
            // This stores the settings assigned so far. The FTP, cloud, folder and remaining
            // fields are assigned after this call.
            NewScansDB.SetSettings(Globals.settings.ToDictionary(), true);

            // FTP fields are accepted only after a successful connection test, which sets
            // ftp_connectionCheck, or in show mode. Empty hostname and username fields clear the
            // stored FTP details. Any other case aborts the save with a warning, after the earlier
            // settings have already been stored.
            if (Globals.settings.external_ftp || Globals.settings.showMode) {
                if (Globals.settings.ftp_connectionCheck || Globals.settings.showMode) {
                    Globals.settings.ftp_protocol = cbFtpProtocol.Text;
                    // The fingerprint is kept only for protocols whose text contains "FTPS"; for
                    // any other protocol it is blanked.
                    if (cbFtpProtocol.Text.Contains("FTPS"))
                    {
                        Globals.settings.sslFingerprint = tbFingerprint.Text;
                    } else
                    {
                        Globals.settings.sslFingerprint = "";
                    }
                    Globals.settings.ftp_address = tbFTPHostname.Text;
                    Globals.settings.ftp_username = tbFTPUsername.Text;
                    Globals.settings.ftp_password = tbFTPpassword.Text;
                    Globals.settings.ftp_Path = tbFTP_Path.Text;
                    Globals.settings.ftp_PublicURL = txtPublicURL.Text;
                    Globals.settings.ftp_Port = int.Parse(tbFTP_port.Text);
                } else if (tbFTPHostname.Text == "" && tbFTPUsername.Text == "") {
                    Globals.settings.ftp_address = "";
                    Globals.settings.ftp_username = "";
                    Globals.settings.ftp_password = "";
                    Globals.settings.ftp_Path = "";
                    Globals.settings.ftp_PublicURL = "";
                } else {
                    Utils.ShowMessage("Warning!", "FTP connection had not been tested, Please check your FTP Connection", NewMainWindow.P.FindForm());
                    Loading.Close();
                    return;
                }
            }

            // An empty access key clears all cloud fields. A key without a secret or a bucket
            // shows the matching error label and stops. A complete set is tested live before
            // anything is stored.
            if (Globals.settings.ExternalCloud) {
                if (!string.IsNullOrEmpty(tbAccessKey.Text)) {
                    if (string.IsNullOrEmpty(tbSecret.Text)) {
                        lblExternalCloudSecretError.Visible = true;
                        Loading.Close();
                        return;
                    }

                    if (string.IsNullOrEmpty(tbBucket.Text)) {
                        lblExternalCloudBucketError.Visible = true;
                        Loading.Close();
                        return;
                    }

                    // The region key is taken from RegionItems at the combo's selected index. The
                    // same lookup is used again when the region is stored.
                    ExternalAwsService awsCheck = new ExternalAwsService(tbAccessKey.Text, tbSecret.Text, tbBucket.Text, RegionItems[comboRegion.SelectedIndex].Key);
                    if (!awsCheck.CheckAwsConnection())
                    {
                        Confirm ErrorMessage = new Confirm(ConfirmMessageType.OK);
                        ErrorMessage.Header = "Error!";
                        ErrorMessage.TopMessage = "Failed to connect Amazon Web Services." + Environment.NewLine + "Please check your credentials";
                        Loading.Close();
                        ErrorMessage.ShowDialog();
                        return;
                    }

                    Globals.settings.ExternalCloudAccessKey = tbAccessKey.Text;
                    Globals.settings.ExternalCloudSecretAccessKey = tbSecret.Text;
                    Globals.settings.ExternalCloudBucket = tbBucket.Text;
                    Globals.settings.ExternalCloudRegion = RegionItems[comboRegion.SelectedIndex].Key;

                    // Maps the region to its S3 endpoint. USEast1 uses the global endpoint and
                    // CNNorth1 uses the .com.cn domain. A region not listed here leaves the
                    // previous base path in place.
                    switch (Globals.settings.ExternalCloudRegion) {
                        case AwsRegion.USWest1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-us-west-1.amazonaws.com/";
                            break;
                        case AwsRegion.USWest2:
                            Globals.settings.ExternalCloudBasePath = "https://s3-us-west-2.amazonaws.com/";
                            break;
                        case AwsRegion.APNortheast1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ap-northeast-1.amazonaws.com/";
                            break;
                        case AwsRegion.APSoutheast1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ap-southeast-1.amazonaws.com/";
                            break;
                        case AwsRegion.APSoutheast2:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ap-southeast-2.amazonaws.com/";
                            break;
                        case AwsRegion.EUCentral1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-eu-central-1.amazonaws.com/";
                            break;
                        case AwsRegion.EUWest1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-eu-west-1.amazonaws.com/";
                            break;
                        case AwsRegion.SAEast1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-sa-east-1.amazonaws.com/";
                            break;
                        case AwsRegion.USEast1:
                            Globals.settings.ExternalCloudBasePath = "https://s3.amazonaws.com/";
                            break;
                        case AwsRegion.USGovCloudWest1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-us-gov-west-1.amazonaws.com/";
                            break;
                        case AwsRegion.CNNorth1:
                            Globals.settings.ExternalCloudBasePath = "https://s3.cn-north-1.amazonaws.com.cn/";
                            break;
                        case AwsRegion.APSouth1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ap-south-1.amazonaws.com/";
                            break;
                        case AwsRegion.APNortheast2:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ap-northeast-2.amazonaws.com/";
                            break;
                        case AwsRegion.EUWest2:
                            Globals.settings.ExternalCloudBasePath = "https://s3-eu-west-2.amazonaws.com/";
                            break;
                        case AwsRegion.USEast2:
                            Globals.settings.ExternalCloudBasePath = "https://s3-us-east-2.amazonaws.com/";
                            break;
                        case AwsRegion.CACentral1:
                            Globals.settings.ExternalCloudBasePath = "https://s3-ca-central-1.amazonaws.com/";
                            break;
                    }

                    if (!Globals.settings.ExternalCloudBasePath.EndsWith("/")) {
                        Globals.settings.ExternalCloudBasePath += Globals.settings.ExternalCloudBucket + "/";
                    }
                } else {
                    Globals.settings.ExternalCloudAccessKey = "";
                    Globals.settings.ExternalCloudSecretAccessKey = "";
                    Globals.settings.ExternalCloudBasePath = "";
                    Globals.settings.ExternalCloudBucket = "";
                    // Clearing the credentials also resets the region to USWest1.
                    Globals.settings.ExternalCloudRegion = AwsRegion.USWest1;
                }
            }

            // An empty folder box resets the working directory to the default installation folder.
            // Any other folder must pass the permission check, and it is then passed through
            // GenerateDiaCamPath before being saved.
            if (!(tbFolderPath.Text == Globals.local_path)) {
                if (tbFolderPath.Text == "") {
                    CyreRel.Properties.Settings.Default.WorkingDirectoryPath = Utils.GetDefaultInstallationDir();
                    CyreRel.Properties.Settings.Default.Save();
                } else {
                    if (!checkFolderPermissions(tbFolderPath.Text, false)) {
                        Utils.ShowMessage("Error", "The action can't be completed. Please check that the current user have the right permissions or choose a different location.", NewMainWindow.P.FindForm());
                        Loading.Close();
                        return;
                    }

                    CyreRel.Properties.Settings.Default.WorkingDirectoryPath = Utils.GenerateDiaCamPath(tbFolderPath.Text);
                    CyreRel.Properties.Settings.Default.Save();
                }

                // The generated path can equal the current one, for example when the user picks
                // the folder already in use. In that case no data is copied or deleted.
                if (CyreRel.Properties.Settings.Default.WorkingDirectoryPath != Globals.local_path) {
                    // copy data folder
                    string old_local_path = Globals.local_path;
                    // local_path is switched before the copy so that it names the copy target. If
                    // the copy fails, both the saved setting and local_path are rolled back to the
                    // old folder.
                    Globals.local_path = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;

                    bool copyResult = true;
                    try {
                        Utils.CopyDirectory(old_local_path, Globals.local_path);
                    } catch (Exception e1) {
                        copyResult = false;
                        Utils.LogInfo("formsettings/btnSave_Click *** EXCEPTION *** failed to copy data folder | exception details: " + e1);
                        CyreRel.Properties.Settings.Default.WorkingDirectoryPath = old_local_path;
                        CyreRel.Properties.Settings.Default.Save();
                        Globals.local_path = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
                    }

                    // The log location follows local_path whether or not the copy succeeded. After
                    // a rollback it points back into the old folder.
                    Utils.setLogLocation(Globals.local_path + "\\data\\TorberioLog.log");
                    // remove data folder
                    if (copyResult) {
                        try {
                            // The old folder is deleted only after a successful copy, and only
                            // when its name ends in "GalroDor". This keeps the recursive delete
                            // away from arbitrary user folders.
                            if (old_local_path.EndsWith("GalroDor")) {
                                Utils.DeleteFilesAndFoldersRecursively(old_local_path);
                            }

                        } catch (Exception e2) {
                            Utils.LogInfo("formsettings/btnSave_Click *** EXCEPTION *** failed to delete old data folder | exception details: " + e2);
                        }
                    }
                }
            }

            // These fields are assigned only on paths that passed every check above. driverInstall
            // is always set to true here.
            Globals.settings.RapnetChecked = checkBoxRapnet.Checked;
            Globals.settings.RapnetIDNumber = textBoxRapnetID.Text;
            Globals.settings.driverInstall = true;
            Globals.settings.PhotoServicesAdminEmail = adminEmailTxt.Text;

            // Populate refreshes the controls from the settings just assigned, before the buttons
            // are reset to their saved state.
            this.Populate();

            btnCancel.Enabled = false;
            btnSave.Enabled = false;
            btnCheckConnection.Enabled = false;
            btnCheckConnection.Text = "Check Connection";
            lblCheckResult.Text = "";
            Utils.WriteUserSettings();
            
            ScansDB.BackupNewDbOnAWS();

            Loading.Close();

            // Clearing the change list marks the form as having no pending edits after a completed
            // save.
            Globals.changes.Clear();
            Utils.ShowMessage("Attention", "Settings Saved!", NewMainWindow.P.FindForm());
            Update();
        }

        /// <summary>
        /// Only "Storage" switches the tab; any other value shows the form on its current tab.
        /// </summary>
        public void ShowScreen(string selectedTab) {
            if (selectedTab == "Storage") {
                tabControl1.SelectedTab = tabStorage;
            }

            Show();
            Update();
        }

        /// <summary>
        /// The chosen image is loaded for preview, and its path is placed in the text box. The file
        /// is copied into the data folder only when Save runs.
        /// </summary>
        private void browseForLogo_Click(object sender, EventArgs e) {
            using (OpenFileDialog openLogo = new OpenFileDialog()) {
                openLogo.SupportMultiDottedExtensions = false;
                openLogo.Multiselect = false;
                openLogo.Filter = "JPG (*.jpg,*.jpeg) BMP (*.bmp) PNG (*.png)|*.jpg;*.jpeg;*.bmp;*.png;";
                if (openLogo.ShowDialog() == DialogResult.OK) {
                    tbLogoPath.Text = openLogo.FileName;
                    logo.Image = Image.FromFile(tbLogoPath.Text);
                    btnRemoveLogo.Enabled = true;
                }

                openLogo.Dispose();
            }
        }

        /// <summary>
        /// Re-enables the profile, logo, FTP and display controls along with Save and Cancel.
        /// </summary>
        private void EnableAll() {
            tbCompany.Enabled = true;
            tbFirstName.Enabled = true;
            tbLastName.Enabled = true;
            tbPhone.Enabled = true;
            tbMail.Enabled = true;
            tbSite.Enabled = true;
            tbLogoPath.Enabled = true;
            btnBrowse.Enabled = true;
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            tbFTPHostname.Enabled = true;
            tbFTPUsername.Enabled = true;
            tbFTPpassword.Enabled = true;
            chkboxShowCertificate.Enabled = true;
            chkboxShowBack.Enabled = true;
            chkboxShowFront.Enabled = true;
            chkboxShowDetailsAndLogo.Enabled = true;
            logo.Enabled = true;
        }

        /// <summary>
        /// Acts as a reset: it repopulates the details, result-view and storage sections from the
        /// stored settings and enables editing. Cancel is left disabled because nothing is pending.
        /// </summary>
        private void pictureBox11_Click_1(object sender, EventArgs e) {
            this.PopulateDetailsAndLogo();
            this.PopulateResultView();
            this.PopulateStorage();
            this.EnableAll();
            this.btnCancel.Enabled = false;
        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start("https://www.product-site.example");
        }

        public void Closeing() {
            this.Close();
        }

        /// <summary>
        /// Asks for confirmation first, and a Cancel result leaves all edits in place. Otherwise it
        /// resets every section and disables Save and Cancel.
        /// </summary>
        private void cancel_Click_1(object sender, EventArgs e) {
            if (dialog.ShowDialog() == DialogResult.Cancel) {
                return;
            }

            this.pictureBox11_Click_1(null, null);
            this.Populate();
            btnCancel.Enabled = false;
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Shared handler that marks the form as edited. tbStorage_TextChanged also calls it
        /// directly with null arguments.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e) {
            this.btnCancel.Enabled = true;
            this.btnSave.Enabled = true;
        }

        /// <summary>
        /// Shared by the profile text boxes, so the sender must be a TextBox; it dispatches on the
        /// control's name. Each box adds its key to Globals.changes while its text differs from the
        /// stored value and removes it when the text matches again. For example, typing in the
        /// company box and then restoring the saved name removes "tbCompany".
        /// </summary>
        private void tbCompany_TextChanged(object sender, EventArgs e) {
            switch ((((TextBox)sender).Name)) {
                case "tbCompany":
                    if (tbCompany.Text != Globals.settings.company_name) {
                        Globals.changes.Add("tbCompany");
                    } else {
                        Globals.changes.Remove("tbCompany");
                    }

                    break;
                case "tbFirstName":
                    if (tbFirstName.Text != Globals.settings.first_name) {
                        Globals.changes.Add("tbFirstName");
                    } else {
                        Globals.changes.Remove("tbFirstName");
                    }

                    break;
                case "tbLastName":
                    if (tbLastName.Text != Globals.settings.last_name) {
                        Globals.changes.Add("tbLastName");
                    } else {
                        Globals.changes.Remove("tbLastName");
                    }

                    break;
                case "tbPhone":
                    if (tbPhone.Text != Globals.settings.phone_number) {
                        Globals.changes.Add("tbPhone");
                    } else {
                        Globals.changes.Remove("tbPhone");
                    }

                    break;
                case "tbMail":
                    if (tbMail.Text != Globals.settings.email) {
                        Globals.changes.Add("tbMail");
                    } else {
                        Globals.changes.Remove("tbMail");
                    }

                    break;
                case "tbSite":
                    if (tbSite.Text != Globals.settings.website) {
                        Globals.changes.Add("tbSite");
                    } else {
                        Globals.changes.Remove("tbSite");
                    }

                    break;
                case "tbLogoPath":
                    if (tbLogoPath.Text != Globals.settings.company_logo) {
                        Globals.changes.Add("tbLogoPath");
                    } else {
                        Globals.changes.Remove("tbLogoPath");
                    }

                    break;
            }

            enableSaveCancelBtn(true);
        }

        /// <summary>
        /// Any storage edit invalidates the last connection result and re-enables the check button.
        /// </summary>
        private void tbStorage_TextChanged(object sender, EventArgs e) {
            lblCheckResult.Text = string.Empty;
            btnCheckConnection.Enabled = true;
            btnCheckConnection.Text = "Check Connection";
            checkBox3_CheckedChanged(null, null);
        }

        private void tbFTPHostname_Leave(object sender, EventArgs e) {
            if (tbFTPHostname.Text != Globals.settings.ftp_address) {
                Globals.settings.ftp_connectionCheck = false;
            }

            var url = tbFTPHostname.Text;

            // We need remove scheme here or FTPS scheme is not working
            if (url.Contains("//")) {
                url = url.Substring(tbFTPHostname.Text.LastIndexOf("://") + 3);
            }

            // extract path after adress and set path textbox
            int indexOfSlash = url.IndexOf('/');
            if (indexOfSlash != -1) {
                tbFTP_Path.Text = url.Substring(indexOfSlash + 1);
                url = url.Substring(0, indexOfSlash);
            }

            // The path has already been removed at this point, so a colon inside the path cannot
            // be read as a port.
            if (url.Contains(':')) {
                int indexOfColon = url.IndexOf(':');
                tbFTP_port.Text = url.Substring(indexOfColon + 1);
                url = url.Substring(0, indexOfColon);
            }

            tbFTPHostname.Text = url;
        }

        /// <summary>
        /// A username is required. The test then runs on a BackgroundWorker, and the check button
        /// stays disabled until the completion handler runs.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            if (tbFTPUsername.Text == "") {
                Utils.ShowMessage("Error!", "Please enter user name", NewMainWindow.P.FindForm());
                return;
            }

            BackgroundWorker bgk = new BackgroundWorker();
            bgk.DoWork += new DoWorkEventHandler(bgk_DoWork);
            bgk.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgk_RunWorkerCompleted);
            btnCheckConnection.Text = "Checking...";
            btnCheckConnection.Enabled = false;
            bgk.RunWorkerAsync();
        }
        private void bgk_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Error is checked first because reading Result on a worker that threw raises an
            // exception.
            if (e.Error == null && (bool)e.Result) {
                btnCheckConnection.Text = "Connection Valid!";
                lblCheckResult.Text = "connection success";
                btnCheckConnection.Enabled = true;
                // This flag is what lets Save accept the FTP fields.
                Globals.settings.ftp_connectionCheck = true;
                Globals.sysChecks.HasFtpAccess = true;
                btnCheckConnection.Enabled = false;
                btnSave.Enabled = true;
                btnCancel.Enabled = true;
            } else {
                btnCheckConnection.Text = "Check Connection";
                lblCheckResult.Text = "FTP connection failed!";
                btnCheckConnection.Enabled = true;
                // A failed test clears the flag and disables Save, so unverified FTP details
                // cannot be saved.
                Globals.settings.ftp_connectionCheck = false;
                this.btnSave.Enabled = false;
                btnCancel.Enabled = false;
            }
        }
        private void bgk_DoWork(object sender, DoWorkEventArgs e) {
            string ftpProtocol = "";
            string fingerPrint = "";
            // The protocol combo is read through Invoke so the read happens on the UI thread.
            this.Invoke((Action)(() => {
                ftpProtocol = this.cbFtpProtocol.Text;
            }));
            if (ftpProtocol.Contains("FTPS"))
            {
                fingerPrint = this.tbFingerprint.Text;
            }
            // CheckFtp's return value becomes the worker result, which the completion handler
            // casts to bool.
            e.Result = Utils.CheckFtp(ftpProtocol, fingerPrint, tbFTPHostname.Text, tbFTPUsername.Text, tbFTPpassword.Text, tbFTP_Path.Text, int.Parse(tbFTP_port.Text));
        }

        /// <summary>
        /// An empty logo path makes Save clear company_logo.
        /// </summary>
        private void btnRemoveLogo_Click(object sender, EventArgs e) {
            logo.Image = null;
            btnRemoveLogo.Enabled = false;
            tbLogoPath.Text = string.Empty;
        }

        /// <summary>
        /// Both a null user record and an exception are reported as "Error Updating". Only a
        /// returned record updates the settings.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e) {
            try {
                var data = Globals.TorberioAPI.GetUser();

                if (data == null) {
                    System.Windows.Forms.MessageBox.Show("Error Updating");
                } else {
                    Globals.settings.UpdateUserInfo(data);
                    MessageBox.Show("Updated");
                }
            } catch (Exception) {
                MessageBox.Show("Error Updating");
            }
        }

        /// <summary>
        /// The update runs synchronously on the UI thread. Update forces the status label to
        /// repaint before the blocking call starts.
        /// </summary>
        private void CallibrateColorBtn_Click(object sender, EventArgs e) {
            this.lblCalibrateStatus.Enabled = false;
            this.lblCalibrateStatus.Text = "Checking for updates...";
            this.Update();
            if (Globals.TorberioAPI.UpdateIni()) {
                this.lblCalibrateStatus.Text = "Files update successfully";
            } else {
                this.lblCalibrateStatus.Text = "Error updating files";
            }
            this.lblCalibrateStatus.Enabled = true;
        }
        /// <summary>
        /// FTPS protocols show the fingerprint field. Any protocol change requires a new connection
        /// test, so Save is disabled until the test passes.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.cbFtpProtocol.Text.Contains("FTPS"))
            {
                this.lblFingerprint.Visible = true;
                this.tbFingerprint.Visible = true;
            } else
            {
                this.lblFingerprint.Visible = false;
                this.tbFingerprint.Visible = false;
            }
            btnCheckConnection.Enabled = true;
            btnSave.Enabled = false;
            lblCheckResult.Text = "";
            btnCheckConnection.Text = "Check Connection";
        }

        /// <summary>
        /// Applies the same fingerprint visibility rule when the storage tab is entered, so the
        /// field matches the current protocol.
        /// </summary>
        private void tabStorage_Enter(object sender, EventArgs e) {
            if (this.cbFtpProtocol.Text.Contains("FTPS"))
            {
                this.lblFingerprint.Visible = true;
                this.tbFingerprint.Visible = true;
            }
            else
            {
                this.lblFingerprint.Visible = false;
                this.tbFingerprint.Visible = false;
            }
        }

        /// <summary>
        /// A new fingerprint invalidates the last test, so Save stays disabled until the connection
        /// is checked again.
        /// </summary>
        private void tbFingerprint_TextChanged(object sender, EventArgs e)
        {
            btnCheckConnection.Enabled = true;
            btnSave.Enabled = false;
            lblCheckResult.Text = "";
            btnCheckConnection.Text = "Check Connection";
        }

        /// <summary>
        /// Marking every key press as handled stops typing into the combo, so only list items can
        /// be chosen.
        /// </summary>
        private void cbFtpProtocol_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Choosing the company name disables the free-text box and marks the form as edited.
        /// </summary>
        private void rbCompanyName_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbCompanyName.Checked)
            {
                this.tbFreeText.Enabled = false;
                btnCancel.Enabled = true;
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Focus moves to the free-text box. If the box is empty, Save stays disabled until text is
        /// typed, and tbFreeText_TextChanged then re-enables it. If the box already has text, the
        /// buttons are left as they are.
        /// </summary>
        private void rbFreeText_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbFreeText.Checked)
            {
                this.tbFreeText.Enabled = true;
                this.ActiveControl = this.tbFreeText;
                if (this.tbFreeText.Text == "")
                {
                    btnSave.Enabled = false;
                    btnCancel.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Any text change, including clearing the box, enables Save and Cancel.
        /// </summary>
        private void tbFreeText_TextChanged(object sender, EventArgs e)
        {
            btnCancel.Enabled = true;
            btnSave.Enabled = true;
        }
    }
    
}
