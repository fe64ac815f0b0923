using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using CyreRel;
using ScansTable;

namespace cyreria
{
    /// <summary>
    /// The main window: a navigation bar and the content panel P that hosts one screen at a time
    /// (Scan, My Scans, Settings) and owns the dialogs the screens open.
    /// </summary>
    public partial class NewMainWindow : Form
    {
        public static Panel P;
        /// <summary>
        /// True while the settings screen has unsaved changes.
        /// </summary>
        public static bool NotYet;
        public static Image ArrowRight_ON = Properties.Resources.fwd;
        public static Image ArrowLeftON = Properties.Resources.rev;

        private Control currentScreen;

        public NewMainWindow()
        {
            InitializeComponent();
            P = pnlContent;
            Globals.MainWindow = this;
            Globals.TopMainPanel = pnlTop;
            if (Globals.IsAdmin)
            {
                this.Text += " (Admin mode)";
            }
        }

        private void NewMainWindow_Shown(object sender, EventArgs e)
        {
            ShowMyScans();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            ShowScan();
        }

        /// <summary>
        /// Scan: the scan screen, which checks the camera drivers and the scans credit and starts
        /// the devices.
        /// </summary>
        public void ShowScan()
        {
            if (!CloseCurrentScreen())
            {
                return;
            }
            Utils.LogInfo("NewMainWindow/ShowScan: open scan");
            formscan scan = new formscan();
            scan.TopLevel = false;
            scan.FormBorderStyle = FormBorderStyle.None;
            scan.Size = P.Size;
            P.Controls.Add(scan);
            currentScreen = scan;
            Globals.currentformscan = scan;
            scan.Show();
            scan.ShowScreen();
        }

        private void btnMyScans_Click(object sender, EventArgs e)
        {
            ShowMyScans();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }

        /// <summary>
        /// My Scans: the scans table of ScansTable, with its own export, e-mail, pair and delete.
        /// </summary>
        public void ShowMyScans()
        {
            if (!CloseCurrentScreen())
            {
                return;
            }
            Utils.LogInfo("NewMainWindow/ShowMyScans: open my scans");
            ElementHost host = new ElementHost();
            host.Dock = DockStyle.Fill;
            host.Child = new MainScansTable();
            P.Controls.Add(host);
            currentScreen = host;
        }

        public void ShowSettings()
        {
            if (!CloseCurrentScreen())
            {
                return;
            }
            Utils.LogInfo("NewMainWindow/ShowSettings: open settings");
            formsettings settings = new formsettings(0, 0);
            settings.TopLevel = false;
            settings.FormBorderStyle = FormBorderStyle.None;
            settings.Dock = DockStyle.Fill;
            P.Controls.Add(settings);
            currentScreen = settings;
            settings.ShowScreen(null);
        }

        /// <summary>
        /// Closes the screen in P. A screen that keeps itself open (settings with unsaved changes
        /// the user goes on editing) stays, and false is returned.
        /// </summary>
        private bool CloseCurrentScreen()
        {
            if (currentScreen == null)
            {
                return true;
            }
            Form form = currentScreen as Form;
            if (form != null)
            {
                bool closed = false;
                // Hidden before it is disposed, so the scan screen's VisibleChanged closes the
                // camera and the Arduino.
                form.FormClosed += (s, args) => { closed = true; form.Hide(); };
                form.Close();
                if (!closed)
                {
                    return false;
                }
                form.Dispose();
            }
            else
            {
                currentScreen.Dispose();
            }
            P.Controls.Remove(currentScreen);
            currentScreen = null;
            return true;
        }

        private void NewMainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The settings screen may keep itself open (unsaved changes), so it is asked before
            // the program shuts down. A scan in progress keeps the window, and its screen, open.
            if (currentScreen is formsettings && !CloseCurrentScreen())
            {
                e.Cancel = true;
                return;
            }
            Globals.SomeFormIsClosing(e);
            if (!e.Cancel && !CloseCurrentScreen())
            {
                e.Cancel = true;
            }
        }
    }
}
