/*
 * Holds the AWS storage settings (access key, secret key, bucket and region) for a WPF view, and
 * raises property-change events so that bound controls refresh. A connection status string drives
 * two derived properties, connectionColor and connectionVisibility, and the setters re-raise
 * events for those derived properties. Instances are filled from the global settings or copied
 * from another instance. They are compared field by field with == and !=, and exported as a string
 * dictionary in either of two key and value formats.
 */
using CyreRel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    class AmazonStorageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are assigned through their properties elsewhere in the class, so each
        /// change raises a notification.
        /// </summary>
        private string _AWSAccessKey, _AWSBucket, _AWSSecretAccessKey;
        private AwsRegion _AWSRegion;

        /// <summary>
        /// Writing these public fields directly skips every notification, so bound controls keep
        /// showing the old status.
        /// </summary>
        public string _connection;
        public bool _connectionCheckEnable;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name only when no argument is given, but every
        /// call in this class passes the name explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// connectionVisibility and connectionColor are computed from this string, so their events
        /// are raised here as well; without them, bound controls would keep stale values.
        /// </summary>
        public string connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
                NotifyPropertyChanged("connection");

                NotifyPropertyChanged("connectionVisibility");
                NotifyPropertyChanged("connectionColor");
                NotifyPropertyChanged("connectionCheckEnable");
            }
        }

        /// <summary>
        /// Raises the same set of events as the connection setter, so bindings on the status
        /// refresh when this flag changes.
        /// </summary>
        public bool connectionCheckEnable
        {
            get
            {
                return _connectionCheckEnable;
            }
            set
            {
                _connectionCheckEnable = value;
                NotifyPropertyChanged("connectionCheckEnable");

                NotifyPropertyChanged("connection");


                NotifyPropertyChanged("connectionVisibility");
                NotifyPropertyChanged("connectionColor");
                NotifyPropertyChanged("connectionCheckEnable");
            }
        }
        /// <summary>
        /// Maps the status text to a brush. For example, "AWS connection failed!" gives Red, and
        /// any unlisted text, including null, falls through to Black.
        /// </summary>
        public System.Windows.Media.Brush connectionColor
        {
            get
            {
                switch (connection)
                {
                    case "connection success":
                        return System.Windows.Media.Brushes.Green;
                    case "AWS connection failed!":
                        return System.Windows.Media.Brushes.Red;
                    case "checking...":
                        return System.Windows.Media.Brushes.Black;
                }
                return System.Windows.Media.Brushes.Black;
            }
        }
        /// <summary>
        /// The status is shown only for the three known strings, so setting connection to null or
        /// "" hides it.
        /// </summary>
        public Visibility connectionVisibility
        {
            get
            {
                switch (connection)
                {
                    case "connection success":
                    case "AWS connection failed!":
                    case "checking...":
                        return System.Windows.Visibility.Visible;
                    default:
                        return System.Windows.Visibility.Hidden;
                }
            }
        }

        public string AWSAccessKey
        {
            get
            {
                return _AWSAccessKey;
            }
            set
            {
                _AWSAccessKey = value;
                NotifyPropertyChanged("AWSAccessKey");
            }
        }
        public string AWSSecretAccessKey
        {
            get
            {
                return _AWSSecretAccessKey;
            }
            set
            {
                _AWSSecretAccessKey = value;
                NotifyPropertyChanged("AWSSecretAccessKey");
            }
        }
        public string AWSBucket
        {
            get
            {
                return _AWSBucket;
            }
            set
            {
                _AWSBucket = value;
                NotifyPropertyChanged("AWSBucket");
            }
        }
        /// <summary>
        /// AWSRegionIndex reads this same field, so its event is raised here too.
        /// </summary>
        public AwsRegion AWSRegion
        {
            get
            {
                return _AWSRegion;
            }
            set
            {
                _AWSRegion = value;
                NotifyPropertyChanged("AWSRegion");
                NotifyPropertyChanged("AWSRegionIndex");
            }
        }
        /// <summary>
        /// The integer form of the region; the setter casts the value back and assigns through
        /// AWSRegion, whose setter already raises both events.
        /// </summary>
        public int AWSRegionIndex
        {
            get
            {
                return (int)_AWSRegion;
            }
            set
            {
                AWSRegion = (AwsRegion)value;
                NotifyPropertyChanged("AWSRegion");
                NotifyPropertyChanged("AWSRegionIndex");
            }
        }

        /// <summary>
        /// Copies only the four settings; connection and connectionCheckEnable keep their defaults
        /// of null and false.
        /// </summary>
        public AmazonStorageViewModel(AmazonStorageViewModel model)
        {
            this.AWSAccessKey = model.AWSAccessKey;
            this.AWSBucket = model.AWSBucket;
            this.AWSRegion = model.AWSRegion;
            this.AWSSecretAccessKey = model.AWSSecretAccessKey;
        }

        /// <summary>
        /// With FromSettings, null or empty stored strings become "", so the three string
        /// properties are never null. Without the flag, every field keeps its default.
        /// </summary>
        public AmazonStorageViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.AWSAccessKey = string.IsNullOrEmpty(CyreRel.Globals.settings.ExternalCloudAccessKey) ? "" : CyreRel.Globals.settings.ExternalCloudAccessKey;
                this.AWSSecretAccessKey = string.IsNullOrEmpty(CyreRel.Globals.settings.ExternalCloudSecretAccessKey) ? "" : CyreRel.Globals.settings.ExternalCloudSecretAccessKey;
                this.AWSBucket = string.IsNullOrEmpty(CyreRel.Globals.settings.ExternalCloudBucket) ? "" : CyreRel.Globals.settings.ExternalCloudBucket;
                this.AWSRegion = CyreRel.Globals.settings.ExternalCloudRegion;
            }
        }
        /// <summary>
        /// True only when all three strings compare equal and the regions' ToString forms match.
        /// string.Compare treats two nulls as equal, so a null and "" are not equal. Same keys and
        /// bucket with a different region gives false.
        /// </summary>
        public static bool operator ==(AmazonStorageViewModel modelA, AmazonStorageViewModel modelB)
        {
            if (string.Compare(modelA.AWSAccessKey, modelB.AWSAccessKey) == 0 &&
                string.Compare(modelA.AWSSecretAccessKey, modelB.AWSSecretAccessKey) == 0 &&
                string.Compare(modelA.AWSBucket, modelB.AWSBucket) == 0)
                if (string.Compare(modelA.AWSRegion.ToString(), modelB.AWSRegion.ToString()) == 0)
                {
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Defined as the negation of ==.
        /// </summary>
        public static bool operator !=(AmazonStorageViewModel modelA, AmazonStorageViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With ForDB, the keys match the settings names read by the constructor and each value is
        /// wrapped in single quotes. For example, bucket "scans" becomes "'scans'". Otherwise, the
        /// property names are used with raw values. The region is stored as its ToString text in
        /// both cases.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (ForDB)
            {
                dict.Add("ExternalCloudAccessKey", "'" + this.AWSAccessKey + "'");
                dict.Add("ExternalCloudSecretAccessKey", "'" + this.AWSSecretAccessKey + "'");
                dict.Add("ExternalCloudBucket", "'" + this.AWSBucket + "'");
                dict.Add("ExternalCloudRegion", "'" + this.AWSRegion.ToString() + "'");
            }
            else
            {
                dict.Add("AWSAccessKey", this.AWSAccessKey);
                dict.Add("AWSSecretAccessKey", this.AWSSecretAccessKey);
                dict.Add("AWSBucket", this.AWSBucket);
                dict.Add("AWSRegion", this.AWSRegion.ToString());
            }


            return dict;
        }
    }
}
