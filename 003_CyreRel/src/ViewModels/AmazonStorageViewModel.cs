/*
 * Holds the cloud storage credentials, bucket and region for a settings form, and raises
 * PropertyChanged so that bound controls refresh. An instance starts empty, copies another
 * instance, or loads its values from Globals.settings. The equality operators compare two
 * instances field by field, so a caller can tell whether edits differ from a saved copy.
 * ToDictionary exports the same four values in one of two forms: under display names, or under
 * settings key names as single-quoted SQL literals. A separate connection status string drives the
 * color and visibility of the status text through computed properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Amazon;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    class AmazonStorageViewModel : INotifyPropertyChanged
    {
        #region Private Members

        private string _AWSAccessKey;
        private string _AWSBucket;
        private string _AWSSecretAccessKey;
        /// <summary>
        /// Backs connection. Assigning this field directly raises no PropertyChanged, so bound
        /// status text only updates when the connection property is set.
        /// </summary>
        public string _connection;
        public bool _connectionCheckEnable;
        /// <summary>
        /// Holds the enum's default (zero) value until a region is assigned.
        /// </summary>
        private AwsRegion _AWSRegion;

        #endregion Private Members

        #region Events

        /// <summary>
        /// The event handler for property changed events. This event is triggered when a property changes and it used to update the UI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller here passes an explicit name, so CallerMemberName only supplies the name
        /// when the method is called with no argument. The null check skips raising the event when
        /// no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Events

        #region Public Members

        /// <summary>
        /// The setter also raises the event for the computed properties that read connection. A
        /// binding only re-reads a value when its own name is announced.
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
        /// The setter also announces connection and its dependent color and visibility properties,
        /// so every status binding re-reads together.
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
        /// Matches the status text exactly and case-sensitively. For example, "connection success"
        /// gives green and "AWS connection failed!" gives red. Any other text, including null,
        /// falls to the default and gives black.
        /// </summary>
        public Brush connectionColor
        {
            get
            {
                switch (connection)
                {
                    case "connection success":
                        return Brushes.Green;
                    case "AWS connection failed!":
                        return Brushes.Red;
                    case "checking...":
                        return Brushes.Black;
                    default:
                        return Brushes.Black;
                }
            }
        }

        /// <summary>
        /// The status is shown only for the three known status strings. Null or any other text
        /// gives Hidden, which keeps the control's layout space instead of collapsing it.
        /// </summary>
        public Visibility connectionVisibility
        {
            get
            {
                if (connection == "connection success" ||
                    connection == "AWS connection failed!" ||
                    connection == "checking...")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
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
            /// The setter also announces AWSRegionIndex, so a selector bound by position follows a
            /// change made through the enum.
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
            /// Exposes the region enum as its underlying integer for controls bound by position.
            /// The setter goes through AWSRegion and then raises both names again, so each change
            /// announces the pair twice. The cast does not check that the integer names a defined
            /// member.
            /// </summary>
            public int AWSRegionIndex
            {
                get
                {
                    return (int)_AWSRegion;
                }
                set
                {
                    this.AWSRegion = (AwsRegion)value;
                    NotifyPropertyChanged("AWSRegion");
                    NotifyPropertyChanged("AWSRegionIndex");
                }
            }
        #endregion Public Members
        #region Constructors
        /// <summary>
        /// Copies only the four storage values through their setters. The copy starts with a null
        /// connection and a false check flag.
        /// </summary>
        public AmazonStorageViewModel(AmazonStorageViewModel model)
        {
            AWSAccessKey = model.AWSAccessKey;
            AWSBucket = model.AWSBucket;
            AWSRegion = model.AWSRegion;
            AWSSecretAccessKey = model.AWSSecretAccessKey;
        }
        /// <summary>
        /// With FromSettings false, the strings stay null and the region keeps its default. With
        /// true, any null or empty setting becomes "", so these strings are non-null. The equality
        /// operators and ToDictionary call ToString on them, so they expect non-null values.
        /// </summary>
        public AmazonStorageViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.AWSAccessKey = (Globals.settings.ExternalCloudAccessKey == null || Globals.settings.ExternalCloudAccessKey == "") ? "" : Globals.settings.ExternalCloudAccessKey;
                this.AWSSecretAccessKey = (Globals.settings.ExternalCloudSecretAccessKey == null || Globals.settings.ExternalCloudSecretAccessKey == "") ? "" : Globals.settings.ExternalCloudSecretAccessKey;
                this.AWSBucket = (Globals.settings.ExternalCloudBucket == null || Globals.settings.ExternalCloudBucket == "") ? "" : Globals.settings.ExternalCloudBucket;
                this.AWSRegion = Globals.settings.ExternalCloudRegion;
            }
        }

        #endregion Constructors
        #region Public methods & operators

        /// <summary>
        /// Compares the access key, secret key and bucket with String.Compare, which is
        /// culture-sensitive and case-sensitive. It then compares the regions by their enum names.
        /// For example, buckets "Data" and "data" make two instances unequal.
        /// </summary>
        public static bool operator ==(AmazonStorageViewModel modelA, AmazonStorageViewModel modelB)
        {
            if (String.Compare(modelA.AWSAccessKey.ToString(), modelB.AWSAccessKey.ToString()) == 0 &&
                String.Compare(modelA.AWSSecretAccessKey.ToString(), modelB.AWSSecretAccessKey.ToString()) == 0 &&
                String.Compare(modelA.AWSBucket.ToString(), modelB.AWSBucket.ToString()) == 0  )
            {
                if (String.Compare(modelA.AWSRegion.ToString(), modelB.AWSRegion.ToString()) == 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Defined as the negation of ==, so both operators always agree.
        /// </summary>
        public static bool operator !=(AmazonStorageViewModel modelA, AmazonStorageViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            else
                return true;
        }


        /// <summary>
        /// With ForDB true, keys are the settings names and each value is quoted and escaped. For
        /// example, bucket my'bucket becomes 'my''bucket'. The region is written as its enum name
        /// in quotes without escaping. With ForDB false, the raw values go under display names. The
        /// keys are fixed and distinct, so Add never meets a duplicate.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            if (ForDB)
            {
                settings.Add("ExternalCloudAccessKey", "'" + EscapeSqlLiteral(this.AWSAccessKey.ToString()) + "'");
                settings.Add("ExternalCloudSecretAccessKey", "'" + EscapeSqlLiteral(this.AWSSecretAccessKey) + "'");
                settings.Add("ExternalCloudBucket", "'" + EscapeSqlLiteral(this.AWSBucket) + "'");
                settings.Add("ExternalCloudRegion", "'" + this.AWSRegion.ToString() + "'");
            }
            else
            {
                settings.Add("AWSAccessKey", this.AWSAccessKey.ToString());
                settings.Add("AWSSecretAccessKey", this.AWSSecretAccessKey);
                settings.Add("AWSBucket", this.AWSBucket);
                settings.Add("AWSRegion", this.AWSRegion.ToString());
            }

            return settings;
        }

        /// <summary>
        /// Doubles each single quote, following the SQL string literal rule, so "a'b" becomes
        /// "a''b". Null passes through as null, and concatenating it with the quotes yields '' (an
        /// empty literal).
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion Public methods & operators
    }
}
