/*
 * Provides storage usage figures as display strings, and each one starts as a loading placeholder.
 * The constructor starts a background task that reads the uploads limit from Globals.settings and
 * counts entries in NewScansDB.OldScans. Each placeholder is replaced as its value is computed, so
 * bound views first show the placeholders and then the figures one by one. These setters run on a
 * thread-pool thread, so their change notifications are raised there.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    class GalroDorStorageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Props
        private string _UploadsLimit = "Loading information...";
        private string _UploadedTable = "Loading information...";
        private string _UploadedPairsTable = "Loading information...";
        private string _UploadedCloud = "Loading information...";
        private string _UploadedMonth = "Loading information...";
        public string UploadsLimit { get { return _UploadsLimit; } set { _UploadsLimit = value; NotifyPropertyChanged("UploadsLimit"); } }
        public string UploadedTable { get { return _UploadedTable; } set { _UploadedTable = value; NotifyPropertyChanged("UploadedTable"); } }
        public string UploadedPairsTable { get { return _UploadedPairsTable; } set { _UploadedPairsTable = value; NotifyPropertyChanged("UploadedPairsTable"); } }
        public string UploadedCloud { get { return _UploadedCloud; } set { _UploadedCloud = value; NotifyPropertyChanged("UploadedCloud"); } }
        public string UploadedMonth { get { return _UploadedMonth; } set { _UploadedMonth = value; NotifyPropertyChanged("UploadedMonth"); } }
        #endregion

        #region Constructor
        public GalroDorStorageViewModel()
        {
            Task.Run(() =>
            {
                // A limit of 0 is shown as Unlimited; any other value is shown as its text.
                UploadsLimit = String.Compare(Globals.settings.uploads_limit.ToString(), "0") == 0 ? "Unlimited" : Globals.settings.uploads_limit.ToString();
                // Deleted scans are never counted, and single scans and pair scans are counted
                // apart by their PairScan flag.
                UploadedTable = NewScansDB.OldScans.Where(x => x.PairScan == false && x.deleted == false).Count().ToString();
                UploadedPairsTable = NewScansDB.OldScans.Where(x => x.PairScan == true && x.deleted == false).Count().ToString();
                UploadedCloud = NewScansDB.OldScans.Where(x => x.deleted == false && x.savedAWS == true).Count().ToString();
                // Counts non-deleted single scans dated strictly after the same moment one month
                // back. On March 31 the cutoff is the last day of February, because AddMonths
                // clamps to the length of the month.
                UploadedMonth = NewScansDB.OldScans.Where(x => x.deleted == false && x.PairScan == false && DateTime.Compare(x.ScanDate, DateTime.Now.AddMonths(-1)) == 1).Count().ToString();
            });
        }
        #endregion
    }
}
