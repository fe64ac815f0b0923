/*
 * Crop settings editor for an auto-crop switch and a margin number, kept as a bound model plus a
 * saved snapshot. Each change calls CheckDiff, which toggles Save and Cancel and
 * Globals.SettingsChange. Save writes both values into Globals.settings and persists them; Cancel
 * restores the model from the snapshot.
 */
using CyreRel;
using ScansTable.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for CropSettingsView.xaml
    /// </summary>
    public partial class CropSettingsView : UserControl
    {
        CropSettingsViewModel model = new CropSettingsViewModel(true);
        /// <summary>
        /// Snapshot built by the same constructor as the model, rather than copied from it.
        /// </summary>
        CropSettingsViewModel OldDatamodel = new CropSettingsViewModel(true);

        public CropSettingsView()
        {
            InitializeComponent();
            DataContext = this.model;
        }

        private int _CropNum;
        bool change = false;

        #region Private Methods
        void CheckDiff()
        {
            change = OldDatamodel != model;
            try
            {
                // Any exception while setting the buttons or the global flag is ignored.
                btnCancel.IsEnabled = btnSave.IsEnabled = Globals.SettingsChange = change;
            }
            catch { }
        }
        #endregion
        #region User Controls
        /// <summary>
        /// Setting it also writes the number into the CropNum text box.
        /// </summary>
        public int NumValue
        {
            get { return _CropNum; }

            set
            {
                _CropNum = value;
                this.CropNum.Text = value.ToString();
                
            }
        }

        //on click Up button of text box integer value

        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            // MarginNumber must parse as an int here, or int.Parse throws. For example "5" sets
            // NumValue to 5, the increment makes it 6, and MarginNumber becomes "6".
            NumValue = int.Parse(model.MarginNumber);
            model.MarginNumber = (++NumValue).ToString();
            CheckDiff();
        }

        //on click down button of text box Integer value
        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            // The down step runs only above zero, so the margin never goes below 0; at "0" nothing
            // changes.
            if (int.Parse(model.MarginNumber) > 0)
            {
                NumValue = int.Parse(model.MarginNumber);
                model.MarginNumber = (--NumValue).ToString();
                CheckDiff();
            }
        }

        private void txtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before the CropNum field is
            // assigned, so CheckDiff is skipped then.
            if (this.CropNum == null)
                return;
            CheckDiff();
        }
        #endregion
        #region  Control Events
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            Globals.settings.startAutoCrop = model.AutoCrop;
            // The margin text is parsed to an int for storage and throws if it is not numeric.
            Globals.settings.cropMarginNumber = int.Parse(model.MarginNumber);

            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            // The snapshot is updated after persisting, so CheckDiff then reports no change.
            OldDatamodel.AutoCrop = model.AutoCrop;
            OldDatamodel.MarginNumber = model.MarginNumber;
            CheckDiff();

        }

        private void AutoCropCb_Checked(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void AutoCropCb_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.AutoCrop = OldDatamodel.AutoCrop;
            model.MarginNumber = OldDatamodel.MarginNumber;
            CheckDiff();
        }

      

        private void AutoCropMarginsCb_Checked(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void AutoCropMarginsCb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }
        #endregion
    }
}
