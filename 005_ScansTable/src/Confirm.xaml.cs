using System.Windows;
using System.Windows.Controls;

namespace ScansTable
{
    /// <summary>
    /// Message = no buttons (closed by the user or by code), OkButton = one button,
    /// YesNoButtons = two buttons, Conf = no buttons, closed by code.
    /// </summary>
    public enum ConfirmMessageType
    {
        Message = 0,
        OkButton = 1,
        YesNoButtons = 2,
        Conf = 3,
        /// <summary>
        /// The aliases share values. Ok and OK act as OkButton, and Yes acts as Conf, so it shows
        /// no buttons.
        /// </summary>
        Ok = OkButton,
        OK = OkButton,
        Yes = Conf
    }

    /// <summary>
    /// Interaction logic for Confirm.xaml
    /// </summary>
    public partial class Confirm : Window
    {
        private bool modal;

        public Confirm(ConfirmMessageType type)
        {
            InitializeComponent();
            switch (type)
            {
                case ConfirmMessageType.OkButton:
                    btnYes.Content = "OK";
                    Nobtn.Visibility = Visibility.Collapsed;
                    break;
                case ConfirmMessageType.YesNoButtons:
                    break;
                // Message, Conf and Yes hide both buttons, so only the user or code can close the
                // window, and Value stays false.
                default:
                    btnYes.Visibility = Visibility.Collapsed;
                    Nobtn.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public bool Value { get; private set; }

        public Button Yesbtn => btnYes;

        public string Header
        {
            // Sets both the window title and the header text.
            set => Title = HeaderTB.Text = value;
        }

        public string TopMessage
        {
            set => MessageTB.Text = value;
        }

        public double MessageSize
        {
            set => MessageTB.FontSize = value;
        }

        public string YesbtnText
        {
            set => btnYes.Content = value;
        }

        public string NobtnText
        {
            set => Nobtn.Content = value;
        }

        /// <summary>
        /// This hides Window.ShowDialog with new, so the modal flag is set only when it is called
        /// through a Confirm reference.
        /// </summary>
        public new bool? ShowDialog()
        {
            // Setting DialogResult throws on a window not shown with ShowDialog, so the button
            // handlers check this flag.
            modal = true;
            return base.ShowDialog();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Value = true;
            // Setting DialogResult also closes the dialog.
            if (modal)
                DialogResult = true;
            else
                Close();
        }

        private void Nobtn_Click(object sender, RoutedEventArgs e)
        {
            Value = false;
            if (modal)
                DialogResult = false;
            else
                Close();
        }
    }
}
