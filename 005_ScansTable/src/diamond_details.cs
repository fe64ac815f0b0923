/*
 * Code-behind for a user control that holds one DiamondDetails value in the diamondDetails
 * dependency property for its XAML to bind against. It carries the same SetProperty and
 * PropertyChanged helpers as the other controls. The property itself goes through GetValue and
 * SetValue, so its changes reach bindings through WPF rather than through the PropertyChanged
 * event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for diamond_details.xaml
    /// </summary>
    public partial class Diamond_Details : UserControl, INotifyPropertyChanged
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
        /// No default value is supplied, so the property stays null until a caller or binding sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty diamondDetailsProperty =
       DependencyProperty.Register("diamondDetails", typeof(DiamondDetails), typeof(Diamond_Details), new UIPropertyMetadata());
        public DiamondDetails diamondDetails
        {
            get
            { return (DiamondDetails)GetValue(diamondDetailsProperty); }
            set
            { SetValue(diamondDetailsProperty, value); }
        }
        public Diamond_Details( )
        {
            InitializeComponent();
        }

    }
}
