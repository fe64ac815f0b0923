/*
 * Updates ini files from a view: the click disables the connection-check button, shows a status
 * label, awaits DiacamAPI.UpdateIniAsync, then shows the result and re-enables the button.
 */
using System;
using static CyreRel.Globals;
using System.Windows.Controls;
using System.Windows;


namespace ScansTable.Views
{
	public partial class CalibrateColorsView : UserControl
	{
        public CalibrateColorsView()
		{
			this.InitializeComponent();
		}

        private async void ClibrateColors_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled first, so it can't be clicked until the update returns.
            btnCheckConnection.Dispatcher.Invoke(() => { btnCheckConnection.IsEnabled = false; });
            lblCalibrateStatus.Dispatcher.Invoke(() => { lblCalibrateStatus.Text = "Updating files..."; });
            lblCalibrateStatus.Dispatcher.Invoke(() => { lblCalibrateStatus.Visibility = Visibility.Visible; });

            // After the await, WPF resumes on the UI thread, so the code below sets the label and
            // button directly, without the dispatcher.
            if (await DiacamAPI.UpdateIniAsync())
            {
                lblCalibrateStatus.Text = "Files Updated successfully";
                btnCheckConnection.IsEnabled = true;
            }
            else
            {
                lblCalibrateStatus.Text = "Error updating files";
                btnCheckConnection.IsEnabled = true;
            }
        }
    }
}
