/*
 * Builds the settings window and fills its controls from the shared CyreRel.Globals.settings
 * object. The constructor adjusts the form for feature flags, admin rights, online state and the
 * Sydelor terms flag, selects the requested tab, and then calls Populate. Populate loads company
 * details and logo, then storage (cloud, FTP or none), then result-view options, then proxy
 * settings. Where a stored value is null, several of these steps write defaults back into the
 * shared settings, so opening the window can change those settings in memory. Save and Cancel
 * start disabled, and closing while Cancel is enabled asks for confirmation through a dialog
 * created once in the constructor.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlClient;
using CyreRel;
using log4net;
using System.Net.Mail;

namespace cyreria
{
    public partial class formsettings : Form
    {
        /// <summary>
        /// Created once in the constructor and shown again on each close attempt while Cancel is
        /// enabled, as formsettings_FormClosing does.
        /// </summary>
        private formCancleChanges dialog;
        private IContainer components;
        private TextBox tbCompany;
        private TextBox tbFirstName;
        private TextBox tbLastName;
        private TextBox tbPhone;
        private TextBox tbMail;
        private TextBox tbSite;
        private TextBox tbLogoPath;
        private ComboBox cbFtpProtocol;
        private TextBox tbFTPHostname;
        private TextBox tbFTPUsername;
        private TextBox tbFTPpassword;
        private PictureBox logo;
        private Label label2;
        private TabControl tabControl1;
        private TabPage tabCompanyDetils;
        private TabPage tabStorage;
        private TabPage tabScanOptions;
        private Label label10;
        private Label label7;
        private Label label6;
        private Label label5;
        private Label label3;
        private Label label8;
        private Label label9;
        private Label label16;
        private TextBox tbFTP_port;
        private Label label15;
        private TextBox tbFTP_Path;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label lblCheckResult;
        private Label label20;
        private Label label19;
        private TextBox txtPublicURL;
        private Label label18;
        private Button btnCheckConnection;
        private Button btnRemoveLogo;
        private Button btnSave;
        private Button btnCancel;
        private Button btnSync;
        private TabPage tabCalibration;
        private Label lblCalibrateStatus;
        private Button CallibrateColorBtn;
        private Label label1;
        private Label lblFingerprint;
        private TextBox tbFingerprint;
        private Button btnBrowse;
        private Button btnEditSettings;
        private ComboBox comboJpegQualityZoom;
        private Label lblJpegQualityZoom;
        private Panel pnlExternalStorage;
        private Label label4;
        private Label label21;
        private Label label22;
        private Label label25;
        private Label label24;
        private TextBox tbBucket;
        private ComboBox comboRegion;
        private TextBox tbSecret;
        private TextBox tbAccessKey;
        private Label lblExternalCloudAwsKeyError;
        private Label lblExternalCloudSecretError;
        private Label lblExternalCloudBucketError;
        private ComboBox comboJpegQualityNormal;
        private Label lblJpegQualityNormal;
        private TextBox tbNormalFrameWidth;
        private Label lblNormalFrameHeight;
        private Label lblNormalFrameWidth;
        private TextBox tbNormalFrameHeight;
        private Button btnEditScanDb;
        private Button btnUploaderLinks;
        private TabPage tabPage1;
        private Label label26;
        private Label label23;
        private Button btnFolderPath;
        private TextBox tbFolderPath;
        private TabPage tabRapnet;
        private Label labelRapnetID;
        private TextBox textBoxRapnetID;
        private Label label2RapnetTitle;
        private CheckBox checkBoxRapnet;
        private Button buttonRapnetValidateID;
        private Label ValidateIDLabel;
        private CheckBox EnableProxyCB;
        private Label label34;
        private Panel proxyPanel;
        private Label label27;
        private Label validateProxyLbl;
        private Button ValidateProxy;
        private TextBox ProxyDomainTB;
        private Label label33;
        private CheckBox EnableDomainCB;
        private TextBox ProxyPasswordTB;
        private Label label32;
        private TextBox ProxyUsernameTB;
        private Label label31;
        private TextBox HTTPSPortTB;
        private Label label30;
        private TextBox HTTPPortTB;
        private Label label29;
        private TextBox proxyIPTB;

        private Label label28;
        private TabPage tabSydelor;
        private CheckBox nicanotTermsOfUse;
        private Label label36;
        private Label label35;
        private CheckBox NotificationCB;
        private TabPage tabSydelorProfile;
        private Button btnSydelorBrowse;
        private Button btnSydelorSaveProfile;
        private PictureBox sydelorLogo;
        private Label label37;
        private Label label38;
        private Label label40;
        private Label label41;
        private Label label42;
        private Label label43;
        private TextBox sydelorLastName;
        private TextBox sydelorCompanyName;
        private TextBox sydelorFirstName;
        private TextBox sydelorPhone;
        private TextBox sydelorEmail;
        private TextBox sydelorLogoPath;
        private Button btnSydelorRemoveLogo;
        private ErrorProvider PhoneErrorProvider;
        private ErrorProvider EmailErrorProvider;
        private ErrorProvider CompanyNameErrorProvider;
        private ErrorProvider FirstNameErrorProvider;
        private ErrorProvider LastNameErrorProvider;
        private TextBox adminEmailTxt;
        private Label adminLbl;
        private SplitContainer splitContainer1;
        private Label lblFreeText;
        private Label lblCompanyName;
        private Label lblScanName;
        private Label lblModifyScanLink;
        private RadioButton rbScanName;
        private Label label17;
        private CheckBox cbModifyScanLink;
        private TextBox tbFreeText;
        private RadioButton rbFreeText;
        private RadioButton rbCompanyName;
        private CheckBox chkboxShowMagnify;
        private CheckBox chkboxShowDetailsAndLogo;
        private CheckBox chkboxShowCertificate;
        private CheckBox chkboxShowBack;
        private CheckBox chkboxShowFront;
        private NumericUpDown cropMarginNumber;
        private Label label45;
        private Label label44;
        private CheckBox startAutoCrop;
        private Label label39;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel5;
        private Panel panel4;
        private ComboBox SizecomboBox;
        private CheckBox SizecheckBox;
        private CheckBox G2GcheckBox;
        private Label label48;

        /// <summary>
        /// Display names paired with AwsRegion keys. PopulateStorage adds these to comboRegion in
        /// array order, so index i in the combo box is index i here. The entry at index 0 is also
        /// the fallback when no stored region matches, so reordering the array changes that
        /// fallback.
        /// </summary>
        private ComboboxItem[] RegionItems = new ComboboxItem[] { new ComboboxItem("Asia Pacific (Mumbai)", AwsRegion.APSouth1),
        new ComboboxItem("Asia Pacific (Seoul)", AwsRegion.APNortheast2),
        new ComboboxItem("Asia Pacific (Singapore)", AwsRegion.APSoutheast1),
        new ComboboxItem("Asia Pacific (Sydney)", AwsRegion.APSoutheast2),
        new ComboboxItem("Asia Pacific (Tokyo)", AwsRegion.APNortheast1),
        new ComboboxItem("Canada (Central)", AwsRegion.CACentral1),
        new ComboboxItem("EU (Frankfurt)", AwsRegion.EUCentral1),
        new ComboboxItem("EU (Ireland)", AwsRegion.EUWest1),
        new ComboboxItem("EU (London)", AwsRegion.EUWest2),
        new ComboboxItem("South America (São Paulo)", AwsRegion.SAEast1),
        new ComboboxItem("US East (N. Virginia)", AwsRegion.USEast1),
        new ComboboxItem("US East (Ohio)", AwsRegion.USEast2),
        new ComboboxItem("US West (N. California)", AwsRegion.USWest1),
        new ComboboxItem("US West (Oregon)", AwsRegion.USWest2)};
        private Label manageUsersLbl;
        private Button LocalUsersBtn;
        private ComboBox ChangesComboBox;



        public formsettings(int tab, int M)
        {
            NewMainWindow.NotYet = true;
            this.InitializeComponent();
            // The suffixes are appended in this order, so a public camera in show mode gets "
            // (Public Camera)" followed by " - Show Mode" after the designer title.
            if (CyreRel.Globals.DiacamAPI.GetFeatures(Features.PublicCamera, false))
            {
                this.Text += " (Public Camera)";
            }

            if (CyreRel.Globals.settings.showMode)
            {
                this.Text += " - Show Mode";
            }

                // Attached once here. The handler detaches itself on the first key, so only that
                // first key press clears the loaded password (drawn gray by PopulateStorage), and
                // later keys type normally.
                tbFTPpassword.PreviewKeyDown += new PreviewKeyDownEventHandler(tbFTPpassword_PreviewKeyDown);
            // CenterToScreen centers the form, then setting Top to 0 moves it to the top edge and
            // keeps the horizontal centering.
            this.CenterToScreen();
            this.Top = 0;
            this.dialog = new formCancleChanges();
            // Attached before Populate runs, so Enabled changes made while loading, such as those
            // from ftpControls, also raise Utils.btn_EnabledChanged.
            this.btnCheckConnection.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            this.btnRemoveLogo.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            this.btnSave.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            this.btnCancel.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            this.btnBrowse.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);

            //Proxy connections
            this.ValidateProxy.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            //Rapnet connections
            this.buttonRapnetValidateID.EnabledChanged += new EventHandler(Utils.btn_EnabledChanged);
            // The crop margin input is editable only when the allow_StartAutoCrop feature is on.
            if (!CyreRel.Globals.DiacamAPI.GetFeatures(Features.allow_StartAutoCrop, false))
            {
                this.cropMarginNumber.Enabled = false;
            }
            else
            {
                this.cropMarginNumber.Enabled = true;
            }
            // The sync button is shown only when working offline. When online it keeps its
            // designer visibility.
            if (!CyreRel.Globals.work_Online)
                this.btnSync.Visible = true;


            // These controls appear only for admins. Both JPEG quality combos start at index 17
            // instead of a stored value, and the frame size boxes are filled from the globals.
            if (CyreRel.Utils.CheckAdmin())
            {
                this.btnEditSettings.Visible = true;

                this.lblJpegQualityZoom.Visible = true;
                this.comboJpegQualityZoom.Visible = true;
                this.comboJpegQualityZoom.SelectedIndex = 17;

                this.lblJpegQualityNormal.Visible = true;
                this.comboJpegQualityNormal.Visible = true;
                this.comboJpegQualityNormal.SelectedIndex = 17;

                this.lblNormalFrameWidth.Visible = true;
                this.lblNormalFrameHeight.Visible = true;
                this.tbNormalFrameWidth.Text = CyreRel.Globals.NormalFrameWidth.ToString();
                this.tbNormalFrameHeight.Text = CyreRel.Globals.NormalFrameHeight.ToString();
                this.tbNormalFrameWidth.Visible = true;
                this.tbNormalFrameHeight.Visible = true;

                this.btnEditScanDb.Visible = true;
                this.btnUploaderLinks.Visible = true;

                // A PasswordChar of '\0' shows the text as typed. UseSystemPasswordChar is also
                // cleared on the two other boxes because, when true, it overrides PasswordChar.
                // tbSecret only has PasswordChar changed.
                this.tbSecret.PasswordChar = '\0';
                this.tbFTPpassword.PasswordChar  = '\0';
                this.tbFTPpassword.UseSystemPasswordChar = false;


                this.ProxyPasswordTB.PasswordChar = '\0';
                this.ProxyPasswordTB.UseSystemPasswordChar = false;

            }
            

            // Without the Rapnet feature, the ID box and validate button are disabled while
            // checkBoxRapnet keeps its designer Enabled state. PopulateResultView also leaves it
            // unchecked in that case.
            if (!CyreRel.Globals.DiacamAPI.GetFeatures(Features.Rapnet, false))
            {
                this.buttonRapnetValidateID.Enabled = false;
                this.textBoxRapnetID.Enabled = false;
            } else
            {
                this.checkBoxRapnet.Enabled = true;
                enableRapnetIdControls();
            }

            // The Sydelor tabs are removed before SelectTab(tab) runs, so the tab argument indexes
            // the tabs that remain. An index past the last remaining tab makes SelectTab throw
            // ArgumentOutOfRangeException.
            if (!CyreRel.Globals.settings.agreeSydelorTermsOfUse){
                tabControl1.TabPages.Remove(this.tabSydelorProfile);
                tabControl1.TabPages.Remove(this.tabSydelor);
            }
            // Both start disabled. formsettings_FormClosing treats an enabled Cancel button as
            // pending changes, so a form closed before any edit closes without the confirmation
            // dialog.
            this.btnSave.Enabled = false;
            this.btnCancel.Enabled = false;
            // The fingerprint controls start hidden, even though PopulateStorage may fill
            // tbFingerprint with a stored FTPS fingerprint.
            this.lblFingerprint.Visible = false;
            this.tbFingerprint.Visible = false;
            this.tabControl1.SelectTab(tab);

            panel1.Dock = DockStyle.Fill;


            // Populate runs last, after tab removal, admin setup and handler wiring, so its
            // control updates go through the handlers attached above.
            Populate();
        }

        /// <summary>
        /// The admin check here uses Globals.IsAdmin, not the Utils.CheckAdmin() call in the
        /// constructor. The order matters: PopulateDetailsAndLogo disables rbCompanyName for an
        /// empty company name first, and PopulateResultView never enables that radio button again.
        /// </summary>
        private void Populate()
        {
            if (CyreRel.Globals.IsAdmin)
            {
                ChangesComboBox.Visible = true;

            }

                
            PopulateDetailsAndLogo();
            PopulateStorage();
            PopulateResultView();
            PopulateAppSettings();
            
        }

        /// <summary>
        /// The folder path is always loaded. Proxy fields are filled only when the proxy is
        /// enabled; otherwise they keep their designer text. The domain is loaded only when its
        /// checkbox comes out checked from the stored flag.
        /// </summary>
        private void PopulateAppSettings()
        {
            tbFolderPath.Text = CyreRel.Globals.local_path;

            this.EnableProxyCB.Checked = CyreRel.Globals.settings.ProxyEnable;

            if (CyreRel.Globals.settings.ProxyEnable) 
            {
  
                proxyIPTB.Text = CyreRel.Globals.settings.ProxyIP;
                // Ports are stored as numbers and shown as their ToString text.
                HTTPPortTB.Text = CyreRel.Globals.settings.HTTPProxy.ToString();
                HTTPSPortTB.Text = CyreRel.Globals.settings.HTTPSProxy.ToString();
               

                ProxyUsernameTB.Text = CyreRel.Globals.settings.UsernameProxy;
                ProxyPasswordTB.Text = CyreRel.Globals.settings.PasswordProxy;
                EnableDomainCB.Checked = CyreRel.Globals.settings.ProxyEnableDomain;
                if (EnableDomainCB.Checked)
                    ProxyDomainTB.Text = CyreRel.Globals.settings.ProxyDomain;
            }
        
        }

        /// <summary>
        /// Copies the result-page options, Rapnet, auto-crop, Sydelor and scan-link settings into
        /// their controls. In several cases it shows a value that differs from the stored one, or
        /// disables a control, depending on feature flags and the storage mode.
        /// </summary>
        private void PopulateResultView()
        {
            chkboxShowDetailsAndLogo.Checked = CyreRel.Globals.settings.owner_details;
            chkboxShowFront.Checked = CyreRel.Globals.settings.front;
            chkboxShowBack.Checked = CyreRel.Globals.settings.back;
            chkboxShowCertificate.Checked = CyreRel.Globals.settings.cert;
            // This is inverted: the magnify box is checked when the stored magnify flag is false.
            chkboxShowMagnify.Checked = !CyreRel.Globals.settings.magnify;
            G2GcheckBox.Checked = CyreRel.Globals.settings.FrontView;
            // The stored size enum is used directly as the combo index, so a value of 2 selects
            // the third entry. A value at or past the item count makes SelectedIndex throw
            // ArgumentOutOfRangeException. The same assignment already ran in
            // PopulateDetailsAndLogo.
            int cbIndex=(int)CyreRel.Globals.settings.scan360ViewSize;
            this.SizecomboBox.SelectedIndex = cbIndex;
            // Checked only when both the Rapnet feature and the stored flag are true. The ID text
            // is loaded either way.
            this.checkBoxRapnet.Checked = CyreRel.Globals.DiacamAPI.GetFeatures(Features.Rapnet, false) && CyreRel.Globals.settings.RapnetChecked;
            this.textBoxRapnetID.Text = CyreRel.Globals.settings.RapnetIDNumber;

            // Without the feature the box is shown unchecked. The stored startAutoCrop flag itself
            // is not changed here.
            if (CyreRel.Globals.DiacamAPI.GetFeatures(Features.allow_StartAutoCrop, false))
            {
                startAutoCrop.Checked = CyreRel.Globals.settings.startAutoCrop;
            }
            else
            {
                startAutoCrop.Checked = false;
            }
            // The stored margin is cast to decimal. NumericUpDown.Value throws
            // ArgumentOutOfRangeException if that value falls outside the control's Minimum to
            // Maximum range.
            cropMarginNumber.Value = (decimal)CyreRel.Globals.settings.cropMarginNumber;

            // Both Sydelor handlers are detached while the stored values are loaded, so these
            // programmatic Checked assignments do not run nicanotTermsOfUse_CheckedChanged or
            // NotificationCB_CheckedChanged. Any Checked change made before the handlers are
            // attached again below stays silent.
            this.nicanotTermsOfUse.CheckedChanged -= new System.EventHandler(this.nicanotTermsOfUse_CheckedChanged);
            this.NotificationCB.CheckedChanged -= new System.EventHandler(NotificationCB_CheckedChanged);
            // On a public camera both Sydelor boxes are disabled and keep their designer state
            // instead of the stored values.
            if (!CyreRel.Globals.DiacamAPI.IsPublicCamera)
            {
                this.nicanotTermsOfUse.Checked = CyreRel.Globals.settings.agreeSydelorTermsOfUse;
                this.NotificationCB.Checked = CyreRel.Globals.settings.SydelorSendNotification;
                this.nicanotTermsOfUse.Enabled = true;
                // Notifications can be toggled only while the terms box is checked.
                this.NotificationCB.Enabled = this.nicanotTermsOfUse.Checked;

            }
            else
            {
                this.nicanotTermsOfUse.Enabled = false;
                this.NotificationCB.Enabled = false;
            }
            this.nicanotTermsOfUse.CheckedChanged += new System.EventHandler(this.nicanotTermsOfUse_CheckedChanged);
            this.NotificationCB.CheckedChanged += new System.EventHandler(this.NotificationCB_CheckedChanged);

            // A null free-text option marks scan-link settings that were never set. All four flags
            // are cleared in the shared settings and the text becomes empty, so the null case does
            // not recur on the next open.
            if (CyreRel.Globals.settings.FreeTextScanOption == null)
            {
                CyreRel.Globals.settings.ModifyScanLinkOption = false;
                CyreRel.Globals.settings.ScanNameScanOption = false;
                CyreRel.Globals.settings.CompanyNameScanOption = false;
                CyreRel.Globals.settings.FreeText = false;
                CyreRel.Globals.settings.FreeTextScanOption = "";
            }

            // There are three cases. With cloud storage and link modification on, the first true
            // flag (scan name, then company name, then free text) picks the radio button, and only
            // free text enables the text box. With cloud storage and modification off, the stored
            // choice is still shown but every link control is disabled. Without cloud storage,
            // even the checkbox is disabled and no radio button is set. If no flag is true, no
            // radio button is checked.
            if (CyreRel.Globals.settings.cloud_storage)
            {
                if (CyreRel.Globals.settings.ModifyScanLinkOption)
                {
                    this.cbModifyScanLink.Checked = true;
                    if (CyreRel.Globals.settings.ScanNameScanOption)
                    {
                        this.rbScanName.Checked = true;
                        this.tbFreeText.Enabled = false;
                    }
                    else if (CyreRel.Globals.settings.CompanyNameScanOption)
                    {
                        this.rbCompanyName.Checked = true;
                        this.tbFreeText.Enabled = false;
                    }
                    else if (CyreRel.Globals.settings.FreeText)
                    {
                        this.rbFreeText.Checked = true;
                        // Free text is loaded only in the free-text case; otherwise tbFreeText
                        // keeps its designer text.
                        this.tbFreeText.Text = CyreRel.Globals.settings.FreeTextScanOption;
                        this.tbFreeText.Enabled = true;
                    }

                }
                else
                {
                    this.cbModifyScanLink.Checked = false;
                    this.rbScanName.Enabled = false;
                    this.lblScanName.Enabled = false;
                    this.rbCompanyName.Enabled = false;
                    this.lblCompanyName.Enabled = false;
                    this.rbFreeText.Enabled = false;
                    this.lblFreeText.Enabled = false;
                    this.tbFreeText.Enabled = false;

                    if (CyreRel.Globals.settings.ScanNameScanOption)
                    {
                        this.rbScanName.Checked = true;
                    }
                    else if (CyreRel.Globals.settings.CompanyNameScanOption)
                    {
                        this.rbCompanyName.Checked = true;
                    }
                    else if (CyreRel.Globals.settings.FreeText)
                    {
                        this.rbFreeText.Checked = true;
                        this.tbFreeText.Text = CyreRel.Globals.settings.FreeTextScanOption;
                        this.tbFreeText.Enabled = false;
                    }
                }
            }

            else
            {
                this.cbModifyScanLink.Checked = false;
                this.cbModifyScanLink.Enabled = false;
                this.lblModifyScanLink.Enabled = false;
                this.rbScanName.Enabled = false;
                this.lblScanName.Enabled = false;
                this.rbCompanyName.Enabled = false;
                this.lblCompanyName.Enabled = false;
                this.rbFreeText.Enabled = false;
                this.lblFreeText.Enabled = false;
                this.tbFreeText.Enabled = false;
            }
        }

        /// <summary>
        /// Toggles all FTP inputs and the connection-check button together. Callers set
        /// pnlExternalStorage visibility separately.
        /// </summary>
        private void ftpControls(bool enabled)
        {
            this.cbFtpProtocol.Enabled = enabled;
            this.tbFingerprint.Enabled = enabled;
            this.tbFTPHostname.Enabled = enabled;
            this.tbFTP_port.Enabled = enabled;
            this.tbFTPUsername.Enabled = enabled;
            this.tbFTPpassword.Enabled = enabled;
            this.tbFTP_Path.Enabled = enabled;
            this.txtPublicURL.Enabled = enabled;
            this.btnCheckConnection.Enabled = enabled;
        }
#region panel2

        /// <summary>
        /// Covers only the cloud inputs; the caller sets the panel's visibility.
        /// </summary>
        private void externalCloudControls(bool enabled)
        {
            this.tbAccessKey.Enabled = enabled;
            this.tbSecret.Enabled = enabled;
            this.tbBucket.Enabled = enabled;
            this.comboRegion.Enabled = enabled;
        }

        /// <summary>
        /// The storage mode picks one branch: ExternalCloud wins over external_ftp, and with
        /// neither set all storage inputs are disabled. Show mode is checked afterwards and
        /// overrides that choice. It loads and enables the FTP fields and hides the cloud panel
        /// even when ExternalCloud is set.
        /// </summary>
        private void PopulateStorage()
        {
            if (CyreRel.Globals.settings.ExternalCloud)
            {
                ftpControls(false);
                externalCloudControls(true);
                this.pnlExternalStorage.Visible = true;

                // Items are cleared first so a repeated call does not add the regions twice.
                this.comboRegion.Items.Clear();
                for (int i = 0; i < RegionItems.Length; i++)
                    this.comboRegion.Items.Add(RegionItems[i]);

                // A null access key means the cloud settings were never saved. Defaults are
                // written into the shared settings: region USWest1 and empty strings for the rest.
                if (CyreRel.Globals.settings.ExternalCloudAccessKey == null)
                {
                    CyreRel.Globals.settings.ExternalCloudAccessKey = "";
                    CyreRel.Globals.settings.ExternalCloudSecretAccessKey = "";
                    CyreRel.Globals.settings.ExternalCloudRegion = AwsRegion.USWest1;
                    CyreRel.Globals.settings.ExternalCloudBucket = "";
                    CyreRel.Globals.settings.ExternalCloudBasePath = "";
                }

                this.tbAccessKey.Text = CyreRel.Globals.settings.ExternalCloudAccessKey;
                this.tbSecret.Text = CyreRel.Globals.settings.ExternalCloudSecretAccessKey;
                this.tbBucket.Text = CyreRel.Globals.settings.ExternalCloudBucket;

                try
                {
                    // Index 0 is selected first, so a stored region with no matching entry falls
                    // back to the first item. The loop then selects the entry whose key equals the
                    // stored region and stops at the first match. For example, USWest1 matches at
                    // i = 12, the US West (N. California) entry.
                    this.comboRegion.SelectedIndex=0;
                    AwsRegion ExtRegion = CyreRel.Globals.settings.ExternalCloudRegion;


                    for (int i = 0; i < RegionItems.Length; i++)
                    {
                        if (RegionItems[i].Key.Equals(ExtRegion))
                        {
                            this.comboRegion.SelectedIndex = i;
                            break;
                        }

                    }
                    
                }catch(Exception)
                {
                    this.comboRegion.SelectedIndex = 0;
                }
            }
            else if (CyreRel.Globals.settings.external_ftp)
            {
                this.pnlExternalStorage.Visible = false;
                externalCloudControls(false);
                ftpControls(true);

                // A null protocol is replaced in the shared settings with "FTP" and an empty
                // fingerprint before it is matched.
                if (CyreRel.Globals.settings.ftp_protocol == null)
                {
                    CyreRel.Globals.settings.ftp_protocol = "FTP";
                    CyreRel.Globals.settings.sslFingerprint = "";
                }
                // FindString returns the first item starting with the stored text, ignoring case,
                // or -1 when none does. A result of -1 leaves no protocol selected.
                cbFtpProtocol.SelectedIndex = cbFtpProtocol.FindString(CyreRel.Globals.settings.ftp_protocol);

                // The fingerprint is loaded only when the protocol text contains "FTPS".
                if ((CyreRel.Globals.settings.ftp_protocol).Contains("FTPS"))
                {
                    tbFingerprint.Text = CyreRel.Globals.settings.sslFingerprint;
                }
                this.tbFTPHostname.Text = CyreRel.Globals.settings.ftp_address;
                this.tbFTPUsername.Text = CyreRel.Globals.settings.ftp_username;
                this.tbFTPpassword.Text = CyreRel.Globals.settings.ftp_password;
                this.tbFTP_port.Text = CyreRel.Globals.settings.ftp_Port.ToString();
                this.tbFTP_Path.Text = CyreRel.Globals.settings.ftp_Path;
                this.txtPublicURL.Text = CyreRel.Globals.settings.ftp_PublicURL;
                // Gray marks the password as loaded rather than typed. The first key press clears
                // it and turns it black (see tbFTPpassword_PreviewKeyDown).
                tbFTPpassword.ForeColor = System.Drawing.Color.Gray;
            }
            else
            {
                ftpControls(false);
                this.pnlExternalStorage.Visible = false;
                externalCloudControls(false);
            }



            // Loads the same FTP fields as the external_ftp branch, whichever branch ran above,
            // including applying the same null-protocol defaults.
            if (CyreRel.Globals.settings.showMode)
            {
                this.pnlExternalStorage.Visible = false;
                externalCloudControls(false);
                ftpControls(true);

                if (CyreRel.Globals.settings.ftp_protocol == null)
                {
                    CyreRel.Globals.settings.ftp_protocol = "FTP";
                    CyreRel.Globals.settings.sslFingerprint = "";
                }
                cbFtpProtocol.SelectedIndex = cbFtpProtocol.FindString(CyreRel.Globals.settings.ftp_protocol);

                if ((CyreRel.Globals.settings.ftp_protocol).Contains("FTPS"))
                {
                    tbFingerprint.Text = CyreRel.Globals.settings.sslFingerprint;
                }
                this.tbFTPHostname.Text = CyreRel.Globals.settings.ftp_address;
                this.tbFTPUsername.Text = CyreRel.Globals.settings.ftp_username;
                this.tbFTPpassword.Text = CyreRel.Globals.settings.ftp_password;
                this.tbFTP_port.Text = CyreRel.Globals.settings.ftp_Port.ToString();
                this.tbFTP_Path.Text = CyreRel.Globals.settings.ftp_Path;
                this.txtPublicURL.Text = CyreRel.Globals.settings.ftp_PublicURL;
                tbFTPpassword.ForeColor = System.Drawing.Color.Gray;
                ftpControls(true);
            }

        }
#endregion
        /// <summary>
        /// Fills the contact boxes and loads the logo image. The company-name radio button is
        /// disabled when the stored name is null or empty. The remove-logo button is enabled only
        /// when a stored logo path exists on disk.
        /// </summary>
        private void PopulateDetailsAndLogo()
        {
            this.tbFirstName.Text = CyreRel.Globals.settings.first_name;
            this.tbLastName.Text = CyreRel.Globals.settings.last_name;
            this.tbCompany.Text = CyreRel.Globals.settings.company_name;
            if (String.IsNullOrEmpty(CyreRel.Globals.settings.company_name) || this.tbCompany.Text == "")
            {
                this.rbCompanyName.Enabled = false;
            }
            this.tbPhone.Text = CyreRel.Globals.settings.phone_number;
            this.tbMail.Text = CyreRel.Globals.settings.email;
            this.tbSite.Text = CyreRel.Globals.settings.website;
            this.SizecomboBox.SelectedIndex = (int)CyreRel.Globals.settings.scan360ViewSize;
            if (!String.IsNullOrEmpty(CyreRel.Globals.settings.company_logo))
            {
                // File.Exists checks the stored value as given, so a relative value is resolved
                // against the process's current directory.
                if (File.Exists(CyreRel.Globals.settings.company_logo))
                {
                    String logoDirectory = CyreRel.Globals.settings.company_logo;
                    if (!Path.IsPathRooted(logoDirectory))
                    {
                        // Only the displayed path is joined to local_path. For example, a stored
                        // "logo.png" with local_path "C:\data" shows "C:\data\logo.png", while the
                        // file below is opened by the stored value.
                        logoDirectory = CyreRel.Globals.local_path + "\\" + CyreRel.Globals.settings.company_logo;
                    }
                    this.tbLogoPath.Text = logoDirectory;
                    FileStream fs = new FileStream(CyreRel.Globals.settings.company_logo, FileMode.Open, FileAccess.Read);
                    // Image.FromStream needs its stream to stay open for the image's lifetime.
                    // Copying into a new Bitmap lets the stream be closed while the picture box
                    // keeps the copy.
                    using (Image img = Image.FromStream(fs))
                    {
                        this.logo.Image = new Bitmap(img);
                    }
                    fs.Close();
                    btnRemoveLogo.Enabled = true;
                }
                else
                {
                    btnRemoveLogo.Enabled = false;
                }
            }
            else
            {
                btnRemoveLogo.Enabled = false;
            }
        }



        /// <summary>
        /// Runs on the first key pressed in the FTP password box. It detaches itself, wipes the
        /// gray loaded password and switches to black, so the user types a fresh password from an
        /// empty box.
        /// </summary>
        private void tbFTPpassword_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            tbFTPpassword.PreviewKeyDown -= new PreviewKeyDownEventHandler(tbFTPpassword_PreviewKeyDown);
            tbFTPpassword.Text = "";
            tbFTPpassword.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// An enabled Cancel button means there are unsaved edits. A Cancel result from the dialog
        /// keeps the form open; any other result runs pictureBox11_Click_1 and lets the close
        /// continue.
        /// </summary>
        private void formsettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (btnCancel.Enabled)
            {
             
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                // Called with null sender and arguments, so that handler must not depend on
                // either.
                pictureBox11_Click_1(null, null);
            }

        }

        #region not usedpictureboxes
        /// <summary>
        /// These handlers are empty; clicks on these picture boxes do nothing.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {

        }
        private void pictureBox3_Click(object sender, EventArgs e)
        {

        }
        private void pictureBox5_Click(object sender, EventArgs e)
        {

        }
        private void pictureBox6_Click(object sender, EventArgs e)
        {

        }
        

        #endregion
    }
}
