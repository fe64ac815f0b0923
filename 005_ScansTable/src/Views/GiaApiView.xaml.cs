/*
 * Lets the user view and edit a GIA key. The bound model holds the live values, and oldmodel is a
 * snapshot taken when editing begins. Edit takes the snapshot, Cancel restores the key from it,
 * and Save copies the key into it and passes it to Globals.DiacamAPI.setGiaData. Each text change
 * recomputes whether the two differ.
 */
using CyreRel;
using ScansTable.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for GiaApiView.xaml
    /// </summary>
    public partial class GiaApiView : UserControl
    {
        /// <summary>
        /// The instance bound as DataContext, so text box edits land here.
        /// </summary>
        GiaApiViewModel model = new GiaApiViewModel(true);
        /// <summary>
        /// Snapshot that model is compared against; a new copy replaces it each time editing
        /// starts.
        /// </summary>
        GiaApiViewModel oldmodel = new GiaApiViewModel(true);
        public GiaApiView()
        {
            InitializeComponent();
            DataContext = model;
        }

        private void CheckDiff()
        {
            // While either model reports loading, Save stays disabled and no settings change is
            // flagged.
            if (!model.loading && !oldmodel.loading)
                Globals.SettingsChange = btnSave.IsEnabled = oldmodel != model;
            else
                Globals.SettingsChange = btnSave.IsEnabled = false;
        }
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }


        private void btnKeyEdit_Click(object sender, RoutedEventArgs e)
        {
            if (!model.loading)
            {
                tbGiaKey.IsEnabled = true;
                btnCancel.IsEnabled = true;
                btnKeyEdit.Visibility = System.Windows.Visibility.Hidden;
                // The snapshot copies only the key, the limit and the usage.
                oldmodel = new GiaApiViewModel(false);
                oldmodel.GiaKey = model.GiaKey;
                oldmodel.MonthlyLookupsLimit = model.MonthlyLookupsLimit;
                oldmodel.MonthlyUsage = model.MonthlyUsage;
            }
        }

        private void btnKeyCancel_Click(object sender, RoutedEventArgs e)
        {
            tbGiaKey.Text = oldmodel.GiaKey;
            model.GiaKey = oldmodel.GiaKey;
            tbGiaKey.IsEnabled = false;
            btnKeyEdit.Visibility = System.Windows.Visibility.Visible;
            btnSave.IsEnabled = btnCancel.IsEnabled = false;
        }
        private void btnKeySave_Click(object sender, RoutedEventArgs e)
        {
            oldmodel.GiaKey = model.GiaKey;
            tbGiaKey.IsEnabled = false;
            // Runs before the buttons are forced off below, so Globals.SettingsChange is
            // recomputed while Save still ends up disabled.
            CheckDiff();
            btnKeyEdit.Visibility = System.Windows.Visibility.Visible;
            btnSave.IsEnabled = btnCancel.IsEnabled = false;
            Globals.DiacamAPI.setGiaData(model.GiaKey);
            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
            confirm.Header = "Information";
            confirm.TopMessage = "Changes Saved Successfully";
            confirm.ShowDialog();
        }

    }
}
