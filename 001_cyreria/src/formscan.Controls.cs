/*
 * Builds every control of the scan form in code. InitializeComponent creates, places and wires the
 * controls, and routes repeated setups through the static Setup helpers. The constructor then
 * fills the combo option lists, records two combo box positions, copies the frame setting to
 * Arduino.snaps and creates a one-second timer. The event handlers wired here belong to the
 * partial class formscan.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    public partial class formscan
    {
        /// <summary>
        /// cropTimer is created with this container. secturityTimer is created with new Timer() and
        /// is not added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first: the Location reads below need cbColorFamily and
        /// cbBackground to exist.
        /// </summary>
        public formscan()
        {
            InitializeComponent();

            // The option lists of the colour, family and background combo boxes.
            stoneBackground = new List<string> { "White", "Gray", "Black" };
            fancyStoneColor = new List<string> { "Yellow", "Pink", "Blue" };
            gemStoneColor = new List<string> { "Emerald", "Ruby", "Sapphire" };
            gemStoneBackground = new List<string> { "White" };
            // Point is a struct, so these fields keep copies of the design positions, (350,390)
            // and (350,420), even if the combo boxes move later.
            secondCheckBox = cbColorFamily.Location;
            thirdCheckBox = cbBackground.Location;

            Arduino.snaps = Globals.settings.fps_customValue;

            // A WinForms Timer starts disabled, so ticks every 1000 ms begin only once something
            // enables it.
            secturityTimer = new Timer();
            secturityTimer.Interval = 1000;
            secturityTimer.Tick += new System.EventHandler(secturityTimer_Tick);
        }

        /// <summary>
        /// The SuspendLayout and BeginInit calls at the start pair with the ResumeLayout and
        /// EndInit calls at the end, so layout runs once after every property is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cropTimer = new System.Windows.Forms.Timer(this.components);
            this.pnlScanOptions = new System.Windows.Forms.Panel();
            this.lblSelectStone = new System.Windows.Forms.Label();
            this.pnlFamily = new System.Windows.Forms.Panel();
            this.white_white = new System.Windows.Forms.RadioButton();
            this.fancy_yellow = new System.Windows.Forms.RadioButton();
            this.fancy_pink = new System.Windows.Forms.RadioButton();
            this.fancy_blue = new System.Windows.Forms.RadioButton();
            this.gemstone_emerald = new System.Windows.Forms.RadioButton();
            this.gemstone_ruby = new System.Windows.Forms.RadioButton();
            this.gemstone_sapphire = new System.Windows.Forms.RadioButton();
            this.lblSelectBackground = new System.Windows.Forms.Label();
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.white = new System.Windows.Forms.RadioButton();
            this.gray = new System.Windows.Forms.RadioButton();
            this.black = new System.Windows.Forms.RadioButton();
            this.previewScanImage = new System.Windows.Forms.PictureBox();
            this.stoneSummery = new System.Windows.Forms.Label();
            this.backgroundSummery = new System.Windows.Forms.Label();
            this.cbColor = new System.Windows.Forms.ComboBox();
            this.cbColorFamily = new System.Windows.Forms.ComboBox();
            this.cbBackground = new System.Windows.Forms.ComboBox();
            this.btnApplyIni = new System.Windows.Forms.Button();
            this.blockPanel = new System.Windows.Forms.Panel();
            this.cropTopLine = new System.Windows.Forms.Panel();
            this.cropLeftLine = new System.Windows.Forms.Panel();
            this.cropRightLine = new System.Windows.Forms.Panel();
            this.cropBottomLine = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.lblSelectItem = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblDiamond = new System.Windows.Forms.Label();
            this.lblGemStone = new System.Windows.Forms.Label();
            this.lblRough = new System.Windows.Forms.Label();
            this.lblJewelry = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label35 = new System.Windows.Forms.Label();
            this.button13 = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.NewradioButton1 = new System.Windows.Forms.RadioButton();
            this.NewradioButton2 = new System.Windows.Forms.RadioButton();
            this.NewradioButton3 = new System.Windows.Forms.RadioButton();
            this.NewradioButton4 = new System.Windows.Forms.RadioButton();
            this.NewradioButton5 = new System.Windows.Forms.RadioButton();
            this.NewradioButton6 = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.Type_label = new System.Windows.Forms.Label();
            this.Color_label = new System.Windows.Forms.Label();
            this.OpenCamera = new System.Windows.Forms.Button();
            this.cameraMsgLbl = new System.Windows.Forms.Label();
            this.DisplayWindow = new System.Windows.Forms.PictureBox();
            this.panel13 = new System.Windows.Forms.Panel();
            this.label37 = new System.Windows.Forms.Label();
            this.pbRotateLeft = new System.Windows.Forms.PictureBox();
            this.pbRotateRight = new System.Windows.Forms.PictureBox();
            this.btnCropPlus = new System.Windows.Forms.Button();
            this.btnCropMinus = new System.Windows.Forms.Button();
            this.btnCropUp = new System.Windows.Forms.Button();
            this.btnCropDown = new System.Windows.Forms.Button();
            this.lblCropWidth = new System.Windows.Forms.Label();
            this.lblCropHeight = new System.Windows.Forms.Label();
            this.autoCropToggle = new System.Windows.Forms.CheckBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.lblBrightness = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.tbBrightness = new System.Windows.Forms.TextBox();
            this.button11 = new System.Windows.Forms.Button();
            this.lblSaturation = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.tbSaturation = new System.Windows.Forms.TextBox();
            this.button10 = new System.Windows.Forms.Button();
            this.lblRed = new System.Windows.Forms.Label();
            this.button4 = new System.Windows.Forms.Button();
            this.tbRed = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.lblGreen = new System.Windows.Forms.Label();
            this.button6 = new System.Windows.Forms.Button();
            this.tbGreen = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.lblBlue = new System.Windows.Forms.Label();
            this.button8 = new System.Windows.Forms.Button();
            this.tbBlue = new System.Windows.Forms.TextBox();
            this.button7 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.btnScan = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.pnlScanOptions.SuspendLayout();
            this.pnlFamily.SuspendLayout();
            this.pnlBackground.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewScanImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DisplayWindow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRotateLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRotateRight)).BeginInit();
            this.SuspendLayout();
            // 
            // cropTimer
            // 
            this.cropTimer.Interval = 100;
            this.cropTimer.Tick += new System.EventHandler(this.cropTimer_Tick);
            // 
            // pnlScanOptions
            // 
            this.pnlScanOptions.BackColor = System.Drawing.Color.White;
            this.pnlScanOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlScanOptions.Controls.Add(this.lblSelectStone);
            this.pnlScanOptions.Controls.Add(this.pnlFamily);
            this.pnlScanOptions.Controls.Add(this.lblSelectBackground);
            this.pnlScanOptions.Controls.Add(this.pnlBackground);
            this.pnlScanOptions.Controls.Add(this.previewScanImage);
            this.pnlScanOptions.Controls.Add(this.stoneSummery);
            this.pnlScanOptions.Controls.Add(this.backgroundSummery);
            this.pnlScanOptions.Controls.Add(this.cbColor);
            this.pnlScanOptions.Controls.Add(this.cbColorFamily);
            this.pnlScanOptions.Controls.Add(this.cbBackground);
            this.pnlScanOptions.Controls.Add(this.btnApplyIni);
            this.pnlScanOptions.Location = new System.Drawing.Point(200, 60);
            this.pnlScanOptions.Name = "pnlScanOptions";
            this.pnlScanOptions.Size = new System.Drawing.Size(700, 560);
            this.pnlScanOptions.TabIndex = 0;
            this.pnlScanOptions.Visible = false;
            this.pnlScanOptions.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlScanOptions_Paint);
            // 
            // lblSelectStone
            // 
            this.lblSelectStone.AutoSize = true;
            this.lblSelectStone.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.lblSelectStone.Location = new System.Drawing.Point(10, 10);
            this.lblSelectStone.Name = "lblSelectStone";
            this.lblSelectStone.Text = "1. Select Stone";
            // 
            // pnlFamily
            // 
            this.pnlFamily.Controls.Add(this.white_white);
            this.pnlFamily.Controls.Add(this.fancy_yellow);
            this.pnlFamily.Controls.Add(this.fancy_pink);
            this.pnlFamily.Controls.Add(this.fancy_blue);
            this.pnlFamily.Controls.Add(this.gemstone_emerald);
            this.pnlFamily.Controls.Add(this.gemstone_ruby);
            this.pnlFamily.Controls.Add(this.gemstone_sapphire);
            this.pnlFamily.Location = new System.Drawing.Point(10, 35);
            this.pnlFamily.Name = "pnlFamily";
            this.pnlFamily.Size = new System.Drawing.Size(680, 100);
            this.pnlFamily.TabIndex = 1;
            // 
            // family radios: Name and Tag are the colour family that the settings keep
            // 
            SetupOptionRadio(this.white_white, "white_white", "White", 0);
            SetupOptionRadio(this.fancy_yellow, "fancy_yellow", "Yellow", 1);
            SetupOptionRadio(this.fancy_pink, "fancy_pink", "Pink", 2);
            SetupOptionRadio(this.fancy_blue, "fancy_blue", "Blue", 3);
            SetupOptionRadio(this.gemstone_emerald, "gemstone_emerald", "Emerald", 4);
            SetupOptionRadio(this.gemstone_ruby, "gemstone_ruby", "Ruby", 5);
            SetupOptionRadio(this.gemstone_sapphire, "gemstone_sapphire", "Sapphire", 6);
            this.white_white.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.fancy_yellow.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.fancy_pink.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.fancy_blue.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.gemstone_emerald.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.gemstone_ruby.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            this.gemstone_sapphire.CheckedChanged += new System.EventHandler(this.familyColor_CheckedChanged);
            // 
            // lblSelectBackground
            // 
            this.lblSelectBackground.AutoSize = true;
            this.lblSelectBackground.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.lblSelectBackground.Location = new System.Drawing.Point(10, 145);
            this.lblSelectBackground.Name = "lblSelectBackground";
            this.lblSelectBackground.Text = "2. Select Background";
            // 
            // pnlBackground
            // 
            this.pnlBackground.Controls.Add(this.white);
            this.pnlBackground.Controls.Add(this.gray);
            this.pnlBackground.Controls.Add(this.black);
            this.pnlBackground.Location = new System.Drawing.Point(10, 170);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(680, 100);
            this.pnlBackground.TabIndex = 2;
            // 
            // background radios: Name and Tag are the background that the settings keep
            // 
            SetupOptionRadio(this.white, "white", "White", 0);
            SetupOptionRadio(this.gray, "gray", "Gray", 1);
            SetupOptionRadio(this.black, "black", "Black", 2);
            this.white.Image = global::cyreria.Properties.Resources.White_Background_64X48;
            this.gray.Image = global::cyreria.Properties.Resources.Gray_Background_64X48;
            this.black.Image = global::cyreria.Properties.Resources.Black_Background_64X48;
            this.white.CheckedChanged += new System.EventHandler(this.BackgroundColor_CheckedChanged);
            this.gray.CheckedChanged += new System.EventHandler(this.BackgroundColor_CheckedChanged);
            this.black.CheckedChanged += new System.EventHandler(this.BackgroundColor_CheckedChanged);
            // 
            // previewScanImage
            // 
            this.previewScanImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewScanImage.Location = new System.Drawing.Point(10, 285);
            this.previewScanImage.Name = "previewScanImage";
            this.previewScanImage.Size = new System.Drawing.Size(320, 240);
            this.previewScanImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.previewScanImage.TabStop = false;
            // 
            // stoneSummery
            // 
            this.stoneSummery.AutoSize = true;
            this.stoneSummery.Location = new System.Drawing.Point(350, 290);
            this.stoneSummery.Name = "stoneSummery";
            this.stoneSummery.Text = "Stone :";
            this.stoneSummery.Click += new System.EventHandler(this.stoneSummery_Click);
            // 
            // backgroundSummery
            // 
            this.backgroundSummery.AutoSize = true;
            this.backgroundSummery.Location = new System.Drawing.Point(350, 320);
            this.backgroundSummery.Name = "backgroundSummery";
            this.backgroundSummery.Text = "Background :";
            this.backgroundSummery.Click += new System.EventHandler(this.backgroundSummery_Click);
            // 
            // cbColor
            // 
            this.cbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColor.Items.AddRange(new object[] { "White Stone", "Fancy Color", "Gem Stone" });
            this.cbColor.Location = new System.Drawing.Point(350, 360);
            this.cbColor.Name = "cbColor";
            this.cbColor.Size = new System.Drawing.Size(160, 21);
            this.cbColor.TabIndex = 3;
            this.cbColor.Visible = false;
            this.cbColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            // 
            // cbColorFamily
            // 
            this.cbColorFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColorFamily.Location = new System.Drawing.Point(350, 390);
            this.cbColorFamily.Name = "cbColorFamily";
            this.cbColorFamily.Size = new System.Drawing.Size(160, 21);
            this.cbColorFamily.TabIndex = 4;
            this.cbColorFamily.Visible = false;
            this.cbColorFamily.SelectedIndexChanged += new System.EventHandler(this.cbFancyColor_SelectedIndexChanged);
            // 
            // cbBackground
            // 
            this.cbBackground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBackground.Location = new System.Drawing.Point(350, 420);
            this.cbBackground.Name = "cbBackground";
            this.cbBackground.Size = new System.Drawing.Size(160, 21);
            this.cbBackground.TabIndex = 5;
            this.cbBackground.Visible = false;
            this.cbBackground.SelectedIndexChanged += new System.EventHandler(this.cbBackground_SelectedIndexChanged);
            // 
            // btnApplyIni
            // 
            this.btnApplyIni.Enabled = false;
            this.btnApplyIni.Location = new System.Drawing.Point(350, 480);
            this.btnApplyIni.Name = "btnApplyIni";
            this.btnApplyIni.Size = new System.Drawing.Size(160, 40);
            this.btnApplyIni.TabIndex = 6;
            this.btnApplyIni.Text = "Apply";
            this.btnApplyIni.UseVisualStyleBackColor = true;
            this.btnApplyIni.Click += new System.EventHandler(this.btnApplyIni_Click);
            // 
            // blockPanel
            // 
            this.blockPanel.BackColor = System.Drawing.Color.Gainsboro;
            this.blockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.blockPanel.Name = "blockPanel";
            this.blockPanel.TabIndex = 1;
            this.blockPanel.Visible = false;
            // 
            // crop lines: one-pixel frame drawn over DisplayWindow
            // 
            SetupCropLine(this.cropTopLine, "cropTopLine");
            SetupCropLine(this.cropLeftLine, "cropLeftLine");
            SetupCropLine(this.cropRightLine, "cropRightLine");
            SetupCropLine(this.cropBottomLine, "cropBottomLine");
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.White;
            this.panel9.Controls.Add(this.lblSelectItem);
            this.panel9.Controls.Add(this.pictureBox1);
            this.panel9.Controls.Add(this.pictureBox2);
            this.panel9.Controls.Add(this.pictureBox3);
            this.panel9.Controls.Add(this.pictureBox4);
            this.panel9.Controls.Add(this.lblDiamond);
            this.panel9.Controls.Add(this.lblGemStone);
            this.panel9.Controls.Add(this.lblRough);
            this.panel9.Controls.Add(this.lblJewelry);
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(350, 720);
            this.panel9.TabIndex = 2;
            // 
            // lblSelectItem
            // 
            this.lblSelectItem.AutoSize = true;
            this.lblSelectItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.lblSelectItem.Location = new System.Drawing.Point(10, 10);
            this.lblSelectItem.Name = "lblSelectItem";
            this.lblSelectItem.Text = "Select Item";
            // 
            // pictureBox1-4: the item families
            // 
            SetupItemPicture(this.pictureBox1, "pictureBox1", this.lblDiamond, "Diamond", 20, 50, global::cyreria.Properties.Resources.White_ON_64X48);
            SetupItemPicture(this.pictureBox2, "pictureBox2", this.lblGemStone, "Gem Stone", 180, 50, global::cyreria.Properties.Resources.Emerald_ON_64X48);
            SetupItemPicture(this.pictureBox3, "pictureBox3", this.lblRough, "Rough", 20, 240, global::cyreria.Properties.Resources.Rough_White_ON_64X48);
            SetupItemPicture(this.pictureBox4, "pictureBox4", this.lblJewelry, "Jewelry", 180, 240, global::cyreria.Properties.Resources.Ring_ON);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox3_Click);
            this.pictureBox4.Click += new System.EventHandler(this.pictureBox4_Click_1);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label35);
            this.panel2.Controls.Add(this.button13);
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.groupBox4);
            this.panel2.Controls.Add(this.pictureBox5);
            this.panel2.Controls.Add(this.Type_label);
            this.panel2.Controls.Add(this.Color_label);
            this.panel2.Controls.Add(this.OpenCamera);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(350, 720);
            this.panel2.TabIndex = 3;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.label35.Location = new System.Drawing.Point(10, 12);
            this.label35.Name = "label35";
            this.label35.Text = "Diamond :";
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(240, 8);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(100, 28);
            this.button13.TabIndex = 0;
            this.button13.Text = "Change";
            this.button13.UseVisualStyleBackColor = true;
            this.button13.Click += new System.EventHandler(this.button13_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.NewradioButton1);
            this.groupBox3.Controls.Add(this.NewradioButton2);
            this.groupBox3.Controls.Add(this.NewradioButton3);
            this.groupBox3.Controls.Add(this.NewradioButton4);
            this.groupBox3.Controls.Add(this.NewradioButton5);
            this.groupBox3.Controls.Add(this.NewradioButton6);
            this.groupBox3.Location = new System.Drawing.Point(10, 45);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(330, 235);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " 1. Select Diamond Type";
            // 
            // NewradioButton1-6: the types of the chosen item
            // 
            SetupTypeRadio(this.NewradioButton1, "NewradioButton1", 10, 20);
            SetupTypeRadio(this.NewradioButton2, "NewradioButton2", 115, 20);
            SetupTypeRadio(this.NewradioButton3, "NewradioButton3", 220, 20);
            SetupTypeRadio(this.NewradioButton4, "NewradioButton4", 10, 125);
            SetupTypeRadio(this.NewradioButton5, "NewradioButton5", 115, 125);
            SetupTypeRadio(this.NewradioButton6, "NewradioButton6", 220, 125);
            this.NewradioButton1.Click += new System.EventHandler(this.NewradioButton1_Click);
            this.NewradioButton2.Click += new System.EventHandler(this.NewradioButton1_Click);
            this.NewradioButton3.Click += new System.EventHandler(this.NewradioButton1_Click);
            this.NewradioButton4.Click += new System.EventHandler(this.NewradioButton1_Click);
            this.NewradioButton5.Click += new System.EventHandler(this.NewradioButton1_Click);
            this.NewradioButton6.Click += new System.EventHandler(this.NewradioButton1_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.radioButton2);
            this.groupBox4.Controls.Add(this.radioButton1);
            this.groupBox4.Controls.Add(this.radioButton3);
            this.groupBox4.Location = new System.Drawing.Point(10, 290);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(330, 125);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = " 2. Select Background";
            // 
            // radioButton2 (White), radioButton1 (Gray), radioButton3 (Black)
            // 
            SetupTypeRadio(this.radioButton2, "radioButton2", 10, 20);
            SetupTypeRadio(this.radioButton1, "radioButton1", 115, 20);
            SetupTypeRadio(this.radioButton3, "radioButton3", 220, 20);
            this.radioButton2.Text = "White";
            this.radioButton1.Text = "Gray";
            this.radioButton3.Text = "Black";
            this.radioButton2.Image = global::cyreria.Properties.Resources.White_Background_64X48;
            this.radioButton1.Image = global::cyreria.Properties.Resources.Gray_Background_64X48;
            this.radioButton3.Image = global::cyreria.Properties.Resources.Black_Background_64X48;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // pictureBox5
            // 
            this.pictureBox5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox5.Location = new System.Drawing.Point(10, 425);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(200, 150);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox5.TabStop = false;
            // 
            // Type_label
            // 
            this.Type_label.AutoSize = true;
            this.Type_label.Location = new System.Drawing.Point(220, 440);
            this.Type_label.Name = "Type_label";
            // 
            // Color_label
            // 
            this.Color_label.AutoSize = true;
            this.Color_label.Location = new System.Drawing.Point(220, 470);
            this.Color_label.Name = "Color_label";
            // 
            // OpenCamera
            // 
            this.OpenCamera.Location = new System.Drawing.Point(10, 590);
            this.OpenCamera.Name = "OpenCamera";
            this.OpenCamera.Size = new System.Drawing.Size(330, 45);
            this.OpenCamera.TabIndex = 3;
            this.OpenCamera.Text = "Open Camera";
            this.OpenCamera.UseVisualStyleBackColor = true;
            this.OpenCamera.Click += new System.EventHandler(this.OpenCamera_Click);
            // 
            // cameraMsgLbl
            // 
            this.cameraMsgLbl.Location = new System.Drawing.Point(370, 10);
            this.cameraMsgLbl.Name = "cameraMsgLbl";
            this.cameraMsgLbl.Size = new System.Drawing.Size(640, 32);
            this.cameraMsgLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cameraMsgLbl.Visible = false;
            // 
            // DisplayWindow
            // 
            this.DisplayWindow.BackColor = System.Drawing.Color.Black;
            this.DisplayWindow.Location = new System.Drawing.Point(370, 50);
            this.DisplayWindow.Name = "DisplayWindow";
            this.DisplayWindow.Size = new System.Drawing.Size(640, 480);
            this.DisplayWindow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.DisplayWindow.TabStop = false;
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.label37);
            this.panel13.Controls.Add(this.pbRotateLeft);
            this.panel13.Controls.Add(this.pbRotateRight);
            this.panel13.Location = new System.Drawing.Point(1020, 50);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(95, 90);
            this.panel13.TabIndex = 4;
            this.panel13.Visible = false;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(5, 5);
            this.label37.Name = "label37";
            this.label37.Text = "Rotate";
            this.label37.Visible = false;
            // 
            // pbRotateLeft
            // 
            this.pbRotateLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbRotateLeft.Location = new System.Drawing.Point(5, 30);
            this.pbRotateLeft.Name = "pbRotateLeft";
            this.pbRotateLeft.Size = new System.Drawing.Size(40, 40);
            this.pbRotateLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbRotateLeft.TabStop = false;
            this.pbRotateLeft.Visible = false;
            this.pbRotateLeft.Click += new System.EventHandler(this.pbRotateLeft_Click);
            // 
            // pbRotateRight
            // 
            this.pbRotateRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbRotateRight.Location = new System.Drawing.Point(50, 30);
            this.pbRotateRight.Name = "pbRotateRight";
            this.pbRotateRight.Size = new System.Drawing.Size(40, 40);
            this.pbRotateRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbRotateRight.TabStop = false;
            this.pbRotateRight.Visible = false;
            this.pbRotateRight.Click += new System.EventHandler(this.pbRotateRight_Click);
            // 
            // crop buttons: a click steps once, holding the button down repeats through cropTimer
            // 
            SetupButton(this.btnCropPlus, "btnCropPlus", "+", 370, 540, 40);
            SetupButton(this.btnCropMinus, "btnCropMinus", "-", 415, 540, 40);
            SetupButton(this.btnCropUp, "btnCropUp", "Up", 460, 540, 50);
            SetupButton(this.btnCropDown, "btnCropDown", "Down", 515, 540, 50);
            this.btnCropPlus.Click += new System.EventHandler(this.btnCropPlus_Click);
            this.btnCropPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnCropPlus_MouseDown);
            this.btnCropPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnCropPlus_MouseUp);
            this.btnCropMinus.Click += new System.EventHandler(this.btnCropMinus_Click);
            this.btnCropMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnCropMinus_MouseDown);
            this.btnCropMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnCropMinus_MouseUp);
            this.btnCropUp.Click += new System.EventHandler(this.btnCropUp_Click);
            this.btnCropUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnCropUp_MouseDown);
            this.btnCropUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnCropUp_MouseUp);
            this.btnCropDown.Click += new System.EventHandler(this.btnCropDown_Click);
            this.btnCropDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnCropDown_MouseDown);
            this.btnCropDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnCropDown_MouseUp);
            // 
            // lblCropWidth
            // 
            this.lblCropWidth.AutoSize = true;
            this.lblCropWidth.Location = new System.Drawing.Point(575, 548);
            this.lblCropWidth.Name = "lblCropWidth";
            this.lblCropWidth.Text = "Width:";
            // 
            // lblCropHeight
            // 
            this.lblCropHeight.AutoSize = true;
            this.lblCropHeight.Location = new System.Drawing.Point(680, 548);
            this.lblCropHeight.Name = "lblCropHeight";
            this.lblCropHeight.Text = "Height:";
            // 
            // autoCropToggle
            // 
            this.autoCropToggle.AutoSize = true;
            this.autoCropToggle.Location = new System.Drawing.Point(800, 546);
            this.autoCropToggle.Name = "autoCropToggle";
            this.autoCropToggle.TabIndex = 5;
            this.autoCropToggle.Text = "Auto Crop";
            this.autoCropToggle.UseVisualStyleBackColor = true;
            this.autoCropToggle.CheckedChanged += new System.EventHandler(this.autoCropToggle_CheckedChanged);
            // 
            // panel7: camera adjustments, counted in clicks from the INI values
            // 
            this.panel7.Controls.Add(this.lblBrightness);
            this.panel7.Controls.Add(this.button1);
            this.panel7.Controls.Add(this.tbBrightness);
            this.panel7.Controls.Add(this.button11);
            this.panel7.Controls.Add(this.lblSaturation);
            this.panel7.Controls.Add(this.button2);
            this.panel7.Controls.Add(this.tbSaturation);
            this.panel7.Controls.Add(this.button10);
            this.panel7.Controls.Add(this.lblRed);
            this.panel7.Controls.Add(this.button4);
            this.panel7.Controls.Add(this.tbRed);
            this.panel7.Controls.Add(this.button3);
            this.panel7.Controls.Add(this.lblGreen);
            this.panel7.Controls.Add(this.button6);
            this.panel7.Controls.Add(this.tbGreen);
            this.panel7.Controls.Add(this.button5);
            this.panel7.Controls.Add(this.lblBlue);
            this.panel7.Controls.Add(this.button8);
            this.panel7.Controls.Add(this.tbBlue);
            this.panel7.Controls.Add(this.button7);
            this.panel7.Controls.Add(this.button9);
            this.panel7.Location = new System.Drawing.Point(370, 580);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(640, 110);
            this.panel7.TabIndex = 6;
            this.panel7.Visible = false;
            SetupAdjustment(this.lblBrightness, "lblBrightness", "Brightness", this.button1, "button1", this.tbBrightness, "tbBrightness", this.button11, "button11", 0);
            SetupAdjustment(this.lblSaturation, "lblSaturation", "Saturation", this.button2, "button2", this.tbSaturation, "tbSaturation", this.button10, "button10", 1);
            SetupAdjustment(this.lblRed, "lblRed", "Red", this.button4, "button4", this.tbRed, "tbRed", this.button3, "button3", 2);
            SetupAdjustment(this.lblGreen, "lblGreen", "Green", this.button6, "button6", this.tbGreen, "tbGreen", this.button5, "button5", 3);
            SetupAdjustment(this.lblBlue, "lblBlue", "Blue", this.button8, "button8", this.tbBlue, "tbBlue", this.button7, "button7", 4);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button11.Click += new System.EventHandler(this.button11_Click);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button10.Click += new System.EventHandler(this.button10_Click);
            this.button4.Click += new System.EventHandler(this.button4_Click);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            this.button6.Click += new System.EventHandler(this.button6_Click);
            this.button5.Click += new System.EventHandler(this.button5_Click);
            this.button8.Click += new System.EventHandler(this.button8_Click);
            this.button7.Click += new System.EventHandler(this.button7_Click);
            SetupButton(this.button9, "button9", "Reset", 10, 70, 100);
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // btnScan
            // 
            this.btnScan.Enabled = false;
            this.btnScan.Location = new System.Drawing.Point(1020, 640);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(95, 45);
            this.btnScan.TabIndex = 7;
            this.btnScan.Text = "Next";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // textBox1-4: degrees, angle modifier, divisor and their ratio (debug, hidden)
            // 
            this.textBox1.Location = new System.Drawing.Point(1020, 200);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(95, 20);
            this.textBox1.Visible = false;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox2.Location = new System.Drawing.Point(1020, 225);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(95, 20);
            this.textBox2.Visible = false;
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            this.textBox3.Location = new System.Drawing.Point(1020, 250);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(95, 20);
            this.textBox3.Visible = false;
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBox4.Location = new System.Drawing.Point(1020, 275);
            this.textBox4.Name = "textBox4";
            this.textBox4.ReadOnly = true;
            this.textBox4.Size = new System.Drawing.Size(95, 20);
            this.textBox4.Visible = false;
            // 
            // formscan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1120, 740);
            this.Controls.Add(this.pnlScanOptions);
            this.Controls.Add(this.blockPanel);
            this.Controls.Add(this.cropTopLine);
            this.Controls.Add(this.cropLeftLine);
            this.Controls.Add(this.cropRightLine);
            this.Controls.Add(this.cropBottomLine);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.cameraMsgLbl);
            this.Controls.Add(this.DisplayWindow);
            this.Controls.Add(this.panel13);
            this.Controls.Add(this.btnCropPlus);
            this.Controls.Add(this.btnCropMinus);
            this.Controls.Add(this.btnCropUp);
            this.Controls.Add(this.btnCropDown);
            this.Controls.Add(this.lblCropWidth);
            this.Controls.Add(this.lblCropHeight);
            this.Controls.Add(this.autoCropToggle);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.btnScan);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "formscan";
            this.Text = "Scan";
            this.Load += new System.EventHandler(this.formscan_Load);
            this.Shown += new System.EventHandler(this.formscan_Shown);
            this.VisibleChanged += new System.EventHandler(this.formscan_VisibleChanged);
            this.pnlScanOptions.ResumeLayout(false);
            this.pnlScanOptions.PerformLayout();
            this.pnlFamily.ResumeLayout(false);
            this.pnlBackground.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.panel13.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewScanImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DisplayWindow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRotateLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRotateRight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Lays the button-style radios out in a row 95 px apart, each 90 px wide, leaving a 5 px
        /// gap. Index 6 sits at x=570 and ends at 660, inside the 680 px panel. The image is looked
        /// up by text plus "_OFF_64X48", for example "Ruby_OFF_64X48". The background radios have
        /// their image replaced right after this call.
        /// </summary>
        private static void SetupOptionRadio(RadioButton rb, string name, string text, int index)
        {
            rb.Appearance = Appearance.Button;
            rb.ImageAlign = ContentAlignment.TopCenter;
            rb.TextAlign = ContentAlignment.BottomCenter;
            rb.TextImageRelation = TextImageRelation.ImageAboveText;
            rb.Location = new Point(index * 95, 0);
            rb.Name = name;
            rb.Tag = name;
            rb.Size = new Size(90, 95);
            rb.TabIndex = index;
            rb.Text = text;
            rb.Image = (Bitmap)Properties.Resources.ResourceManager.GetObject(text + "_OFF_64X48");
            rb.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// Sets no Text, Tag, Image or TabIndex. The type radios get those elsewhere, and the
        /// background radios get them right after this call. Positions 10, 115 and 220 with a width
        /// of 100 leave 5 px gaps.
        /// </summary>
        private static void SetupTypeRadio(RadioButton rb, string name, int x, int y)
        {
            rb.Appearance = Appearance.Button;
            rb.ImageAlign = ContentAlignment.TopCenter;
            rb.TextAlign = ContentAlignment.BottomCenter;
            rb.TextImageRelation = TextImageRelation.ImageAboveText;
            rb.Location = new Point(x, y);
            rb.Name = name;
            rb.Size = new Size(100, 98);
            rb.UseVisualStyleBackColor = true;
        }

        private static void SetupItemPicture(PictureBox pb, string name, Label caption, string text, int x, int y, Image image)
        {
            pb.BorderStyle = BorderStyle.FixedSingle;
            pb.Cursor = Cursors.Hand;
            pb.Image = image;
            pb.Location = new Point(x, y);
            pb.Name = name;
            pb.Size = new Size(150, 150);
            pb.SizeMode = PictureBoxSizeMode.CenterImage;
            pb.TabStop = false;
            // The caption goes 155 px below the picture top, 5 px under the 150 px box. Its Name
            // drops spaces, so "Gem Stone" becomes "lblGemStone".
            caption.Location = new Point(x, y + 155);
            caption.Name = "lbl" + text.Replace(" ", "");
            caption.Size = new Size(150, 20);
            caption.Text = text;
            caption.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Each line stays 1x1 and hidden until it is resized and shown.
        /// </summary>
        private static void SetupCropLine(Panel line, string name)
        {
            line.BackColor = Color.Red;
            line.Name = name;
            line.Size = new Size(1, 1);
            line.Visible = false;
        }

        /// <summary>
        /// Every button made here is 30 px high; only the width varies.
        /// </summary>
        private static void SetupButton(Button btn, string name, string text, int x, int y, int width)
        {
            btn.Location = new Point(x, y);
            btn.Name = name;
            btn.Size = new Size(width, 30);
            btn.Text = text;
            btn.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// Each column is 125 px wide. Column 4 (Blue) starts at x=490, its plus button at 570 ends
        /// at 600, inside the 640 px panel. The read-only box starts at "0", so only the buttons
        /// change it.
        /// </summary>
        private static void SetupAdjustment(Label lbl, string lblName, string text, Button minus, string minusName, TextBox tb, string tbName, Button plus, string plusName, int column)
        {
            int x = 10 + column * 125;
            lbl.AutoSize = true;
            lbl.Location = new Point(x, 5);
            lbl.Name = lblName;
            lbl.Text = text;
            SetupButton(minus, minusName, "-", x, 28, 30);
            tb.Location = new Point(x + 35, 33);
            tb.Name = tbName;
            tb.ReadOnly = true;
            tb.Size = new Size(40, 20);
            tb.Text = "0";
            tb.TextAlign = HorizontalAlignment.Center;
            SetupButton(plus, plusName, "+", x + 80, 28, 30);
        }

        private Timer cropTimer;
        private Panel pnlScanOptions;
        private Label lblSelectStone;
        private Panel pnlFamily;
        private RadioButton white_white;
        private RadioButton fancy_yellow;
        private RadioButton fancy_pink;
        private RadioButton fancy_blue;
        private RadioButton gemstone_emerald;
        private RadioButton gemstone_ruby;
        private RadioButton gemstone_sapphire;
        private Label lblSelectBackground;
        private Panel pnlBackground;
        private RadioButton white;
        private RadioButton gray;
        private RadioButton black;
        private PictureBox previewScanImage;
        private Label stoneSummery;
        private Label backgroundSummery;
        private ComboBox cbColor;
        private ComboBox cbColorFamily;
        private ComboBox cbBackground;
        private Button btnApplyIni;
        /// <summary>
        /// Docked to Fill and added to Controls second, so when shown it covers every control
        /// except pnlScanOptions, which was added first and stays above it.
        /// </summary>
        private Panel blockPanel;
        /// <summary>
        /// The crop lines are added to Controls before DisplayWindow, so they draw on top of the
        /// video image.
        /// </summary>
        private Panel cropTopLine;
        private Panel cropLeftLine;
        private Panel cropRightLine;
        private Panel cropBottomLine;
        private Panel panel9;
        private Label lblSelectItem;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private Label lblDiamond;
        private Label lblGemStone;
        private Label lblRough;
        private Label lblJewelry;
        private Panel panel2;
        private Label label35;
        private Button button13;
        private GroupBox groupBox3;
        private RadioButton NewradioButton1;
        private RadioButton NewradioButton2;
        private RadioButton NewradioButton3;
        private RadioButton NewradioButton4;
        private RadioButton NewradioButton5;
        private RadioButton NewradioButton6;
        private GroupBox groupBox4;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private RadioButton radioButton3;
        private PictureBox pictureBox5;
        private Label Type_label;
        private Label Color_label;
        private Button OpenCamera;
        private Label cameraMsgLbl;
        private PictureBox DisplayWindow;
        private Panel panel13;
        private Label label37;
        private PictureBox pbRotateLeft;
        private PictureBox pbRotateRight;
        private Button btnCropPlus;
        private Button btnCropMinus;
        private Button btnCropUp;
        private Button btnCropDown;
        private Label lblCropWidth;
        private Label lblCropHeight;
        private CheckBox autoCropToggle;
        private Panel panel7;
        private Label lblBrightness;
        private Button button1;
        private TextBox tbBrightness;
        private Button button11;
        private Label lblSaturation;
        private Button button2;
        private TextBox tbSaturation;
        private Button button10;
        private Label lblRed;
        private Button button4;
        private TextBox tbRed;
        private Button button3;
        private Label lblGreen;
        private Button button6;
        private TextBox tbGreen;
        private Button button5;
        private Label lblBlue;
        private Button button8;
        private TextBox tbBlue;
        private Button button7;
        private Button button9;
        private Button btnScan;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private TextBox textBox4;
    }
}
