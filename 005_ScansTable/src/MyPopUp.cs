using System.Windows;
using System.Windows.Controls;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for MyPopUp.xaml
    /// </summary>
    public partial class MyPopUp : Window
    {
        /// <summary>
        /// PopUpImage is declared in the markup and starts with no source.
        /// </summary>
        public MyPopUp()
        {
            InitializeComponent();
        }
    }
}
