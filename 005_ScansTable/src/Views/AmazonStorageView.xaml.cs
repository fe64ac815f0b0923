/*
 * Edits the cloud storage access key, secret key, bucket and region, and saves them into the
 * shared settings. The view model is the DataContext, but the secret key lives in a PasswordBox
 * and is copied to and from the model by hand. Every edit handler calls CheckDiff, which compares
 * the model with a snapshot of the last saved values. That result turns Save and Cancel on or off
 * and sets the global settings-changed flag. The connection test runs on the thread pool, then
 * reports through the model's text and the label colour.
 */
namespace ScansTable.Views {
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using CyreRel;
    using ScansTable.ViewModels;
    
    /// <summary>
    /// Interaction logic for AmazonStorageView.xaml
    /// </summary>
    public partial class AmazonStorageView : UserControl {
        /// <summary>
        /// The model is what the form edits; OldDatamodel is the snapshot of the last saved values
        /// that CheckDiff compares against and Cancel restores from.
        /// </summary>
        AmazonStorageViewModel model = new AmazonStorageViewModel(true);
        AmazonStorageViewModel OldDatamodel = new AmazonStorageViewModel(true);
        bool change = false;
        /// <summary>
        /// Pairs a region with its display text; ToString returns the text, so a combo box holding
        /// these items shows Value.
        /// </summary>
        public class ComboboxItem
        {
            public ComboboxItem(string value, AwsRegion key)
            {
                this.Key = key;
                this.Value = value;
            }
            public AwsRegion Key { get; set; }
            public string Value { get; set; }
            public override string ToString()
            {
                return Value;
            }
        }
        /// <summary>
        /// USGovCloudWest1 has an endpoint in GetAwsLinkByRegion but no entry in this list.
        /// </summary>
        ComboboxItem[] RegionItems = new ComboboxItem[] {
            new ComboboxItem("Asia Pacific (Mumbai)",AwsRegion.APSouth1),
            new ComboboxItem("Asia Pacific (Seoul)",AwsRegion.APNortheast2),
            new ComboboxItem("Asia Pacific (Singapore)",AwsRegion.APSoutheast1),
            new ComboboxItem("Asia Pacific (Sydney)",AwsRegion.APSoutheast2),
            new ComboboxItem("Asia Pacific (Tokyo)",AwsRegion.APNortheast1),
            new ComboboxItem("Canada (Central)",AwsRegion.CACentral1),
            new ComboboxItem("EU (Frankfurt)",AwsRegion.EUCentral1),
            new ComboboxItem("EU (Ireland)",AwsRegion.EUWest1),
            new ComboboxItem("EU (London)",AwsRegion.EUWest2),
            new ComboboxItem("South America (São Paulo)",AwsRegion.SAEast1),
            new ComboboxItem("US East (N. Virginia)",AwsRegion.USEast1),
            new ComboboxItem("US East (Ohio)",AwsRegion.USEast2),
            new ComboboxItem("US West (N. California)",AwsRegion.USWest1),
            new ComboboxItem("US West (Oregon)",AwsRegion.USWest2),
            new ComboboxItem("China (Beijing)",AwsRegion.CNNorth1)
            };

        public AmazonStorageView()
        {
            InitializeComponent();
            DataContext = model;
            // PasswordBox.Password is not a dependency property and cannot be bound, so the stored
            // secret is copied in directly.
            tbAWSSecretAccessKey.Password = model.AWSSecretAccessKey;
            model.connectionCheckEnable = true;
        }

        void CheckDiff()
        {
            change = OldDatamodel != model;
            model.AWSSecretAccessKey = tbAWSSecretAccessKey.Password;

            // The chained assignment gives Cancel, Save and Globals.SettingsChange the same value.
            btnCancel.IsEnabled = btnSave.IsEnabled = Globals.SettingsChange = change;

            // A connection test needs the access key, bucket and secret all non-empty; the region
            // is not checked here.
            if (String.IsNullOrEmpty(model.AWSAccessKey) || String.IsNullOrEmpty(model.AWSBucket) || String.IsNullOrEmpty(model.AWSSecretAccessKey))
            {
                model.connectionCheckEnable = false;

            }
            else
            {
                model.connectionCheckEnable = true;
            }
        }
        private void ValueChange(object sender, SelectionChangedEventArgs e)
        {
            CheckDiff();
        }
        private void ValueChange(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.AWSAccessKey = OldDatamodel.AWSAccessKey;
            model.AWSBucket = OldDatamodel.AWSBucket;
            model.AWSRegion = OldDatamodel.AWSRegion;
            model.AWSSecretAccessKey = OldDatamodel.AWSSecretAccessKey;
            // Setting the model alone would not update the PasswordBox, so the restored secret is
            // pushed back into it.
            tbAWSSecretAccessKey.Password = model.AWSSecretAccessKey;
            CheckDiff();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Globals.settings.ExternalCloudAccessKey = model.AWSAccessKey;
            Globals.settings.ExternalCloudSecretAccessKey = model.AWSSecretAccessKey;
            // The assignment inside the argument stores the region first and then maps it to its
            // endpoint; an unlisted region yields null.
            Globals.settings.ExternalCloudBasePath = GetAwsLinkByRegion(Globals.settings.ExternalCloudRegion = model.AWSRegion);
            if (!Globals.settings.ExternalCloudBasePath.EndsWith("/")) Globals.settings.ExternalCloudBasePath += Globals.settings.ExternalCloudBucket + "/";
            Globals.settings.ExternalCloudBucket = model.AWSBucket;
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            // Takes a fresh snapshot from the model, so CheckDiff now measures changes against the
            // values just saved.
            OldDatamodel = new AmazonStorageViewModel(model);
            CheckDiff();
            Confirm confirm = new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Information",
                TopMessage = "Changes Saved Successfully"
            };
            confirm.ShowDialog();
        }
        async Task<bool> CheckResultUpdate()
        {
            return await Task.Run(() =>
            {
                // The bucket is wrapped in slashes, so a bucket "scans" becomes "/scans/". The
                // check runs off the UI thread, and the awaiting caller resumes on the WPF
                // dispatcher, so the completion handler can touch controls.
                return new ExternalAwsService(model.AWSAccessKey, model.AWSSecretAccessKey, "/" + model.AWSBucket + "/", model.AWSRegion).CheckAwsConnection();
            });

        }
        private async void btnCheckConnection_Click(object sender, RoutedEventArgs e)
        {
            lblCheckResult.Foreground = Brushes.Black;
            // The check button stays disabled while the test runs, and bgk_RunWorkerCompleted
            // enables it again.
            model.connection = "checking...";
            model.connectionCheckEnable = false;
            bgk_RunWorkerCompleted(await CheckResultUpdate());
        }

        private void bgk_RunWorkerCompleted(bool Result)
        {
            if (Result)
            {
                model.connection = "connection success";
                lblCheckResult.Foreground = Brushes.Green;
                CheckDiff();
            }
            else
            {
                model.connection = "AWS connection failed!";
                lblCheckResult.Foreground = Brushes.Red;
                CheckDiff();
            }
            // The check is re-enabled after either result, even after CheckDiff has set it.
            model.connectionCheckEnable = true;
        }

        private void ValueChange(object sender, KeyEventArgs e)
        {
            CheckDiff();
        }

        /// <summary>
        /// Password changes do not reach the model through binding, so this handler copies the
        /// PasswordBox value before comparing.
        /// </summary>
        private void ValueChange(object sender, RoutedEventArgs e)
        {
            model.AWSSecretAccessKey = tbAWSSecretAccessKey.Password;
            CheckDiff();
        }


        /// <summary>
        /// Maps a region to its endpoint base URL. US East 1 uses the host without a region, and
        /// China uses the .com.cn domain. Any other value is logged and returns null.
        /// </summary>
        string GetAwsLinkByRegion(AwsRegion reg)
        {
            switch (reg)
            {
                case AwsRegion.USWest1: return "https://s3-us-west-1.amazonaws.com/";
                case AwsRegion.USWest2: return "https://s3-us-west-2.amazonaws.com/";
                case AwsRegion.APNortheast1: return "https://s3-ap-northeast-1.amazonaws.com/";
                case AwsRegion.APSoutheast1: return "https://s3-ap-southeast-1.amazonaws.com/";
                case AwsRegion.APSoutheast2: return "https://s3-ap-southeast-2.amazonaws.com/";
                case AwsRegion.EUCentral1: return "https://s3-eu-central-1.amazonaws.com/";
                case AwsRegion.EUWest1: return "https://s3-eu-west-1.amazonaws.com/";
                case AwsRegion.SAEast1: return "https://s3-sa-east-1.amazonaws.com/";
                case AwsRegion.USEast1: return "https://s3.amazonaws.com/";
                case AwsRegion.USGovCloudWest1: return "https://s3-us-gov-west-1.amazonaws.com/";
                case AwsRegion.CNNorth1: return "https://s3.cn-north-1.amazonaws.com.cn/";
                case AwsRegion.APSouth1: return"https://s3-ap-south-1.amazonaws.com/";
                case AwsRegion.APNortheast2: return "https://s3-ap-northeast-2.amazonaws.com/";
                case AwsRegion.EUWest2: return "https://s3-eu-west-2.amazonaws.com/";
                case AwsRegion.USEast2: return "https://s3-us-east-2.amazonaws.com/";
                case AwsRegion.CACentral1: return "https://s3-ca-central-1.amazonaws.com/";
            }
            Utils.LogInfo("AmazonStorageView/GetAwsLinkByRegion", "ERROR", "AwsRegion Is not listed");
            return null;
        }

        
    }
}
