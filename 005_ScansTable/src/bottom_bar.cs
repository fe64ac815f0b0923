/*
 * Code-behind for a bar control that exposes three dependency properties for XAML to bind and
 * turns four button clicks into static calls on MainScansTable. Each handler passes null
 * arguments, so any choice of target or content is made inside those static methods. The Excel
 * button alone computes an argument: a file path on the current user's desktop.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for bottom_bar.xaml
    /// </summary>
    public partial class bottom_bar : UserControl, INotifyPropertyChanged
    {
       
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns the field and raises PropertyChanged, named after the calling property, only
        /// when static Equals reports a difference; for an equal value it returns false and raises
        /// no event.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] String name = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);

            return true;
        }
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Registered under the same name as its wrapper property so XAML bindings can find it; an
        /// unset bar shows the default text given here.
        /// </summary>
        public static readonly DependencyProperty TotalProperty =
           DependencyProperty.Register("Total", typeof(string), typeof(bottom_bar), new UIPropertyMetadata("Total/Bar"));
        public string Total
        {
            get
            {
                return (string)GetValue(TotalProperty);
            }

            set
            {
                SetValue(TotalProperty, value);
            }
        }






        public static readonly DependencyProperty WhatProperty =
          DependencyProperty.Register("What", typeof(string), typeof(bottom_bar), new UIPropertyMetadata("What/bar"));
        public string What
        {
            get
            {
                return (string)GetValue(WhatProperty);
            }

            set
            {
                SetValue(WhatProperty, value);
            }
        }




        /// <summary>
        /// Defaults to 0. SetValue on these properties notifies bindings through the dependency
        /// property system, not through the PropertyChanged event above.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty =
          DependencyProperty.Register("Selected", typeof(int), typeof(bottom_bar), new UIPropertyMetadata(0));
        public int Selected
        {
            get
            {
                return (int)GetValue(SelectedProperty);
            }

            set
            {
                SetValue(SelectedProperty, value);
            }
        }
        public bottom_bar()
        {
            InitializeComponent();
        }

        private void Whatsapp_Click(object sender, RoutedEventArgs e)
        {
            MainScansTable.SendWhatsApp(null);
        }

        private void QrCode_Click(object sender, RoutedEventArgs e)
        {
            MainScansTable.MakeQR(null, null);
        }

        private void FB_Click(object sender, RoutedEventArgs e)
        {
            MainScansTable.SendFacebook(null);
        }

        private void Exel_Click(object sender, RoutedEventArgs e)
        {
            // The path is built by plain concatenation with a backslash, so a desktop folder of
            // C:\Desktop gives C:\Desktop\ followed by the fixed file name.
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            MainScansTable.CreateExcle2007File(home + @"\Galrodor Scans.xlsx", null);
        }
    }
}
