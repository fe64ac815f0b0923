/*
 * Exposes display options for bound views: ownerDetails, front, back, cert, left and right flags,
 * plus a speed string, a logo string and a column count. Each flag is paired with a Visibility
 * property derived from it. Flag setters raise PropertyChanged for the flag and its Visibility so
 * bound elements show or hide; left and the rightVisibility setter raise it for all five image
 * visibilities. Two more Visibility properties read the global settings directly and raise no
 * notifications. Instances are loaded from the global settings or copied, and == compares six
 * flags and speed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ScansTable.ViewModels
{
    class ShowItemsViewModel : INotifyPropertyChanged
    {
        private bool _ownerDetails;
        private bool _front;
        private bool _back;
        private bool _cert;
        private bool _left;
        private bool _right;
        private string _speed;
        private string _logo;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public string logo
        {
            get { return _logo; }
            set
            {
                _logo = value;
                NotifyPropertyChanged("logo");
            }
        }
        public bool ownerDetails
        {
            get { return _ownerDetails; }
            set
            {
                _ownerDetails = value;
                NotifyPropertyChanged("ownerDetails");
                NotifyPropertyChanged("ownerDetailsVisibility");
            }
        }
        /// <summary>
        /// Returns Hidden rather than Collapsed, so the owner details area keeps its layout space
        /// when off, while the other flags collapse theirs.
        /// </summary>
        public Visibility ownerDetailsVisibility
        {
            get
            {
                if (ownerDetails) return Visibility.Visible;
                else return Visibility.Hidden;
            }
        }
        /// <summary>
        /// Visible when the magnify setting is on and Collapsed otherwise; nothing here raises a
        /// change for it, so a later settings change shows only when the binding re-reads.
        /// </summary>
        public Visibility ZoomVisibility
        {
            get
            {
                if (CyreRel.Globals.settings.magnify)
                {
                    return Visibility.Visible;
                }
                else
                    return Visibility.Collapsed;
            }
        }
        public bool front
        {
            get { return _front; }
            set
            {
                _front = value;
                NotifyPropertyChanged("front");
                NotifyPropertyChanged("frontVisibility");
            }
        }
        public Visibility frontVisibility
        {
            get
            {
                if (front) return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public bool back
        {
            get { return _back; }
            set
            {
                _back = value;
                NotifyPropertyChanged("back");
                NotifyPropertyChanged("backVisibility");
            }
        }
        public Visibility backVisibility
        {
            get
            {
                if (back) return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public bool right
        {
            get { return _right; }
            set
            {
                _right = value;
                NotifyPropertyChanged("right");
                NotifyPropertyChanged("rightVisibility");

            }
        }
        public Visibility rightVisibility
        {
            get
            {
                if (right) return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            // Visible sets right to true; Hidden and Collapsed both set it to false. The right
            // setter has already raised rightVisibility, so it is raised a second time here along
            // with the other four.
            set
            {
                if (value == Visibility.Visible)
                    right = true;
                else
                    right = false;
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
            // Raises changes for all five image visibilities, not only leftVisibility, so every
            // dependent binding re-reads after left changes.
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
            get
            {
                if (left) return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public bool cert
        {
            get { return _cert; }
            set
            {
                _cert = value;
                NotifyPropertyChanged("cert");
                NotifyPropertyChanged("certVisibility");
            }
        }
        public Visibility certVisibility
        {
            get
            {
                if (cert) return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Collapsed when either external_ftp or ExternalCloud is set, and Visible only when both
        /// are off; it is read on each get and never notified.
        /// </summary>
        public Visibility IsExternal
        {
            get
            {
                if (CyreRel.Globals.settings.external_ftp || CyreRel.Globals.settings.ExternalCloud)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }


        public string speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                NotifyPropertyChanged("speed");
            }
        }

        /// <summary>
        /// Starts at 1; neither constructor assigns it.
        /// </summary>
        private int _Col = 1;
        public int Col
        {
            get { return _Col; }
            set
            {
                _Col = value;
                NotifyPropertyChanged("Col");
            }
        }

        /// <summary>
        /// Copies the six flags and speed through the setters, while logo and Col keep their
        /// defaults of null and 1; model must be non-null.
        /// </summary>
        public ShowItemsViewModel(ShowItemsViewModel model)
        {
            this.ownerDetails = model.ownerDetails;
            this.front = model.front;
            this.back = model.back;
            this.left = model.left;
            this.right = model.right;
            this.cert = model.cert;
            this.speed = model.speed;
        }

        /// <summary>
        /// Loads the six flags from the global settings through the setters, and speed takes
        /// spinInterval as a string.
        /// </summary>
        public ShowItemsViewModel(bool FromSettings = false)
        {
            this.ownerDetails = CyreRel.Globals.settings.owner_details;
            this.front = CyreRel.Globals.settings.front;
            this.back = CyreRel.Globals.settings.back;
            this.cert = CyreRel.Globals.settings.cert;
            this.left = CyreRel.Globals.settings.left;
            this.right = CyreRel.Globals.settings.right;
            this.speed = CyreRel.Globals.settings.spinInterval.ToString();
        }

        /// <summary>
        /// speed is compared with string ==, which is ordinal and treats two nulls as equal, while
        /// logo and Col take no part; both operands must be non-null.
        /// </summary>
        public static bool operator ==(ShowItemsViewModel modelA, ShowItemsViewModel modelB)
        {
            return modelA.ownerDetails == modelB.ownerDetails &&
                modelA.front == modelB.front &&
                modelA.back == modelB.back &&
                modelA.left == modelB.left &&
                modelA.right == modelB.right &&
                modelA.cert == modelB.cert &&
                modelA.speed == modelB.speed;
        }

        /// <summary>
        /// Defined as the negation of ==, so a difference in any of the six flags or speed makes it
        /// true.
        /// </summary>
        public static bool operator !=(ShowItemsViewModel modelA, ShowItemsViewModel modelB)
        {
            return !(modelA == modelB);
        }


    }
}
