using System.Collections.Generic;
using System.Windows;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for ConfirmWithList.xaml
    /// </summary>
    public partial class ConfirmWithList : Window
    {
        public ConfirmWithList()
        {
            InitializeComponent();
        }

        public bool Value { get; private set; }

        public string Header
        {
            set => Title = HeaderTB.Text = value;
        }

        public string TopMessage
        {
            set => TopMessageTB.Text = value;
        }

        public string BottomMessage
        {
            set => BottomMessageTB.Text = value;
        }

        public List<string> SetList
        {
            // A List<string> raises no change events, so items added after this call are not
            // shown.
            set => ItemsList.ItemsSource = value;
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            Value = true;
            // This closes the window and throws unless it was opened with ShowDialog. Any other
            // way of closing leaves Value false.
            DialogResult = true;
        }
    }
}
