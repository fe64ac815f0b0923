/*
 * Code-behind for a user control that holds one DockData object in the ScanDock dependency
 * property for its XAML to bind against. Change notification for ScanDock comes from the
 * dependency property system. The PropertyChanged event and the SetProperty helper fire only when
 * code calls them, and nothing in this class does.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for dock.xaml
    /// </summary>
    public partial class dock : UserControl, INotifyPropertyChanged
    {


        public event PropertyChangedEventHandler PropertyChanged;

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
        /// Plain PropertyMetadata with no default value, so ScanDock is null until a caller or
        /// binding assigns it.
        /// </summary>
        public static readonly DependencyProperty ScanDockProperty =
       DependencyProperty.Register("ScanDock", typeof(DockData), typeof(dock), new PropertyMetadata());
        public DockData ScanDock
        {
            get
            { return (DockData)GetValue(ScanDockProperty); }
            set
            { SetValue(ScanDockProperty, value); }
        }







        public dock()
        {
            InitializeComponent();
        }

        private void Stone_settings_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
