namespace cyreria
{
    partial class formsettings
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ChangesComboBox = new System.Windows.Forms.ComboBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.tabCompanyDetils = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.tbCompany = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbFirstName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbLastName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbPhone = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbMail = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbSite = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tbLogoPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnRemoveLogo = new System.Windows.Forms.Button();
            this.logo = new System.Windows.Forms.PictureBox();
            this.tabStorage = new System.Windows.Forms.TabPage();
            this.label11 = new System.Windows.Forms.Label();
            this.cbFtpProtocol = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tbFTPHostname = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tbFTP_port = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tbFTPUsername = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tbFTPpassword = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbFTP_Path = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtPublicURL = new System.Windows.Forms.TextBox();
            this.lblFingerprint = new System.Windows.Forms.Label();
            this.tbFingerprint = new System.Windows.Forms.TextBox();
            this.btnCheckConnection = new System.Windows.Forms.Button();
            this.lblCheckResult = new System.Windows.Forms.Label();
            this.btnSync = new System.Windows.Forms.Button();
            this.pnlExternalStorage = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.tbAccessKey = new System.Windows.Forms.TextBox();
            this.lblExternalCloudAwsKeyError = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.tbSecret = new System.Windows.Forms.TextBox();
            this.lblExternalCloudSecretError = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.tbBucket = new System.Windows.Forms.TextBox();
            this.lblExternalCloudBucketError = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.comboRegion = new System.Windows.Forms.ComboBox();
            this.tabScanOptions = new System.Windows.Forms.TabPage();
            this.chkboxShowDetailsAndLogo = new System.Windows.Forms.CheckBox();
            this.chkboxShowFront = new System.Windows.Forms.CheckBox();
            this.chkboxShowBack = new System.Windows.Forms.CheckBox();
            this.chkboxShowCertificate = new System.Windows.Forms.CheckBox();
            this.chkboxShowMagnify = new System.Windows.Forms.CheckBox();
            this.G2GcheckBox = new System.Windows.Forms.CheckBox();
            this.SizecheckBox = new System.Windows.Forms.CheckBox();
            this.SizecomboBox = new System.Windows.Forms.ComboBox();
            this.startAutoCrop = new System.Windows.Forms.CheckBox();
            this.label44 = new System.Windows.Forms.Label();
            this.cropMarginNumber = new System.Windows.Forms.NumericUpDown();
            this.cbModifyScanLink = new System.Windows.Forms.CheckBox();
            this.lblModifyScanLink = new System.Windows.Forms.Label();
            this.rbScanName = new System.Windows.Forms.RadioButton();
            this.lblScanName = new System.Windows.Forms.Label();
            this.rbCompanyName = new System.Windows.Forms.RadioButton();
            this.lblCompanyName = new System.Windows.Forms.Label();
            this.rbFreeText = new System.Windows.Forms.RadioButton();
            this.lblFreeText = new System.Windows.Forms.Label();
            this.tbFreeText = new System.Windows.Forms.TextBox();
            this.lblJpegQualityZoom = new System.Windows.Forms.Label();
            this.comboJpegQualityZoom = new System.Windows.Forms.ComboBox();
            this.lblJpegQualityNormal = new System.Windows.Forms.Label();
            this.comboJpegQualityNormal = new System.Windows.Forms.ComboBox();
            this.lblNormalFrameWidth = new System.Windows.Forms.Label();
            this.tbNormalFrameWidth = new System.Windows.Forms.TextBox();
            this.lblNormalFrameHeight = new System.Windows.Forms.Label();
            this.tbNormalFrameHeight = new System.Windows.Forms.TextBox();
            this.btnEditSettings = new System.Windows.Forms.Button();
            this.btnEditScanDb = new System.Windows.Forms.Button();
            this.btnUploaderLinks = new System.Windows.Forms.Button();
            this.tabCalibration = new System.Windows.Forms.TabPage();
            this.CallibrateColorBtn = new System.Windows.Forms.Button();
            this.lblCalibrateStatus = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label23 = new System.Windows.Forms.Label();
            this.tbFolderPath = new System.Windows.Forms.TextBox();
            this.btnFolderPath = new System.Windows.Forms.Button();
            this.EnableProxyCB = new System.Windows.Forms.CheckBox();
            this.proxyPanel = new System.Windows.Forms.Panel();
            this.label28 = new System.Windows.Forms.Label();
            this.proxyIPTB = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.HTTPPortTB = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.HTTPSPortTB = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.ProxyUsernameTB = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.ProxyPasswordTB = new System.Windows.Forms.TextBox();
            this.EnableDomainCB = new System.Windows.Forms.CheckBox();
            this.ProxyDomainTB = new System.Windows.Forms.TextBox();
            this.ValidateProxy = new System.Windows.Forms.Button();
            this.LocalUsersBtn = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Label();
            this.adminEmailTxt = new System.Windows.Forms.TextBox();
            this.tabRapnet = new System.Windows.Forms.TabPage();
            this.checkBoxRapnet = new System.Windows.Forms.CheckBox();
            this.labelRapnetID = new System.Windows.Forms.Label();
            this.textBoxRapnetID = new System.Windows.Forms.TextBox();
            this.buttonRapnetValidateID = new System.Windows.Forms.Button();
            this.ValidateIDLabel = new System.Windows.Forms.Label();
            this.tabSydelor = new System.Windows.Forms.TabPage();
            this.nicanotTermsOfUse = new System.Windows.Forms.CheckBox();
            this.NotificationCB = new System.Windows.Forms.CheckBox();
            this.tabSydelorProfile = new System.Windows.Forms.TabPage();
            this.label37 = new System.Windows.Forms.Label();
            this.sydelorFirstName = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.sydelorLastName = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.sydelorCompanyName = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.sydelorEmail = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.sydelorPhone = new System.Windows.Forms.TextBox();
            this.btnSydelorBrowse = new System.Windows.Forms.Button();
            this.btnSydelorRemoveLogo = new System.Windows.Forms.Button();
            this.btnSydelorSaveProfile = new System.Windows.Forms.Button();
            this.EmailErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.CompanyNameErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.FirstNameErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.LastNameErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabCompanyDetils.SuspendLayout();
            this.tabStorage.SuspendLayout();
            this.pnlExternalStorage.SuspendLayout();
            this.tabScanOptions.SuspendLayout();
            this.tabCalibration.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.proxyPanel.SuspendLayout();
            this.tabRapnet.SuspendLayout();
            this.tabSydelor.SuspendLayout();
            this.tabSydelorProfile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cropMarginNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.ChangesComboBox);
            this.panel1.Controls.Add(this.linkLabel1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(780, 620);
            this.panel1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabCompanyDetils);
            this.tabControl1.Controls.Add(this.tabStorage);
            this.tabControl1.Controls.Add(this.tabScanOptions);
            this.tabControl1.Controls.Add(this.tabCalibration);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabRapnet);
            this.tabControl1.Controls.Add(this.tabSydelor);
            this.tabControl1.Controls.Add(this.tabSydelorProfile);
            this.tabControl1.Location = new System.Drawing.Point(10, 10);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Size = new System.Drawing.Size(760, 545);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(560, 570);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(95, 30);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(665, 570);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 30);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.cancel_Click_1);
            this.btnCancel.EnabledChanged += new System.EventHandler(this.btnCancel_EnabledChanged);
            // 
            // ChangesComboBox
            // 
            this.ChangesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ChangesComboBox.Visible = false;
            this.ChangesComboBox.Location = new System.Drawing.Point(10, 575);
            this.ChangesComboBox.Name = "ChangesComboBox";
            this.ChangesComboBox.Size = new System.Drawing.Size(300, 21);
            this.ChangesComboBox.TabIndex = 4;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(330, 578);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(200, 17);
            this.linkLabel1.TabIndex = 135;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Visit our website";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked_1);
            // 
            // tabCompanyDetils
            // 
            this.tabCompanyDetils.Controls.Add(this.label3);
            this.tabCompanyDetils.Controls.Add(this.tbCompany);
            this.tabCompanyDetils.Controls.Add(this.label5);
            this.tabCompanyDetils.Controls.Add(this.tbFirstName);
            this.tabCompanyDetils.Controls.Add(this.label6);
            this.tabCompanyDetils.Controls.Add(this.tbLastName);
            this.tabCompanyDetils.Controls.Add(this.label7);
            this.tabCompanyDetils.Controls.Add(this.tbPhone);
            this.tabCompanyDetils.Controls.Add(this.label8);
            this.tabCompanyDetils.Controls.Add(this.tbMail);
            this.tabCompanyDetils.Controls.Add(this.label9);
            this.tabCompanyDetils.Controls.Add(this.tbSite);
            this.tabCompanyDetils.Controls.Add(this.label10);
            this.tabCompanyDetils.Controls.Add(this.tbLogoPath);
            this.tabCompanyDetils.Controls.Add(this.btnBrowse);
            this.tabCompanyDetils.Controls.Add(this.btnRemoveLogo);
            this.tabCompanyDetils.Controls.Add(this.logo);
            this.tabCompanyDetils.Name = "tabCompanyDetils";
            this.tabCompanyDetils.TabIndex = 5;
            this.tabCompanyDetils.Text = "Company Details";
            this.tabCompanyDetils.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(130, 17);
            this.label3.TabIndex = 6;
            this.label3.Text = "Company name";
            // 
            // tbCompany
            // 
            this.tbCompany.Location = new System.Drawing.Point(160, 20);
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.Size = new System.Drawing.Size(280, 20);
            this.tbCompany.TabIndex = 7;
            this.tbCompany.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(20, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 17);
            this.label5.TabIndex = 8;
            this.label5.Text = "First name";
            // 
            // tbFirstName
            // 
            this.tbFirstName.Location = new System.Drawing.Point(160, 52);
            this.tbFirstName.Name = "tbFirstName";
            this.tbFirstName.Size = new System.Drawing.Size(280, 20);
            this.tbFirstName.TabIndex = 9;
            this.tbFirstName.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(20, 87);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 17);
            this.label6.TabIndex = 10;
            this.label6.Text = "Last name";
            // 
            // tbLastName
            // 
            this.tbLastName.Location = new System.Drawing.Point(160, 84);
            this.tbLastName.Name = "tbLastName";
            this.tbLastName.Size = new System.Drawing.Size(280, 20);
            this.tbLastName.TabIndex = 11;
            this.tbLastName.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(20, 119);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 17);
            this.label7.TabIndex = 12;
            this.label7.Text = "Phone";
            // 
            // tbPhone
            // 
            this.tbPhone.Location = new System.Drawing.Point(160, 116);
            this.tbPhone.Name = "tbPhone";
            this.tbPhone.Size = new System.Drawing.Size(280, 20);
            this.tbPhone.TabIndex = 13;
            this.tbPhone.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(20, 151);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(130, 17);
            this.label8.TabIndex = 14;
            this.label8.Text = "Email";
            // 
            // tbMail
            // 
            this.tbMail.Location = new System.Drawing.Point(160, 148);
            this.tbMail.Name = "tbMail";
            this.tbMail.Size = new System.Drawing.Size(280, 20);
            this.tbMail.TabIndex = 15;
            this.tbMail.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(20, 183);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(130, 17);
            this.label9.TabIndex = 16;
            this.label9.Text = "Website";
            // 
            // tbSite
            // 
            this.tbSite.Location = new System.Drawing.Point(160, 180);
            this.tbSite.Name = "tbSite";
            this.tbSite.Size = new System.Drawing.Size(280, 20);
            this.tbSite.TabIndex = 17;
            this.tbSite.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(20, 215);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(130, 17);
            this.label10.TabIndex = 18;
            this.label10.Text = "Logo";
            // 
            // tbLogoPath
            // 
            this.tbLogoPath.Location = new System.Drawing.Point(160, 212);
            this.tbLogoPath.Name = "tbLogoPath";
            this.tbLogoPath.Size = new System.Drawing.Size(280, 20);
            this.tbLogoPath.TabIndex = 19;
            this.tbLogoPath.TextChanged += new System.EventHandler(this.tbCompany_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(450, 210);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(90, 25);
            this.btnBrowse.TabIndex = 20;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.browseForLogo_Click);
            // 
            // btnRemoveLogo
            // 
            this.btnRemoveLogo.Location = new System.Drawing.Point(550, 210);
            this.btnRemoveLogo.Name = "btnRemoveLogo";
            this.btnRemoveLogo.Size = new System.Drawing.Size(110, 25);
            this.btnRemoveLogo.TabIndex = 21;
            this.btnRemoveLogo.Text = "Remove Logo";
            this.btnRemoveLogo.UseVisualStyleBackColor = true;
            this.btnRemoveLogo.Click += new System.EventHandler(this.btnRemoveLogo_Click);
            // 
            // logo
            // 
            this.logo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.logo.Location = new System.Drawing.Point(160, 250);
            this.logo.Name = "logo";
            this.logo.Size = new System.Drawing.Size(200, 130);
            this.logo.TabIndex = 22;
            // 
            // tabStorage
            // 
            this.tabStorage.Controls.Add(this.label11);
            this.tabStorage.Controls.Add(this.cbFtpProtocol);
            this.tabStorage.Controls.Add(this.label12);
            this.tabStorage.Controls.Add(this.tbFTPHostname);
            this.tabStorage.Controls.Add(this.label13);
            this.tabStorage.Controls.Add(this.tbFTP_port);
            this.tabStorage.Controls.Add(this.label14);
            this.tabStorage.Controls.Add(this.tbFTPUsername);
            this.tabStorage.Controls.Add(this.label15);
            this.tabStorage.Controls.Add(this.tbFTPpassword);
            this.tabStorage.Controls.Add(this.label16);
            this.tabStorage.Controls.Add(this.tbFTP_Path);
            this.tabStorage.Controls.Add(this.label18);
            this.tabStorage.Controls.Add(this.txtPublicURL);
            this.tabStorage.Controls.Add(this.lblFingerprint);
            this.tabStorage.Controls.Add(this.tbFingerprint);
            this.tabStorage.Controls.Add(this.btnCheckConnection);
            this.tabStorage.Controls.Add(this.lblCheckResult);
            this.tabStorage.Controls.Add(this.btnSync);
            this.tabStorage.Controls.Add(this.pnlExternalStorage);
            this.tabStorage.Name = "tabStorage";
            this.tabStorage.TabIndex = 23;
            this.tabStorage.Text = "Storage";
            this.tabStorage.UseVisualStyleBackColor = true;
            this.tabStorage.Enter += new System.EventHandler(this.tabStorage_Enter);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(20, 23);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(130, 17);
            this.label11.TabIndex = 24;
            this.label11.Text = "Protocol";
            // 
            // cbFtpProtocol
            // 
            this.cbFtpProtocol.Items.AddRange(new object[] {
            "FTP",
            "FTPS Explicit",
            "FTPS Implicit"});
            this.cbFtpProtocol.Location = new System.Drawing.Point(160, 20);
            this.cbFtpProtocol.Name = "cbFtpProtocol";
            this.cbFtpProtocol.Size = new System.Drawing.Size(200, 21);
            this.cbFtpProtocol.TabIndex = 25;
            this.cbFtpProtocol.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.cbFtpProtocol.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbFtpProtocol_KeyPress);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(20, 55);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(130, 17);
            this.label12.TabIndex = 26;
            this.label12.Text = "Host";
            // 
            // tbFTPHostname
            // 
            this.tbFTPHostname.Location = new System.Drawing.Point(160, 52);
            this.tbFTPHostname.Name = "tbFTPHostname";
            this.tbFTPHostname.Size = new System.Drawing.Size(280, 20);
            this.tbFTPHostname.TabIndex = 27;
            this.tbFTPHostname.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            this.tbFTPHostname.Leave += new System.EventHandler(this.tbFTPHostname_Leave);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(20, 87);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(130, 17);
            this.label13.TabIndex = 28;
            this.label13.Text = "Port";
            // 
            // tbFTP_port
            // 
            this.tbFTP_port.Location = new System.Drawing.Point(160, 84);
            this.tbFTP_port.Name = "tbFTP_port";
            this.tbFTP_port.Size = new System.Drawing.Size(280, 20);
            this.tbFTP_port.TabIndex = 29;
            this.tbFTP_port.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(20, 119);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(130, 17);
            this.label14.TabIndex = 30;
            this.label14.Text = "User name";
            // 
            // tbFTPUsername
            // 
            this.tbFTPUsername.Location = new System.Drawing.Point(160, 116);
            this.tbFTPUsername.Name = "tbFTPUsername";
            this.tbFTPUsername.Size = new System.Drawing.Size(280, 20);
            this.tbFTPUsername.TabIndex = 31;
            this.tbFTPUsername.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            this.tbFTPUsername.Leave += new System.EventHandler(this.tbFTPUsername_Leave);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(20, 151);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(130, 17);
            this.label15.TabIndex = 32;
            this.label15.Text = "Password";
            // 
            // tbFTPpassword
            // 
            this.tbFTPpassword.PasswordChar = '*';
            this.tbFTPpassword.Location = new System.Drawing.Point(160, 148);
            this.tbFTPpassword.Name = "tbFTPpassword";
            this.tbFTPpassword.Size = new System.Drawing.Size(280, 20);
            this.tbFTPpassword.TabIndex = 33;
            this.tbFTPpassword.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            this.tbFTPpassword.Leave += new System.EventHandler(this.tbFTPpassword_Leave);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(20, 183);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(130, 17);
            this.label16.TabIndex = 34;
            this.label16.Text = "Path";
            // 
            // tbFTP_Path
            // 
            this.tbFTP_Path.Location = new System.Drawing.Point(160, 180);
            this.tbFTP_Path.Name = "tbFTP_Path";
            this.tbFTP_Path.Size = new System.Drawing.Size(280, 20);
            this.tbFTP_Path.TabIndex = 35;
            this.tbFTP_Path.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            this.tbFTP_Path.Leave += new System.EventHandler(this.tbFTP_Path_Leave);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(20, 215);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(130, 17);
            this.label18.TabIndex = 36;
            this.label18.Text = "Public URL";
            // 
            // txtPublicURL
            // 
            this.txtPublicURL.Location = new System.Drawing.Point(160, 212);
            this.txtPublicURL.Name = "txtPublicURL";
            this.txtPublicURL.Size = new System.Drawing.Size(280, 20);
            this.txtPublicURL.TabIndex = 37;
            this.txtPublicURL.TextChanged += new System.EventHandler(this.tbStorage_TextChanged);
            // 
            // lblFingerprint
            // 
            this.lblFingerprint.Location = new System.Drawing.Point(20, 247);
            this.lblFingerprint.Name = "lblFingerprint";
            this.lblFingerprint.Size = new System.Drawing.Size(130, 17);
            this.lblFingerprint.TabIndex = 38;
            this.lblFingerprint.Text = "SSL fingerprint";
            // 
            // tbFingerprint
            // 
            this.tbFingerprint.Location = new System.Drawing.Point(160, 244);
            this.tbFingerprint.Name = "tbFingerprint";
            this.tbFingerprint.Size = new System.Drawing.Size(400, 20);
            this.tbFingerprint.TabIndex = 39;
            this.tbFingerprint.TextChanged += new System.EventHandler(this.tbFingerprint_TextChanged);
            // 
            // btnCheckConnection
            // 
            this.btnCheckConnection.Location = new System.Drawing.Point(160, 276);
            this.btnCheckConnection.Name = "btnCheckConnection";
            this.btnCheckConnection.Size = new System.Drawing.Size(150, 27);
            this.btnCheckConnection.TabIndex = 40;
            this.btnCheckConnection.Text = "Check Connection";
            this.btnCheckConnection.UseVisualStyleBackColor = true;
            this.btnCheckConnection.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblCheckResult
            // 
            this.lblCheckResult.Location = new System.Drawing.Point(320, 281);
            this.lblCheckResult.Name = "lblCheckResult";
            this.lblCheckResult.Size = new System.Drawing.Size(250, 17);
            this.lblCheckResult.TabIndex = 41;
            this.lblCheckResult.Text = "";
            // 
            // btnSync
            // 
            this.btnSync.Visible = false;
            this.btnSync.Location = new System.Drawing.Point(600, 18);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(130, 27);
            this.btnSync.TabIndex = 42;
            this.btnSync.Text = "Sync";
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // pnlExternalStorage
            // 
            this.pnlExternalStorage.Controls.Add(this.label21);
            this.pnlExternalStorage.Controls.Add(this.tbAccessKey);
            this.pnlExternalStorage.Controls.Add(this.lblExternalCloudAwsKeyError);
            this.pnlExternalStorage.Controls.Add(this.label22);
            this.pnlExternalStorage.Controls.Add(this.tbSecret);
            this.pnlExternalStorage.Controls.Add(this.lblExternalCloudSecretError);
            this.pnlExternalStorage.Controls.Add(this.label24);
            this.pnlExternalStorage.Controls.Add(this.tbBucket);
            this.pnlExternalStorage.Controls.Add(this.lblExternalCloudBucketError);
            this.pnlExternalStorage.Controls.Add(this.label25);
            this.pnlExternalStorage.Controls.Add(this.comboRegion);
            this.pnlExternalStorage.Visible = false;
            this.pnlExternalStorage.Location = new System.Drawing.Point(10, 315);
            this.pnlExternalStorage.Name = "pnlExternalStorage";
            this.pnlExternalStorage.Size = new System.Drawing.Size(730, 190);
            this.pnlExternalStorage.TabIndex = 43;
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(10, 13);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(130, 17);
            this.label21.TabIndex = 44;
            this.label21.Text = "Access key";
            // 
            // tbAccessKey
            // 
            this.tbAccessKey.Location = new System.Drawing.Point(150, 10);
            this.tbAccessKey.Name = "tbAccessKey";
            this.tbAccessKey.Size = new System.Drawing.Size(280, 20);
            this.tbAccessKey.TabIndex = 45;
            this.tbAccessKey.TextChanged += new System.EventHandler(this.tbAccessKey_TextChanged);
            // 
            // lblExternalCloudAwsKeyError
            // 
            this.lblExternalCloudAwsKeyError.ForeColor = System.Drawing.Color.Red;
            this.lblExternalCloudAwsKeyError.Visible = false;
            this.lblExternalCloudAwsKeyError.Location = new System.Drawing.Point(440, 13);
            this.lblExternalCloudAwsKeyError.Name = "lblExternalCloudAwsKeyError";
            this.lblExternalCloudAwsKeyError.Size = new System.Drawing.Size(250, 17);
            this.lblExternalCloudAwsKeyError.TabIndex = 46;
            this.lblExternalCloudAwsKeyError.Text = "Access key is mandatory";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(10, 45);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(130, 17);
            this.label22.TabIndex = 47;
            this.label22.Text = "Secret key";
            // 
            // tbSecret
            // 
            this.tbSecret.PasswordChar = '*';
            this.tbSecret.Location = new System.Drawing.Point(150, 42);
            this.tbSecret.Name = "tbSecret";
            this.tbSecret.Size = new System.Drawing.Size(280, 20);
            this.tbSecret.TabIndex = 48;
            this.tbSecret.TextChanged += new System.EventHandler(this.tbSecret_TextChanged);
            // 
            // lblExternalCloudSecretError
            // 
            this.lblExternalCloudSecretError.ForeColor = System.Drawing.Color.Red;
            this.lblExternalCloudSecretError.Visible = false;
            this.lblExternalCloudSecretError.Location = new System.Drawing.Point(440, 45);
            this.lblExternalCloudSecretError.Name = "lblExternalCloudSecretError";
            this.lblExternalCloudSecretError.Size = new System.Drawing.Size(250, 17);
            this.lblExternalCloudSecretError.TabIndex = 49;
            this.lblExternalCloudSecretError.Text = "Secret key is mandatory";
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(10, 77);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(130, 17);
            this.label24.TabIndex = 50;
            this.label24.Text = "Bucket";
            // 
            // tbBucket
            // 
            this.tbBucket.Location = new System.Drawing.Point(150, 74);
            this.tbBucket.Name = "tbBucket";
            this.tbBucket.Size = new System.Drawing.Size(280, 20);
            this.tbBucket.TabIndex = 51;
            this.tbBucket.TextChanged += new System.EventHandler(this.tbBucket_TextChanged);
            // 
            // lblExternalCloudBucketError
            // 
            this.lblExternalCloudBucketError.ForeColor = System.Drawing.Color.Red;
            this.lblExternalCloudBucketError.Visible = false;
            this.lblExternalCloudBucketError.Location = new System.Drawing.Point(440, 77);
            this.lblExternalCloudBucketError.Name = "lblExternalCloudBucketError";
            this.lblExternalCloudBucketError.Size = new System.Drawing.Size(250, 17);
            this.lblExternalCloudBucketError.TabIndex = 52;
            this.lblExternalCloudBucketError.Text = "Bucket is mandatory";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(10, 109);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(130, 17);
            this.label25.TabIndex = 53;
            this.label25.Text = "Region";
            // 
            // comboRegion
            // 
            this.comboRegion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRegion.Location = new System.Drawing.Point(150, 106);
            this.comboRegion.Name = "comboRegion";
            this.comboRegion.Size = new System.Drawing.Size(280, 21);
            this.comboRegion.TabIndex = 54;
            this.comboRegion.SelectedIndexChanged += new System.EventHandler(this.comboRegion_SelectedIndexChanged);
            // 
            // tabScanOptions
            // 
            this.tabScanOptions.Controls.Add(this.chkboxShowDetailsAndLogo);
            this.tabScanOptions.Controls.Add(this.chkboxShowFront);
            this.tabScanOptions.Controls.Add(this.chkboxShowBack);
            this.tabScanOptions.Controls.Add(this.chkboxShowCertificate);
            this.tabScanOptions.Controls.Add(this.chkboxShowMagnify);
            this.tabScanOptions.Controls.Add(this.G2GcheckBox);
            this.tabScanOptions.Controls.Add(this.SizecheckBox);
            this.tabScanOptions.Controls.Add(this.SizecomboBox);
            this.tabScanOptions.Controls.Add(this.startAutoCrop);
            this.tabScanOptions.Controls.Add(this.label44);
            this.tabScanOptions.Controls.Add(this.cropMarginNumber);
            this.tabScanOptions.Controls.Add(this.cbModifyScanLink);
            this.tabScanOptions.Controls.Add(this.lblModifyScanLink);
            this.tabScanOptions.Controls.Add(this.rbScanName);
            this.tabScanOptions.Controls.Add(this.lblScanName);
            this.tabScanOptions.Controls.Add(this.rbCompanyName);
            this.tabScanOptions.Controls.Add(this.lblCompanyName);
            this.tabScanOptions.Controls.Add(this.rbFreeText);
            this.tabScanOptions.Controls.Add(this.lblFreeText);
            this.tabScanOptions.Controls.Add(this.tbFreeText);
            this.tabScanOptions.Controls.Add(this.lblJpegQualityZoom);
            this.tabScanOptions.Controls.Add(this.comboJpegQualityZoom);
            this.tabScanOptions.Controls.Add(this.lblJpegQualityNormal);
            this.tabScanOptions.Controls.Add(this.comboJpegQualityNormal);
            this.tabScanOptions.Controls.Add(this.lblNormalFrameWidth);
            this.tabScanOptions.Controls.Add(this.tbNormalFrameWidth);
            this.tabScanOptions.Controls.Add(this.lblNormalFrameHeight);
            this.tabScanOptions.Controls.Add(this.tbNormalFrameHeight);
            this.tabScanOptions.Controls.Add(this.btnEditSettings);
            this.tabScanOptions.Controls.Add(this.btnEditScanDb);
            this.tabScanOptions.Controls.Add(this.btnUploaderLinks);
            this.tabScanOptions.Name = "tabScanOptions";
            this.tabScanOptions.TabIndex = 55;
            this.tabScanOptions.Text = "Scan Options";
            this.tabScanOptions.UseVisualStyleBackColor = true;
            // 
            // chkboxShowDetailsAndLogo
            // 
            this.chkboxShowDetailsAndLogo.Location = new System.Drawing.Point(20, 20);
            this.chkboxShowDetailsAndLogo.Name = "chkboxShowDetailsAndLogo";
            this.chkboxShowDetailsAndLogo.Size = new System.Drawing.Size(220, 22);
            this.chkboxShowDetailsAndLogo.TabIndex = 56;
            this.chkboxShowDetailsAndLogo.Text = "Show details and logo";
            this.chkboxShowDetailsAndLogo.UseVisualStyleBackColor = true;
            this.chkboxShowDetailsAndLogo.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // chkboxShowFront
            // 
            this.chkboxShowFront.Location = new System.Drawing.Point(20, 48);
            this.chkboxShowFront.Name = "chkboxShowFront";
            this.chkboxShowFront.Size = new System.Drawing.Size(220, 22);
            this.chkboxShowFront.TabIndex = 57;
            this.chkboxShowFront.Text = "Show front";
            this.chkboxShowFront.UseVisualStyleBackColor = true;
            this.chkboxShowFront.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // chkboxShowBack
            // 
            this.chkboxShowBack.Location = new System.Drawing.Point(20, 76);
            this.chkboxShowBack.Name = "chkboxShowBack";
            this.chkboxShowBack.Size = new System.Drawing.Size(220, 22);
            this.chkboxShowBack.TabIndex = 58;
            this.chkboxShowBack.Text = "Show back";
            this.chkboxShowBack.UseVisualStyleBackColor = true;
            this.chkboxShowBack.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // chkboxShowCertificate
            // 
            this.chkboxShowCertificate.Location = new System.Drawing.Point(20, 104);
            this.chkboxShowCertificate.Name = "chkboxShowCertificate";
            this.chkboxShowCertificate.Size = new System.Drawing.Size(220, 22);
            this.chkboxShowCertificate.TabIndex = 59;
            this.chkboxShowCertificate.Text = "Show certificate";
            this.chkboxShowCertificate.UseVisualStyleBackColor = true;
            this.chkboxShowCertificate.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // chkboxShowMagnify
            // 
            this.chkboxShowMagnify.Location = new System.Drawing.Point(20, 132);
            this.chkboxShowMagnify.Name = "chkboxShowMagnify";
            this.chkboxShowMagnify.Size = new System.Drawing.Size(220, 22);
            this.chkboxShowMagnify.TabIndex = 60;
            this.chkboxShowMagnify.Text = "Hide magnify";
            this.chkboxShowMagnify.UseVisualStyleBackColor = true;
            this.chkboxShowMagnify.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // G2GcheckBox
            // 
            this.G2GcheckBox.Location = new System.Drawing.Point(20, 160);
            this.G2GcheckBox.Name = "G2GcheckBox";
            this.G2GcheckBox.Size = new System.Drawing.Size(220, 22);
            this.G2GcheckBox.TabIndex = 61;
            this.G2GcheckBox.Text = "Front view (G2G)";
            this.G2GcheckBox.UseVisualStyleBackColor = true;
            this.G2GcheckBox.CheckedChanged += new System.EventHandler(this.CB_CheckedChanged);
            // 
            // SizecheckBox
            // 
            this.SizecheckBox.Enabled = false;
            this.SizecheckBox.Location = new System.Drawing.Point(20, 190);
            this.SizecheckBox.Name = "SizecheckBox";
            this.SizecheckBox.Size = new System.Drawing.Size(140, 22);
            this.SizecheckBox.TabIndex = 62;
            this.SizecheckBox.Text = "360 view size";
            this.SizecheckBox.UseVisualStyleBackColor = true;
            // 
            // SizecomboBox
            // 
            this.SizecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SizecomboBox.Items.AddRange(new object[] {
            "50%",
            "75%",
            "100%",
            "125%",
            "150%"});
            this.SizecomboBox.Location = new System.Drawing.Point(170, 190);
            this.SizecomboBox.Name = "SizecomboBox";
            this.SizecomboBox.Size = new System.Drawing.Size(100, 21);
            this.SizecomboBox.TabIndex = 63;
            this.SizecomboBox.SelectedIndexChanged += new System.EventHandler(this.SizecomboBox_SelectedIndexChanged);
            // 
            // startAutoCrop
            // 
            this.startAutoCrop.Location = new System.Drawing.Point(20, 225);
            this.startAutoCrop.Name = "startAutoCrop";
            this.startAutoCrop.Size = new System.Drawing.Size(200, 22);
            this.startAutoCrop.TabIndex = 64;
            this.startAutoCrop.Text = "Start with auto crop";
            this.startAutoCrop.UseVisualStyleBackColor = true;
            this.startAutoCrop.CheckedChanged += new System.EventHandler(this.startAutoCrop_CheckedChanged);
            // 
            // label44
            // 
            this.label44.Location = new System.Drawing.Point(20, 258);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(130, 17);
            this.label44.TabIndex = 65;
            this.label44.Text = "Crop margin";
            // 
            // cropMarginNumber
            // 
            this.cropMarginNumber.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.cropMarginNumber.Location = new System.Drawing.Point(170, 255);
            this.cropMarginNumber.Name = "cropMarginNumber";
            this.cropMarginNumber.Size = new System.Drawing.Size(80, 20);
            this.cropMarginNumber.TabIndex = 66;
            this.cropMarginNumber.ValueChanged += new System.EventHandler(this.cropMarginNumber_ValueChanged);
            this.cropMarginNumber.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cropMarginNumber_KeyUp_1);
            // 
            // cbModifyScanLink
            // 
            this.cbModifyScanLink.Location = new System.Drawing.Point(300, 20);
            this.cbModifyScanLink.Name = "cbModifyScanLink";
            this.cbModifyScanLink.Size = new System.Drawing.Size(18, 22);
            this.cbModifyScanLink.TabIndex = 67;
            this.cbModifyScanLink.Text = "";
            this.cbModifyScanLink.UseVisualStyleBackColor = true;
            this.cbModifyScanLink.CheckedChanged += new System.EventHandler(this.cbModifyScanLink_CheckedChanged);
            // 
            // lblModifyScanLink
            // 
            this.lblModifyScanLink.Location = new System.Drawing.Point(320, 23);
            this.lblModifyScanLink.Name = "lblModifyScanLink";
            this.lblModifyScanLink.Size = new System.Drawing.Size(200, 17);
            this.lblModifyScanLink.TabIndex = 68;
            this.lblModifyScanLink.Text = "Modify scan link";
            this.lblModifyScanLink.Click += new System.EventHandler(this.lblModifyScanLink_Click);
            // 
            // rbScanName
            // 
            this.rbScanName.Location = new System.Drawing.Point(320, 50);
            this.rbScanName.Name = "rbScanName";
            this.rbScanName.Size = new System.Drawing.Size(18, 22);
            this.rbScanName.TabIndex = 69;
            this.rbScanName.Text = "";
            this.rbScanName.UseVisualStyleBackColor = true;
            this.rbScanName.CheckedChanged += new System.EventHandler(this.rbScanName_CheckedChanged);
            // 
            // lblScanName
            // 
            this.lblScanName.Location = new System.Drawing.Point(340, 53);
            this.lblScanName.Name = "lblScanName";
            this.lblScanName.Size = new System.Drawing.Size(150, 17);
            this.lblScanName.TabIndex = 70;
            this.lblScanName.Text = "Scan name";
            this.lblScanName.Click += new System.EventHandler(this.lblScanName_Click);
            // 
            // rbCompanyName
            // 
            this.rbCompanyName.Location = new System.Drawing.Point(320, 78);
            this.rbCompanyName.Name = "rbCompanyName";
            this.rbCompanyName.Size = new System.Drawing.Size(18, 22);
            this.rbCompanyName.TabIndex = 71;
            this.rbCompanyName.Text = "";
            this.rbCompanyName.UseVisualStyleBackColor = true;
            this.rbCompanyName.CheckedChanged += new System.EventHandler(this.rbCompanyName_CheckedChanged);
            // 
            // lblCompanyName
            // 
            this.lblCompanyName.Location = new System.Drawing.Point(340, 81);
            this.lblCompanyName.Name = "lblCompanyName";
            this.lblCompanyName.Size = new System.Drawing.Size(150, 17);
            this.lblCompanyName.TabIndex = 72;
            this.lblCompanyName.Text = "Company name";
            this.lblCompanyName.Click += new System.EventHandler(this.lblCompanyName_Click);
            // 
            // rbFreeText
            // 
            this.rbFreeText.Location = new System.Drawing.Point(320, 106);
            this.rbFreeText.Name = "rbFreeText";
            this.rbFreeText.Size = new System.Drawing.Size(18, 22);
            this.rbFreeText.TabIndex = 73;
            this.rbFreeText.Text = "";
            this.rbFreeText.UseVisualStyleBackColor = true;
            this.rbFreeText.CheckedChanged += new System.EventHandler(this.rbFreeText_CheckedChanged);
            // 
            // lblFreeText
            // 
            this.lblFreeText.Location = new System.Drawing.Point(340, 109);
            this.lblFreeText.Name = "lblFreeText";
            this.lblFreeText.Size = new System.Drawing.Size(150, 17);
            this.lblFreeText.TabIndex = 74;
            this.lblFreeText.Text = "Free text";
            this.lblFreeText.Click += new System.EventHandler(this.lblFreeText_Click);
            // 
            // tbFreeText
            // 
            this.tbFreeText.Location = new System.Drawing.Point(340, 134);
            this.tbFreeText.Name = "tbFreeText";
            this.tbFreeText.Size = new System.Drawing.Size(250, 20);
            this.tbFreeText.TabIndex = 75;
            this.tbFreeText.TextChanged += new System.EventHandler(this.tbFreeText_TextChanged);
            this.tbFreeText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbFreeText_KeyPress);
            // 
            // lblJpegQualityZoom
            // 
            this.lblJpegQualityZoom.Visible = false;
            this.lblJpegQualityZoom.Location = new System.Drawing.Point(300, 300);
            this.lblJpegQualityZoom.Name = "lblJpegQualityZoom";
            this.lblJpegQualityZoom.Size = new System.Drawing.Size(160, 17);
            this.lblJpegQualityZoom.TabIndex = 76;
            this.lblJpegQualityZoom.Text = "JPEG quality (zoom)";
            // 
            // comboJpegQualityZoom
            // 
            this.comboJpegQualityZoom.Visible = false;
            this.comboJpegQualityZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboJpegQualityZoom.Items.AddRange(new object[] {
            "0",
            "5",
            "10",
            "15",
            "20",
            "25",
            "30",
            "35",
            "40",
            "45",
            "50",
            "55",
            "60",
            "65",
            "70",
            "75",
            "80",
            "85",
            "90",
            "95",
            "100"});
            this.comboJpegQualityZoom.Location = new System.Drawing.Point(470, 297);
            this.comboJpegQualityZoom.Name = "comboJpegQualityZoom";
            this.comboJpegQualityZoom.Size = new System.Drawing.Size(80, 21);
            this.comboJpegQualityZoom.TabIndex = 77;
            this.comboJpegQualityZoom.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged_1);
            // 
            // lblJpegQualityNormal
            // 
            this.lblJpegQualityNormal.Visible = false;
            this.lblJpegQualityNormal.Location = new System.Drawing.Point(300, 330);
            this.lblJpegQualityNormal.Name = "lblJpegQualityNormal";
            this.lblJpegQualityNormal.Size = new System.Drawing.Size(160, 17);
            this.lblJpegQualityNormal.TabIndex = 78;
            this.lblJpegQualityNormal.Text = "JPEG quality (normal)";
            // 
            // comboJpegQualityNormal
            // 
            this.comboJpegQualityNormal.Visible = false;
            this.comboJpegQualityNormal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboJpegQualityNormal.Items.AddRange(new object[] {
            "0",
            "5",
            "10",
            "15",
            "20",
            "25",
            "30",
            "35",
            "40",
            "45",
            "50",
            "55",
            "60",
            "65",
            "70",
            "75",
            "80",
            "85",
            "90",
            "95",
            "100"});
            this.comboJpegQualityNormal.Location = new System.Drawing.Point(470, 327);
            this.comboJpegQualityNormal.Name = "comboJpegQualityNormal";
            this.comboJpegQualityNormal.Size = new System.Drawing.Size(80, 21);
            this.comboJpegQualityNormal.TabIndex = 79;
            this.comboJpegQualityNormal.SelectedIndexChanged += new System.EventHandler(this.comboJpegQualityNormal_SelectedIndexChanged);
            // 
            // lblNormalFrameWidth
            // 
            this.lblNormalFrameWidth.Visible = false;
            this.lblNormalFrameWidth.Location = new System.Drawing.Point(300, 360);
            this.lblNormalFrameWidth.Name = "lblNormalFrameWidth";
            this.lblNormalFrameWidth.Size = new System.Drawing.Size(160, 17);
            this.lblNormalFrameWidth.TabIndex = 80;
            this.lblNormalFrameWidth.Text = "Normal frame width";
            // 
            // tbNormalFrameWidth
            // 
            this.tbNormalFrameWidth.Visible = false;
            this.tbNormalFrameWidth.Location = new System.Drawing.Point(470, 357);
            this.tbNormalFrameWidth.Name = "tbNormalFrameWidth";
            this.tbNormalFrameWidth.Size = new System.Drawing.Size(80, 20);
            this.tbNormalFrameWidth.TabIndex = 81;
            this.tbNormalFrameWidth.TextChanged += new System.EventHandler(this.tbNormalFrameWidth_TextChanged);
            // 
            // lblNormalFrameHeight
            // 
            this.lblNormalFrameHeight.Visible = false;
            this.lblNormalFrameHeight.Location = new System.Drawing.Point(300, 390);
            this.lblNormalFrameHeight.Name = "lblNormalFrameHeight";
            this.lblNormalFrameHeight.Size = new System.Drawing.Size(160, 17);
            this.lblNormalFrameHeight.TabIndex = 82;
            this.lblNormalFrameHeight.Text = "Normal frame height";
            // 
            // tbNormalFrameHeight
            // 
            this.tbNormalFrameHeight.Visible = false;
            this.tbNormalFrameHeight.ReadOnly = true;
            this.tbNormalFrameHeight.Location = new System.Drawing.Point(470, 387);
            this.tbNormalFrameHeight.Name = "tbNormalFrameHeight";
            this.tbNormalFrameHeight.Size = new System.Drawing.Size(80, 20);
            this.tbNormalFrameHeight.TabIndex = 83;
            // 
            // btnEditSettings
            // 
            this.btnEditSettings.Visible = false;
            this.btnEditSettings.Location = new System.Drawing.Point(20, 430);
            this.btnEditSettings.Name = "btnEditSettings";
            this.btnEditSettings.Size = new System.Drawing.Size(150, 27);
            this.btnEditSettings.TabIndex = 84;
            this.btnEditSettings.Text = "Edit Settings";
            this.btnEditSettings.UseVisualStyleBackColor = true;
            this.btnEditSettings.Click += new System.EventHandler(this.btnEditSettings_Click);
            // 
            // btnEditScanDb
            // 
            this.btnEditScanDb.Visible = false;
            this.btnEditScanDb.Location = new System.Drawing.Point(180, 430);
            this.btnEditScanDb.Name = "btnEditScanDb";
            this.btnEditScanDb.Size = new System.Drawing.Size(150, 27);
            this.btnEditScanDb.TabIndex = 85;
            this.btnEditScanDb.Text = "Sync Scans DB";
            this.btnEditScanDb.UseVisualStyleBackColor = true;
            this.btnEditScanDb.Click += new System.EventHandler(this.btnEditScanDb_Click);
            // 
            // btnUploaderLinks
            // 
            this.btnUploaderLinks.Visible = false;
            this.btnUploaderLinks.Location = new System.Drawing.Point(340, 430);
            this.btnUploaderLinks.Name = "btnUploaderLinks";
            this.btnUploaderLinks.Size = new System.Drawing.Size(150, 27);
            this.btnUploaderLinks.TabIndex = 86;
            this.btnUploaderLinks.Text = "Uploader Links";
            this.btnUploaderLinks.UseVisualStyleBackColor = true;
            this.btnUploaderLinks.Click += new System.EventHandler(this.btnUploaderLinks_Click);
            // 
            // tabCalibration
            // 
            this.tabCalibration.Controls.Add(this.CallibrateColorBtn);
            this.tabCalibration.Controls.Add(this.lblCalibrateStatus);
            this.tabCalibration.Name = "tabCalibration";
            this.tabCalibration.TabIndex = 87;
            this.tabCalibration.Text = "Calibration";
            this.tabCalibration.UseVisualStyleBackColor = true;
            // 
            // CallibrateColorBtn
            // 
            this.CallibrateColorBtn.Location = new System.Drawing.Point(20, 20);
            this.CallibrateColorBtn.Name = "CallibrateColorBtn";
            this.CallibrateColorBtn.Size = new System.Drawing.Size(200, 30);
            this.CallibrateColorBtn.TabIndex = 88;
            this.CallibrateColorBtn.Text = "Update Calibration Files";
            this.CallibrateColorBtn.UseVisualStyleBackColor = true;
            this.CallibrateColorBtn.Click += new System.EventHandler(this.CallibrateColorBtn_Click);
            // 
            // lblCalibrateStatus
            // 
            this.lblCalibrateStatus.Location = new System.Drawing.Point(20, 60);
            this.lblCalibrateStatus.Name = "lblCalibrateStatus";
            this.lblCalibrateStatus.Size = new System.Drawing.Size(400, 17);
            this.lblCalibrateStatus.TabIndex = 89;
            this.lblCalibrateStatus.Text = "";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label23);
            this.tabPage1.Controls.Add(this.tbFolderPath);
            this.tabPage1.Controls.Add(this.btnFolderPath);
            this.tabPage1.Controls.Add(this.EnableProxyCB);
            this.tabPage1.Controls.Add(this.proxyPanel);
            this.tabPage1.Controls.Add(this.ValidateProxy);
            this.tabPage1.Controls.Add(this.LocalUsersBtn);
            this.tabPage1.Controls.Add(this.label26);
            this.tabPage1.Controls.Add(this.adminEmailTxt);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.TabIndex = 90;
            this.tabPage1.Text = "Application";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(20, 23);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(130, 17);
            this.label23.TabIndex = 91;
            this.label23.Text = "Working folder";
            // 
            // tbFolderPath
            // 
            this.tbFolderPath.Location = new System.Drawing.Point(160, 20);
            this.tbFolderPath.Name = "tbFolderPath";
            this.tbFolderPath.Size = new System.Drawing.Size(380, 20);
            this.tbFolderPath.TabIndex = 92;
            this.tbFolderPath.TextChanged += new System.EventHandler(this.tbFolderPath_TextChanged);
            // 
            // btnFolderPath
            // 
            this.btnFolderPath.Location = new System.Drawing.Point(550, 18);
            this.btnFolderPath.Name = "btnFolderPath";
            this.btnFolderPath.Size = new System.Drawing.Size(90, 25);
            this.btnFolderPath.TabIndex = 93;
            this.btnFolderPath.Text = "Browse";
            this.btnFolderPath.UseVisualStyleBackColor = true;
            this.btnFolderPath.Click += new System.EventHandler(this.btnFolderPath_Click);
            // 
            // EnableProxyCB
            // 
            this.EnableProxyCB.Location = new System.Drawing.Point(20, 60);
            this.EnableProxyCB.Name = "EnableProxyCB";
            this.EnableProxyCB.Size = new System.Drawing.Size(200, 22);
            this.EnableProxyCB.TabIndex = 94;
            this.EnableProxyCB.Text = "Enable proxy";
            this.EnableProxyCB.UseVisualStyleBackColor = true;
            this.EnableProxyCB.CheckedChanged += new System.EventHandler(this.EnableProxyCB_CheckedChanged);
            // 
            // proxyPanel
            // 
            this.proxyPanel.Controls.Add(this.label28);
            this.proxyPanel.Controls.Add(this.proxyIPTB);
            this.proxyPanel.Controls.Add(this.label29);
            this.proxyPanel.Controls.Add(this.HTTPPortTB);
            this.proxyPanel.Controls.Add(this.label30);
            this.proxyPanel.Controls.Add(this.HTTPSPortTB);
            this.proxyPanel.Controls.Add(this.label31);
            this.proxyPanel.Controls.Add(this.ProxyUsernameTB);
            this.proxyPanel.Controls.Add(this.label32);
            this.proxyPanel.Controls.Add(this.ProxyPasswordTB);
            this.proxyPanel.Controls.Add(this.EnableDomainCB);
            this.proxyPanel.Controls.Add(this.ProxyDomainTB);
            this.proxyPanel.Enabled = false;
            this.proxyPanel.Location = new System.Drawing.Point(20, 88);
            this.proxyPanel.Name = "proxyPanel";
            this.proxyPanel.Size = new System.Drawing.Size(620, 200);
            this.proxyPanel.TabIndex = 95;
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(0, 8);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(130, 17);
            this.label28.TabIndex = 96;
            this.label28.Text = "Proxy IP";
            // 
            // proxyIPTB
            // 
            this.proxyIPTB.Location = new System.Drawing.Point(140, 5);
            this.proxyIPTB.Name = "proxyIPTB";
            this.proxyIPTB.Size = new System.Drawing.Size(250, 20);
            this.proxyIPTB.TabIndex = 97;
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(0, 38);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(130, 17);
            this.label29.TabIndex = 98;
            this.label29.Text = "HTTP port";
            // 
            // HTTPPortTB
            // 
            this.HTTPPortTB.Location = new System.Drawing.Point(140, 35);
            this.HTTPPortTB.Name = "HTTPPortTB";
            this.HTTPPortTB.Size = new System.Drawing.Size(250, 20);
            this.HTTPPortTB.TabIndex = 99;
            // 
            // label30
            // 
            this.label30.Location = new System.Drawing.Point(0, 68);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(130, 17);
            this.label30.TabIndex = 100;
            this.label30.Text = "HTTPS port";
            // 
            // HTTPSPortTB
            // 
            this.HTTPSPortTB.Location = new System.Drawing.Point(140, 65);
            this.HTTPSPortTB.Name = "HTTPSPortTB";
            this.HTTPSPortTB.Size = new System.Drawing.Size(250, 20);
            this.HTTPSPortTB.TabIndex = 101;
            // 
            // label31
            // 
            this.label31.Location = new System.Drawing.Point(0, 98);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(130, 17);
            this.label31.TabIndex = 102;
            this.label31.Text = "User name";
            // 
            // ProxyUsernameTB
            // 
            this.ProxyUsernameTB.Location = new System.Drawing.Point(140, 95);
            this.ProxyUsernameTB.Name = "ProxyUsernameTB";
            this.ProxyUsernameTB.Size = new System.Drawing.Size(250, 20);
            this.ProxyUsernameTB.TabIndex = 103;
            // 
            // label32
            // 
            this.label32.Location = new System.Drawing.Point(0, 128);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(130, 17);
            this.label32.TabIndex = 104;
            this.label32.Text = "Password";
            // 
            // ProxyPasswordTB
            // 
            this.ProxyPasswordTB.PasswordChar = '*';
            this.ProxyPasswordTB.Location = new System.Drawing.Point(140, 125);
            this.ProxyPasswordTB.Name = "ProxyPasswordTB";
            this.ProxyPasswordTB.Size = new System.Drawing.Size(250, 20);
            this.ProxyPasswordTB.TabIndex = 105;
            // 
            // EnableDomainCB
            // 
            this.EnableDomainCB.Location = new System.Drawing.Point(0, 155);
            this.EnableDomainCB.Name = "EnableDomainCB";
            this.EnableDomainCB.Size = new System.Drawing.Size(130, 22);
            this.EnableDomainCB.TabIndex = 106;
            this.EnableDomainCB.Text = "Domain";
            this.EnableDomainCB.UseVisualStyleBackColor = true;
            this.EnableDomainCB.CheckedChanged += new System.EventHandler(this.EnableDomainCB_CheckedChanged);
            // 
            // ProxyDomainTB
            // 
            this.ProxyDomainTB.Enabled = false;
            this.ProxyDomainTB.Location = new System.Drawing.Point(140, 155);
            this.ProxyDomainTB.Name = "ProxyDomainTB";
            this.ProxyDomainTB.Size = new System.Drawing.Size(250, 20);
            this.ProxyDomainTB.TabIndex = 107;
            // 
            // ValidateProxy
            // 
            this.ValidateProxy.Enabled = false;
            this.ValidateProxy.Location = new System.Drawing.Point(160, 295);
            this.ValidateProxy.Name = "ValidateProxy";
            this.ValidateProxy.Size = new System.Drawing.Size(150, 27);
            this.ValidateProxy.TabIndex = 108;
            this.ValidateProxy.Text = "Validate Proxy";
            this.ValidateProxy.UseVisualStyleBackColor = true;
            this.ValidateProxy.Click += new System.EventHandler(this.ValidateProxy_Click_1);
            // 
            // LocalUsersBtn
            // 
            this.LocalUsersBtn.Location = new System.Drawing.Point(20, 340);
            this.LocalUsersBtn.Name = "LocalUsersBtn";
            this.LocalUsersBtn.Size = new System.Drawing.Size(150, 27);
            this.LocalUsersBtn.TabIndex = 109;
            this.LocalUsersBtn.Text = "Local Users";
            this.LocalUsersBtn.UseVisualStyleBackColor = true;
            this.LocalUsersBtn.Click += new System.EventHandler(this.LocalUsersBtn_Click);
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(20, 388);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(180, 17);
            this.label26.TabIndex = 110;
            this.label26.Text = "Photo services admin e-mail";
            // 
            // adminEmailTxt
            // 
            this.adminEmailTxt.Location = new System.Drawing.Point(210, 385);
            this.adminEmailTxt.Name = "adminEmailTxt";
            this.adminEmailTxt.Size = new System.Drawing.Size(280, 20);
            this.adminEmailTxt.TabIndex = 111;
            this.adminEmailTxt.TextChanged += new System.EventHandler(this.adminEmailTxt_TextChanged);
            // 
            // tabRapnet
            // 
            this.tabRapnet.Controls.Add(this.checkBoxRapnet);
            this.tabRapnet.Controls.Add(this.labelRapnetID);
            this.tabRapnet.Controls.Add(this.textBoxRapnetID);
            this.tabRapnet.Controls.Add(this.buttonRapnetValidateID);
            this.tabRapnet.Controls.Add(this.ValidateIDLabel);
            this.tabRapnet.Name = "tabRapnet";
            this.tabRapnet.TabIndex = 112;
            this.tabRapnet.Text = "Rapnet";
            this.tabRapnet.UseVisualStyleBackColor = true;
            // 
            // checkBoxRapnet
            // 
            this.checkBoxRapnet.Enabled = false;
            this.checkBoxRapnet.Location = new System.Drawing.Point(20, 20);
            this.checkBoxRapnet.Name = "checkBoxRapnet";
            this.checkBoxRapnet.Size = new System.Drawing.Size(200, 22);
            this.checkBoxRapnet.TabIndex = 113;
            this.checkBoxRapnet.Text = "Use Rapnet";
            this.checkBoxRapnet.UseVisualStyleBackColor = true;
            this.checkBoxRapnet.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // labelRapnetID
            // 
            this.labelRapnetID.Location = new System.Drawing.Point(20, 58);
            this.labelRapnetID.Name = "labelRapnetID";
            this.labelRapnetID.Size = new System.Drawing.Size(130, 17);
            this.labelRapnetID.TabIndex = 114;
            this.labelRapnetID.Text = "Rapnet Account ID";
            // 
            // textBoxRapnetID
            // 
            this.textBoxRapnetID.Location = new System.Drawing.Point(160, 55);
            this.textBoxRapnetID.Name = "textBoxRapnetID";
            this.textBoxRapnetID.Size = new System.Drawing.Size(200, 20);
            this.textBoxRapnetID.TabIndex = 115;
            this.textBoxRapnetID.TextChanged += new System.EventHandler(this.textBoxRapnetID_TextChanged);
            this.textBoxRapnetID.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxRapnetID_KeyUp);
            this.textBoxRapnetID.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxRapnetID_Validating);
            // 
            // buttonRapnetValidateID
            // 
            this.buttonRapnetValidateID.Location = new System.Drawing.Point(370, 53);
            this.buttonRapnetValidateID.Name = "buttonRapnetValidateID";
            this.buttonRapnetValidateID.Size = new System.Drawing.Size(100, 25);
            this.buttonRapnetValidateID.TabIndex = 116;
            this.buttonRapnetValidateID.Text = "Validate";
            this.buttonRapnetValidateID.UseVisualStyleBackColor = true;
            this.buttonRapnetValidateID.Click += new System.EventHandler(this.buttonRapnetValidateID_Click);
            // 
            // ValidateIDLabel
            // 
            this.ValidateIDLabel.Location = new System.Drawing.Point(160, 85);
            this.ValidateIDLabel.Name = "ValidateIDLabel";
            this.ValidateIDLabel.Size = new System.Drawing.Size(400, 17);
            this.ValidateIDLabel.TabIndex = 117;
            this.ValidateIDLabel.Text = "";
            // 
            // tabSydelor
            // 
            this.tabSydelor.Controls.Add(this.nicanotTermsOfUse);
            this.tabSydelor.Controls.Add(this.NotificationCB);
            this.tabSydelor.Name = "tabSydelor";
            this.tabSydelor.TabIndex = 118;
            this.tabSydelor.Text = "Photo Services";
            this.tabSydelor.UseVisualStyleBackColor = true;
            // 
            // nicanotTermsOfUse
            // 
            this.nicanotTermsOfUse.Location = new System.Drawing.Point(20, 20);
            this.nicanotTermsOfUse.Name = "nicanotTermsOfUse";
            this.nicanotTermsOfUse.Size = new System.Drawing.Size(300, 22);
            this.nicanotTermsOfUse.TabIndex = 119;
            this.nicanotTermsOfUse.Text = "I agree to the terms of use";
            this.nicanotTermsOfUse.UseVisualStyleBackColor = true;
            this.nicanotTermsOfUse.CheckedChanged += new System.EventHandler(this.nicanotTermsOfUse_CheckedChanged);
            // 
            // NotificationCB
            // 
            this.NotificationCB.Location = new System.Drawing.Point(20, 50);
            this.NotificationCB.Name = "NotificationCB";
            this.NotificationCB.Size = new System.Drawing.Size(300, 22);
            this.NotificationCB.TabIndex = 120;
            this.NotificationCB.Text = "Send notifications";
            this.NotificationCB.UseVisualStyleBackColor = true;
            this.NotificationCB.CheckedChanged += new System.EventHandler(this.NotificationCB_CheckedChanged);
            // 
            // tabSydelorProfile
            // 
            this.tabSydelorProfile.Controls.Add(this.label37);
            this.tabSydelorProfile.Controls.Add(this.sydelorFirstName);
            this.tabSydelorProfile.Controls.Add(this.label38);
            this.tabSydelorProfile.Controls.Add(this.sydelorLastName);
            this.tabSydelorProfile.Controls.Add(this.label40);
            this.tabSydelorProfile.Controls.Add(this.sydelorCompanyName);
            this.tabSydelorProfile.Controls.Add(this.label41);
            this.tabSydelorProfile.Controls.Add(this.sydelorEmail);
            this.tabSydelorProfile.Controls.Add(this.label42);
            this.tabSydelorProfile.Controls.Add(this.sydelorPhone);
            this.tabSydelorProfile.Controls.Add(this.btnSydelorBrowse);
            this.tabSydelorProfile.Controls.Add(this.btnSydelorRemoveLogo);
            this.tabSydelorProfile.Controls.Add(this.btnSydelorSaveProfile);
            this.tabSydelorProfile.Name = "tabSydelorProfile";
            this.tabSydelorProfile.TabIndex = 121;
            this.tabSydelorProfile.Text = "Photo Services Profile";
            this.tabSydelorProfile.UseVisualStyleBackColor = true;
            // 
            // label37
            // 
            this.label37.Location = new System.Drawing.Point(20, 23);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(130, 17);
            this.label37.TabIndex = 122;
            this.label37.Text = "First name";
            // 
            // sydelorFirstName
            // 
            this.sydelorFirstName.Location = new System.Drawing.Point(160, 20);
            this.sydelorFirstName.Name = "sydelorFirstName";
            this.sydelorFirstName.Size = new System.Drawing.Size(280, 20);
            this.sydelorFirstName.TabIndex = 123;
            this.sydelorFirstName.Leave += new System.EventHandler(this.sydelorFirstName_Leave);
            // 
            // label38
            // 
            this.label38.Location = new System.Drawing.Point(20, 55);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(130, 17);
            this.label38.TabIndex = 124;
            this.label38.Text = "Last name";
            // 
            // sydelorLastName
            // 
            this.sydelorLastName.Location = new System.Drawing.Point(160, 52);
            this.sydelorLastName.Name = "sydelorLastName";
            this.sydelorLastName.Size = new System.Drawing.Size(280, 20);
            this.sydelorLastName.TabIndex = 125;
            this.sydelorLastName.Leave += new System.EventHandler(this.sydelorLastName_Leave);
            // 
            // label40
            // 
            this.label40.Location = new System.Drawing.Point(20, 87);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(130, 17);
            this.label40.TabIndex = 126;
            this.label40.Text = "Company name";
            // 
            // sydelorCompanyName
            // 
            this.sydelorCompanyName.Location = new System.Drawing.Point(160, 84);
            this.sydelorCompanyName.Name = "sydelorCompanyName";
            this.sydelorCompanyName.Size = new System.Drawing.Size(280, 20);
            this.sydelorCompanyName.TabIndex = 127;
            this.sydelorCompanyName.Leave += new System.EventHandler(this.sydelorCompanyName_Leave);
            // 
            // label41
            // 
            this.label41.Location = new System.Drawing.Point(20, 119);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(130, 17);
            this.label41.TabIndex = 128;
            this.label41.Text = "Email";
            // 
            // sydelorEmail
            // 
            this.sydelorEmail.Location = new System.Drawing.Point(160, 116);
            this.sydelorEmail.Name = "sydelorEmail";
            this.sydelorEmail.Size = new System.Drawing.Size(280, 20);
            this.sydelorEmail.TabIndex = 129;
            this.sydelorEmail.Leave += new System.EventHandler(this.sydelorEmail_Leave);
            // 
            // label42
            // 
            this.label42.Location = new System.Drawing.Point(20, 151);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(130, 17);
            this.label42.TabIndex = 130;
            this.label42.Text = "Phone";
            // 
            // sydelorPhone
            // 
            this.sydelorPhone.Location = new System.Drawing.Point(160, 148);
            this.sydelorPhone.Name = "sydelorPhone";
            this.sydelorPhone.Size = new System.Drawing.Size(280, 20);
            this.sydelorPhone.TabIndex = 131;
            this.sydelorPhone.Leave += new System.EventHandler(this.sydelorPhone_Leave);
            // 
            // btnSydelorBrowse
            // 
            this.btnSydelorBrowse.Location = new System.Drawing.Point(160, 185);
            this.btnSydelorBrowse.Name = "btnSydelorBrowse";
            this.btnSydelorBrowse.Size = new System.Drawing.Size(90, 25);
            this.btnSydelorBrowse.TabIndex = 132;
            this.btnSydelorBrowse.Text = "Browse";
            this.btnSydelorBrowse.UseVisualStyleBackColor = true;
            this.btnSydelorBrowse.Click += new System.EventHandler(this.btnSydelorBrowse_Click);
            // 
            // btnSydelorRemoveLogo
            // 
            this.btnSydelorRemoveLogo.Location = new System.Drawing.Point(260, 185);
            this.btnSydelorRemoveLogo.Name = "btnSydelorRemoveLogo";
            this.btnSydelorRemoveLogo.Size = new System.Drawing.Size(110, 25);
            this.btnSydelorRemoveLogo.TabIndex = 133;
            this.btnSydelorRemoveLogo.Text = "Remove Logo";
            this.btnSydelorRemoveLogo.UseVisualStyleBackColor = true;
            this.btnSydelorRemoveLogo.Click += new System.EventHandler(this.btnSydelorRemoveLogo_Click);
            // 
            // btnSydelorSaveProfile
            // 
            this.btnSydelorSaveProfile.Location = new System.Drawing.Point(380, 185);
            this.btnSydelorSaveProfile.Name = "btnSydelorSaveProfile";
            this.btnSydelorSaveProfile.Size = new System.Drawing.Size(110, 25);
            this.btnSydelorSaveProfile.TabIndex = 134;
            this.btnSydelorSaveProfile.Text = "Save Profile";
            this.btnSydelorSaveProfile.UseVisualStyleBackColor = true;
            this.btnSydelorSaveProfile.Click += new System.EventHandler(this.btnSydelorSaveProfile_Click);
            // 
            // EmailErrorProvider
            // 
            this.EmailErrorProvider.ContainerControl = this;
            // 
            // CompanyNameErrorProvider
            // 
            this.CompanyNameErrorProvider.ContainerControl = this;
            // 
            // FirstNameErrorProvider
            // 
            this.FirstNameErrorProvider.ContainerControl = this;
            // 
            // LastNameErrorProvider
            // 
            this.LastNameErrorProvider.ContainerControl = this;
            // 
            // formsettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(780, 620);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.Add(this.panel1);
            this.Name = "formsettings";
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.formsettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formsettings_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.cropMarginNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
            this.tabSydelorProfile.ResumeLayout(false);
            this.tabSydelorProfile.PerformLayout();
            this.tabSydelor.ResumeLayout(false);
            this.tabSydelor.PerformLayout();
            this.tabRapnet.ResumeLayout(false);
            this.tabRapnet.PerformLayout();
            this.proxyPanel.ResumeLayout(false);
            this.proxyPanel.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabCalibration.ResumeLayout(false);
            this.tabCalibration.PerformLayout();
            this.tabScanOptions.ResumeLayout(false);
            this.tabScanOptions.PerformLayout();
            this.pnlExternalStorage.ResumeLayout(false);
            this.pnlExternalStorage.PerformLayout();
            this.tabStorage.ResumeLayout(false);
            this.tabStorage.PerformLayout();
            this.tabCompanyDetils.ResumeLayout(false);
            this.tabCompanyDetils.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabControl1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
