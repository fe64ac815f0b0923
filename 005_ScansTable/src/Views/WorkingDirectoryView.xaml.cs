/*
 * Lets the user move the app's working folder. model holds the edited path and OldDatamodel the
 * saved one, and CheckDiff compares them to enable Save and Cancel and set Globals.SettingsChange.
 * Saving probes write access, may append a GalroDor subfolder, disconnects NewScansDB and copies
 * the old folder to the new one. It then points the log and company logo at the new data folder,
 * stores the path in application settings, and deletes the old folder if its name ends in
 * GalroDor. A failed copy rolls the stored path back.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;
using CyreRel;
using CyreRel.Properties;
using ScansTable.ViewModels;

namespace ScansTable.Views
{
    /// <summary>
    ///     Interaction logic for WorkingDirectoryView.xaml
    /// </summary>
    public partial class WorkingDirectoryView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Both models are constructed with the same argument, and OldDatamodel is reassigned only
        /// at the end of btnSave_Click.
        /// </summary>
        private WorkingDirectoryViewModel model = new WorkingDirectoryViewModel(true);
        private WorkingDirectoryViewModel OldDatamodel = new WorkingDirectoryViewModel(true);
        public WorkingDirectoryView()
        {
            InitializeComponent();
            this.DataContext = this.model;
            tbFolderPath.Text = model.WorkingFolder;
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void CheckDiff()
        {
            bool check;
            // Compares the two model objects with != and writes the one result to both buttons and
            // to Globals.SettingsChange, so all three stay in step.
            this.btnCancel.IsEnabled = this.btnSave.IsEnabled = check = OldDatamodel != this.model;
            Globals.SettingsChange = check;
        }

        private void BtnFolderPathBrowse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                DialogResult result = folderBrowserDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // A cancelled dialog leaves the folder unchanged, but CheckDiff still runs to
                    // refresh the buttons.
                    model.WorkingFolder = folderBrowserDialog.SelectedPath;
                }
                CheckDiff();
  
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            model.WorkingFolder = OldDatamodel.WorkingFolder;
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Confirm LoadingMessage =
            new Confirm(ConfirmMessageType.Message)
            {
                Header = "Saving",
                TopMessage = "Processing... Please wait"
            };
            // An empty box means the default installation folder, which is stored in settings at
            // once without the permission probe.
            if (tbFolderPath.Text == "")
            {
                model.WorkingFolder = Utils.GetDefaultInstallationDir();
                CyreRel.Properties.Settings.Default.WorkingDirectoryPath = model.WorkingFolder;
                CyreRel.Properties.Settings.Default.Save();
            }
            else
            {
                // Permission is probed by creating a file. A folder not already named GalroDor
                // gets that subfolder appended through GenerateDiaCamPath.
                if (checkFolderPermissions(model.WorkingFolder))
                {
                    if (!model.WorkingFolder.EndsWith("GalroDor"))
                    {
                        model.WorkingFolder = Utils.GenerateDiaCamPath(model.WorkingFolder);
                    }
                }
                else
                {
                    Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                    confirm.Header = "Error";
                    confirm.TopMessage = $"The action can't be completed." + Environment.NewLine + " Please check that the current user have the right permissions or choose a different location.";
                    LoadingMessage.Close();
                    confirm.ShowDialog();

                    return;
                }
               
            }

            // Captured before anything is overwritten: it is the copy source, the rollback value
            // and the folder considered for deletion.
            var oldLocation = OldDatamodel.WorkingFolder;

            Globals.local_path = model.WorkingFolder;
            var success = true;
            try
            {
                // The database is disconnected before CopyDirectory copies from the old location
                // to the new one.
                NewScansDB.Disconnect();
                Utils.CopyDirectory(oldLocation, Globals.local_path);
            }
            catch (Exception ex)
            {
                // On a copy failure the stored path and Globals.local_path go back to the old
                // location, and the logo update and old-folder deletion below are skipped.
                success = false;
                Utils.LogInfo($"formsettings/btnSave_Click *** EXCEPTION *** failed to copy data folder {" | exception details: "}{ex}");
                // setting failed to update, rollback
                CyreRel.Properties.Settings.Default.WorkingDirectoryPath = oldLocation;
                CyreRel.Properties.Settings.Default.Save();
                Globals.local_path = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
            }
            // The log is placed in the data subfolder of whichever path is current after the copy
            // attempt, e.g. C:\Work\GalroDor gives C:\Work\GalroDor\data\TorberioLog.log.
            Utils.setLogLocation(Globals.local_path + "\\" + "data" + "\\" + "TorberioLog.log");
            if (success)
                try
                {
                    // Only the logo's file name is kept and joined to the new data folder, e.g.
                    // D:\old\GalroDor\data\logo.png becomes local_path + "/data/logo.png". The
                    // settings are then written to NewScansDB.
                    var fileName = Path.GetFileName(Globals.settings.company_logo);
                    Globals.settings.company_logo = Globals.local_path + "/" + "data" + "/" + fileName;
                    NewScansDB.UpdateSettings(Globals.settings.ToDictionary());

                    // Only folders whose name ends in GalroDor are deleted, so a folder the
                    // user chose directly is left in place.
                    if (oldLocation.EndsWith("GalroDor"))
                    {
                        Utils.DeleteFilesAndFoldersRecursively(oldLocation);
                    }

                }
                catch (Exception ex)
                {
                    // An error in the logo update or the deletion is only logged, and the success
                    // dialog below is still shown.
                    Utils.LogInfo($"formsettings/btnSave_Click *** EXCEPTION *** failed to delete old data folder {" | exception details: "}{ex}");
                }

            Confirm cf = new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Information",
                TopMessage = "Changes Saved Successfully"
            };

            // The edited path is stored and copied into OldDatamodel after the dialog returns, so
            // CheckDiff then compares against the newly saved path.
            CyreRel.Properties.Settings.Default.WorkingDirectoryPath = model.WorkingFolder;
            CyreRel.Properties.Settings.Default.Save();
            cf.ShowDialog();
            OldDatamodel.WorkingFolder = model.WorkingFolder;
            CheckDiff();
        }

        /// <summary>
        /// Tests write access by creating a randomly named file in the folder;
        /// FileOptions.DeleteOnClose removes it when the stream is disposed. Any exception, such as
        /// a missing folder or denied access, is logged and gives false.
        /// </summary>
        private bool checkFolderPermissions(string path, bool throwIfFails = false)
        {
            try
            {
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogInfo($"WorkingDirectory/checkFolderPermissions", "Exception", ex.ToString());
                return false;
            }
        }
    }
}
