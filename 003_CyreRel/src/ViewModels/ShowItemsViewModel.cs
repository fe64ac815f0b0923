/*
 * Holds the show or hide flags for the preview items (owner details, front, back, certificate,
 * left and right) plus a speed string, and turns each flag into a WPF Visibility for binding. The
 * default constructor loads them from the global settings. The copy constructor and the == and !=
 * operators let a caller keep a copy and later test whether anything changed. Right is stored
 * twice: right holds the chosen value, while rightView drives rightVisibility and can be changed
 * on its own through rightVisibility or rightView.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CyreRel.ViewModels
{
    /// <summary>
    ///     Represents the preview setting page
    ///     view model
    /// </summary>
    public class ShowItemsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Backing fields
        private bool _ownerDetails;
        private bool _front;
        private bool _back;
        private bool _cert;
        private bool _left;
        private bool _right;
        private bool _rightView;
        private string _speed;
        #endregion


        #region Helper properties
            /// <summary>
            /// False maps to Hidden rather than Collapsed, so a hidden item still keeps its layout
            /// space; true maps to Visible.
            /// </summary>
            private Visibility IsVisable(bool b)
            {
                if (b == false)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        #endregion

        public bool ownerDetails
        {
            get { return _ownerDetails; }
            set
            {
                _ownerDetails = value;
                // ownerDetails announces only its own visibility, unlike the five image flags
                // below.
                NotifyPropertyChanged("ownerDetails");
                NotifyPropertyChanged("ownerDetailsVisibility");
            }
        }
        public Visibility ownerDetailsVisibility
        {
            get { return IsVisable(ownerDetails); }
        }

        /// <summary>
        ///     Returns the global magnify setting
        ///     parse as a Visibility enum
        /// </summary>
        public Visibility ZoomVisibility
        {
            // Read from the global settings on each get. Nothing in this class announces a change
            // to it, so a change to the magnify setting is not pushed to bound views from here.
            get { return IsVisable(Globals.settings.magnify); }
        }

        public bool front
        {
            get { return _front; }
            set
            {
                _front = value;
                NotifyPropertyChanged("front");
                // Each of the five image flags announces all five image visibilities, not only its
                // own, so a view bound to any of them reads them all again when one flag changes.
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public Visibility frontVisibility
        {
            get { return IsVisable(front); }
        }
        public bool back
        {
            get { return _back; }
            set
            {
                _back = value;
                NotifyPropertyChanged("back");
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public Visibility backVisibility
        {
            get { return IsVisable(back); }
        }

        public bool right
        {
            get { return _right; }
            set
            {
                // The chained assignment sets rightView first, running its setter and its notices,
                // then stores the same value in _right. Setting right therefore always resets
                // rightView to match it.
                _right = rightView =value;
                NotifyPropertyChanged("right");
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public Visibility rightVisibility
        {
            // Reads rightView, not right, so after a write here or to rightView, the shown state
            // can differ from the right flag.
            get { return IsVisable(rightView); }
            set
            { 
                // Only Visible sets rightView to true; Hidden and Collapsed both set it to false.
                rightView = (value == Visibility.Visible); 
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public bool rightView
        {
            get { return _rightView; }
            set
            {
                _rightView = value;
                NotifyPropertyChanged("rightView");
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public bool left
        {
            get { return _left; }
            set
            {
                _left = value;
                NotifyPropertyChanged("left");
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public Visibility leftVisibility
        {
            get { return IsVisable(left); }
        }
        public bool cert
        {
            get { return _cert; }
            set
            {
                _cert = value;
                NotifyPropertyChanged("cert");
                NotifyPropertyChanged("frontVisibility");
                NotifyPropertyChanged("backVisibility");
                NotifyPropertyChanged("certVisibility");
                NotifyPropertyChanged("leftVisibility");
                NotifyPropertyChanged("rightVisibility");
            }
        }
        public Visibility certVisibility
        {
            get { return IsVisable(cert); }
        }
        public string speed
        {
            get { return _speed; }
            set { _speed = value; NotifyPropertyChanged("speed"); }
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="model">
        ///     model we wish to make a copy
        ///     for and create a new ShowItemsViewModel
        ///     with properties set for the parameter model.
        /// </param>
        public ShowItemsViewModel(ShowItemsViewModel model)
        {
            // This copies the same values that == compares, so a copy always compares equal
            // to its source.
            this.ownerDetails = model.ownerDetails;
            this.front = model.front;
            this.back = model.back;
            this.cert = model.cert;
            this.left = model.left;
            // Order matters here. Setting right also overwrites rightView with model.right, and
            // the next line then restores model.rightView. If the two lines were swapped, the copy
            // would end with rightView equal to model.right.
            this.right = model.right;
            this.rightView = model.rightView;
            this.speed = model.speed;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="FromSettings">
        ///     The instance is always populated from
        ///     the values in the global Settings object.
        /// </param>
        public ShowItemsViewModel(bool FromSettings = false)
        {
            // FromSettings is never read, so every instance loads its flags from Globals.settings.
            // rightView is set through the right setter, so it starts equal to settings.right.
            this.ownerDetails = Globals.settings.owner_details;
            this.front = Globals.settings.front;
            this.back = Globals.settings.back;
            this.right = Globals.settings.right;
            this.left = Globals.settings.left;
            this.cert = Globals.settings.cert;
            // spinInterval is stored as text, so == later compares speed by its string value.
            this.speed = Globals.settings.spinInterval.ToString();
        }

        /// <summary>
        ///     Compare two ShowItemsViewModels
        /// </summary>
        /// <param name="modelA">
        /// </param>
        /// <param name="modelB">
        ///     model that we want to compare to modelA
        /// </param>
        /// <returns>
        ///     True:
        ///         i.e modelA is the same as modelB
        ///     False: 
        ///         i.e modelA and modelB hold some differences
        /// </returns>
        public static bool operator == (ShowItemsViewModel modelA, ShowItemsViewModel modelB)
        {
            // Both operands must be non-null. Only these values take part in the comparison.
            return (modelA.ownerDetails == modelB.ownerDetails
                && modelA.front == modelB.front
                && modelA.back == modelB.back
                && modelA.cert == modelB.cert
                && modelA.left == modelB.left
                && modelA.right == modelB.right
                && modelA.rightView == modelB.rightView
                && modelA.speed == modelB.speed);
        }


        /// <summary>
        /// Defined through ==, so it has the same requirement that both operands be non-null.
        /// </summary>
        public static bool operator != (ShowItemsViewModel modelA, ShowItemsViewModel modelB)
        {
            return !(modelA == modelB);
        }
    } 
}
