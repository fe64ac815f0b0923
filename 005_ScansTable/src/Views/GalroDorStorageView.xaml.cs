/*
 * Hosts the GalroDor storage settings form, binding a freshly created GalroDorStorageViewModel as
 * its DataContext, with no other logic in code-behind.
 */
using System.Windows.Controls;
using ScansTable.ViewModels;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for GalroDorStorageView.xaml
    /// </summary>
    public partial class GalroDorStorageView : UserControl
    {
        GalroDorStorageViewModel model = new GalroDorStorageViewModel();

        public GalroDorStorageView()
        {
            InitializeComponent();
            DataContext = this.model;
        }

       
    }
}
