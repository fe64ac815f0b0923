using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ScansTable.Views
{
    /// <summary>Interaction logic for ScanView.xaml</summary>
    public partial class ScanView : UserControl
    {
        #region Private Variables

        HwndSource hwndSource; // pulg the main window canvas

        #endregion

        #region Public Functions

        #region ScanView

        // CTOR
        /// <summary>create the new live scan view; Loaded pulls the hwnd for the image drawing</summary>
        public ScanView()
        {
            InitializeComponent();
        }

        #endregion

        #endregion

        #region UI

        #region UserControl_Loaded

        /// <summary>show the panel</summary>
        /// <param name="sender">userControl</param>
        /// <param name="e">RoutedEventArgs</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Panel1 is made visible on every load, so a hide from an earlier session does not
            // carry over.
            Panel1.Visibility = Visibility.Visible;

            // The control is attached to a window by now, so its presentation source is available.
            hwndSource = (PresentationSource.FromVisual(pbMainImage)) as HwndSource;
        }

        #endregion

        #region Diamondbtn_Click

        /// <summary>hide the panel</summary>
        /// <param name="sender">DiamondBtn</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Diamondbtn_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps Panel1's layout space in row 1, unlike Collapsed.
            Panel1.Visibility = Visibility.Hidden;
        }

        #endregion

        #endregion
    }
}
