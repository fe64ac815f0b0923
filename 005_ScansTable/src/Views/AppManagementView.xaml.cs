/*
 * Admin panel that logs the admin out, syncs with the server, edits the scan spin-voltage values
 * kept in application settings, and opens the upload window. It also bulk-deletes scans whose
 * names come from a CSV file. Server sync shows a modeless wait message and calls
 * LoadDataFromServer on the calling thread. It then closes the message and reports the result in a
 * modal box. Bulk delete gathers the matching scans and passes them to BackWorkWindow.
 */
namespace ScansTable.Views {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using CyreRel;
    using Microsoft.Win32;

    public partial class AppManagementView : UserControl    {       
        public AppManagementView()
        {
            InitializeComponent();
            // The spin-voltage boxes start from the saved user settings, and BtnUpdateSpinVolt
            // writes them back.
            tbSpinVolt.Text = CyreRel.Properties.Settings.Default.ScanSpinVolt;
            tbEndScanSpinVolt.Text = CyreRel.Properties.Settings.Default.EndScanSpinVolt;
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            // Logging out clears the admin flag, hides this panel and resets the main window
            // title.
            Globals.IsAdmin = false;
            this.Visibility = Visibility.Hidden;
            Globals.MainWindow.Text = "GalroDor - Sell Your Diamonds Faster";
        }

        private void btnDeltaServerSync_Click(object sender, RoutedEventArgs e)
        {
            Confirm waitConfirm = new Confirm(ConfirmMessageType.Message)
            {
                Header = "Syncing",
                TopMessage = "Syncing With Server"
            };
            // Show, not ShowDialog, so execution continues to the sync while the message is open.
            waitConfirm.Show();
            Confirm confirm = new Confirm(ConfirmMessageType.OkButton)
            {                
                Header = "Syncing"
            };
            bool Done = NewScansDB.LoadDataFromServer();
            waitConfirm.Close();
            if (Done)
            {
                confirm.TopMessage = "Good Sync!";
            }
            else
            {
                confirm.TopMessage = "Error While Syncing";
            }
            confirm.ShowDialog();
        }

        private void btnFullServerSync_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnImageEdit_Click(object sender, RoutedEventArgs e)
        {
            // Raising Click on the settings window's button runs that button's own handlers, so
            // image editing is opened there.
            WindowSettings.btnImageEdit.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void BtnUploadWindow_Click(object sender, RoutedEventArgs e)
        {
            Globals.FormUploading.Show();
        }

        private void BtnUpdateSpinVolt_Click(object sender, RoutedEventArgs e)
        {
            CyreRel.Properties.Settings.Default.ScanSpinVolt = tbSpinVolt.Text;
            CyreRel.Properties.Settings.Default.EndScanSpinVolt = tbEndScanSpinVolt.Text;
            // Without Save, the new values would last only for the current session.
            CyreRel.Properties.Settings.Default.Save();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbSpinVolt.Focus();
        }

        private void BtBrillFix_Click(object sender, RoutedEventArgs e)
        {
            // Bulk delete runs only when both the external FTP and cloud storage flags are on;
            // otherwise the click does nothing.
            if (Globals.settings.external_ftp && Globals.settings.cloud_storage)
            {
                List<NewScan> ScansToDelete = new List<NewScan>();
                List<string> ScansName = new List<string>();
                try
                {
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog() { Filter = "CSV Files|*.csv", CheckFileExists = true, CheckPathExists = true };
                    // ShowDialog returns bool?; it is false when the user cancels, which is logged
                    // like a failed open.
                    if ((bool)openFileDialog.ShowDialog())
                    {
                        List<String> listNames = new List<String>();
                        if (openFileDialog.FileName.Contains(".csv"))
                        {
                            listNames = Utils.csvToList(openFileDialog.FileName);
                            Utils.LogInfo("Scans (" + listNames.Count + ") Names Form CSV: " + string.Join(", ", listNames));
                            listNames.ForEach(excelScan =>
                            {
                                // Each CSV name triggers a new GetScans call and matches names
                                // trimmed and case-insensitively, so " ab12 " matches "AB12". A
                                // name listed twice in the CSV adds its scans twice.
                                NewScansDB.GetScans(null, false, true).Where(dbScan => string.Compare(dbScan.Name.Trim(), excelScan.Trim(), true) == 0).ToList().ForEach(scanToDelete =>
                                {
                                    ScansToDelete.Add(scanToDelete);
                                    ScansName.Add(scanToDelete.Name);
                                });
                            });

                        }
                        else
                        {
                            Utils.LogInfo("NewScan/BulkDelete", "ERROR", "can't open file");
                        }
                    }
                    else
                    {
                        Utils.LogInfo("NewScan/BulkDelete", "ERROR", "can't open file");
                    }
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("NewScan/BulkDelete", "ERROR", "can't open file: " + ex.ToString());
                    new Confirm(ConfirmMessageType.OkButton) { Header = "ERROR", TopMessage = "can't open file" }.ShowDialog();
                }
                // The deletion window opens only when at least one scan matched.
                if (ScansToDelete.Count > 0)
                {
                    BackWorkWindow backWorkWindow = new BackWorkWindow(ScansToDelete);
                    backWorkWindow.Show();
                }
            }
        }
    }
}
