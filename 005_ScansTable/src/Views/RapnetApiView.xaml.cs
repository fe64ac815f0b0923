/*
 * Edits the Rapnet account ID and its enable checkbox, comparing a bound view model with a
 * snapshot of the last saved values to drive Save, Cancel and the validate button. Ticking the
 * checkbox is gated by a Globals.DiacamAPI.GetFeatures check for RapnetV2, which unticks it and
 * shows an error when the check fails. The validate button requires an integer ID, asks RapnetAPI
 * to validate it and records success by adding "Rapnet" to Globals.changes. Save writes both
 * values to Globals.settings, persists them through NewScansDB and rebuilds the snapshot from the
 * model.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for RapnetApiView.xaml
    /// </summary>
    public partial class RapnetApiView : UserControl
    {
        private RapnetApiViewModel model = new RapnetApiViewModel(true);
        /// <summary>
        /// Snapshot built with a false flag, unlike model, and then given the two compared values
        /// from model in the constructor.
        /// </summary>
        private RapnetApiViewModel OldDatamodel = new RapnetApiViewModel(false);

        public RapnetApiView()
        {
            InitializeComponent();

            this.DataContext = model;
            OldDatamodel.RapnetChecked  = model.RapnetChecked;
            OldDatamodel.RapnetIDNumber = model.RapnetIDNumber;
        }

        private void CheckDiff()
        {
            var change = (OldDatamodel != model);
            bool change2;
            // A difference enables Cancel, validate and Save together and sets
            // Globals.SettingsChange; no difference disables all three and clears it.
            btnCancel.IsEnabled = btnRapnet.IsEnabled = change2 =change;
            btnSave.IsEnabled = Globals.SettingsChange =change2;
            
        }
        private void ValueChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void enableSaveCancelBtn(bool value)
        {
            btnCancel.IsEnabled= btnSave.IsEnabled = value;
        }

        private void ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckDiff();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.RapnetIDNumber = OldDatamodel.RapnetIDNumber;
            model.RapnetChecked = OldDatamodel.RapnetChecked;
            // Restores the values and disables buttons directly instead of calling CheckDiff,
            // leaving Globals.SettingsChange as it was.
            btnRapnet.IsEnabled = false;
            enableSaveCancelBtn(false);
        }

        private void btnRapnet_Click(object sender, RoutedEventArgs e)
        {
            ValidateIDLabel.Foreground=Brushes.Black;
            ValidateIDLabel.Text = "";
           
            var rapnetId = tbRapnetID.Text;

            if(string.IsNullOrWhiteSpace(rapnetId))
            {
                ValidateIDLabel.Foreground = Brushes.Red;
                ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
                Globals.changes.Remove("Rapnet");
                return;
            }

            int rapnetIdN = 0;
            // Blank or non-integer IDs, such as "12a", fail before any API call and remove
            // "Rapnet" from Globals.changes.
            if (!int.TryParse(rapnetId,out rapnetIdN))
            {
                ValidateIDLabel.Foreground = Brushes.Red;
                ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
                Globals.changes.Remove("Rapnet");
                return;
            }

            Confirm confirm = new Confirm(ConfirmMessageType.Message) { Header = "Validating...", TopMessage = "Validating... please wait." };
            confirm.Show();
            var result = new RapnetAPI().ValidateRapnetID(tbRapnetID.Text);

            // Only this exact result string counts as success; any other text is shown in the
            // label with the black colour set at the start.
            if(result.Equals("Validation succeed"))
            {
                ValidateIDLabel.Foreground = Brushes.Green;
                Globals.changes.Add("Rapnet");
                enableSaveCancelBtn(true);
            }
            else
            {
                enableSaveCancelBtn(false);
            }
            ValidateIDLabel.Text = result;

            confirm.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            btnRapnet.IsEnabled = false;

            Globals.settings.RapnetChecked = model.RapnetChecked = RapnetCb.IsChecked == true;
            Globals.settings.RapnetIDNumber = model.RapnetIDNumber = tbRapnetID.Text;

            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());

            // The snapshot is rebuilt from the model after persisting, so CheckDiff finds no
            // difference and disables the buttons.
            OldDatamodel=new RapnetApiViewModel(model);

            CheckDiff();

            Confirm confirm = new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "Changes Saved Successfully" };
            confirm.ShowDialog();
        }

        private void ValueChanged(object sender, RoutedEventArgs e)
        {
            // Passes true as the second GetFeatures argument, while RapnetCb_Checked passes false;
            // on failure the box is unticked, otherwise the model is marked checked before the
            // diff.
            if(!Globals.DiacamAPI.GetFeatures( Features.RapnetV2,true))
            {
                new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                RapnetCb.IsChecked = false;
                CheckDiff();
            }
            else
            {
                model.RapnetChecked = true;
                CheckDiff();
            }
            
        }

        private void RapnetCb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void RapnetCb_Checked(object sender, RoutedEventArgs e)
        {
            // When the feature check fails the tick is undone and an error is shown before the
            // diff check.
            if (!Globals.DiacamAPI.GetFeatures(Features.RapnetV2, false))
            {
                new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                RapnetCb.IsChecked = false;
                btnRapnet.IsEnabled =false;
                CheckDiff();
            }
            else
            {
                btnRapnet.IsEnabled = true;
                CheckDiff();
            }
        }
    }
}
