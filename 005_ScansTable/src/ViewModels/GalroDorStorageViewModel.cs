/*
 * Gathers upload statistics for display: the plan's upload limit, counts of scans taken from the
 * local scan store, and a cloud scan count fetched in the background. Every value starts as a
 * loading message. The constructor fills all of them at once except the cloud count, which arrives
 * later through its setter and PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyreRel;
using System.Linq;
using System.Threading.Tasks;

namespace ScansTable.ViewModels {
    internal class GalroDorStorageViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _UploadsLimit = "Loading information...";
        public string UploadsLimit {
            get => _UploadsLimit;
            set {
                _UploadsLimit = value;
                NotifyPropertyChanged(nameof(UploadsLimit));
            }
        }

        private string _UploadedTable = "Loading information...";
        public string UploadedTable {
            get => _UploadedTable;
            set {
                _UploadedTable = value;
                NotifyPropertyChanged(nameof(UploadedTable));
            }
        }

        private string _UploadedPairsTable = "Loading information...";
        public string UploadedPairsTable {
            get => _UploadedPairsTable;
            set {
                _UploadedPairsTable = value;
                NotifyPropertyChanged(nameof(UploadedPairsTable));
            }
        }

        private string _UploadedCloud = "Loading information...";
        public string UploadedCloud {
            get => _UploadedCloud;
            set {
                _UploadedCloud = value;
                NotifyPropertyChanged(nameof(UploadedCloud));
            }
        }

        private string _UploadedMonth = "Loading information...";
        public string UploadedMonth {
            get => _UploadedMonth;
            set {
                _UploadedMonth = value;
                NotifyPropertyChanged(nameof(UploadedMonth));
            }
        }

        public GalroDorStorageViewModel() {
            // A limit of 0 is shown as Unlimited; any other value is shown as its own text.
            UploadsLimit = Globals.settings.uploads_limit.ToString().CompareTo("0") == 0 ? "Unlimited" : Globals.settings.uploads_limit.ToString();
            // Counts only non-deleted single scans; pair scans are counted separately on the next
            // line.
            UploadedTable = NewScansDB.OldScans.Where(x => x.PairScan == false && x.deleted == false).Count().ToString();
            UploadedPairsTable = NewScansDB.OldScans.Where(x => x.PairScan == true && x.deleted == false).Count().ToString();
            // Counts non-deleted single scans dated strictly after midnight on the first day of
            // the current month, since DateTime.Compare returns 1 only for a later time. A scan
            // stamped exactly at that midnight is left out, while one a second later counts.
            UploadedMonth = NewScansDB.OldScans.Where(x => x.deleted == false && x.PairScan == false && DateTime.Compare(x.ScanDate, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) == 1).Count().ToString();
            // Runs the server call on a worker thread so the constructor returns at once.
            // UploadedCloud keeps its loading text until the call returns, and its PropertyChanged
            // is then raised on that worker thread.
            Task.Run(() => UploadedCloud = Globals.DiacamAPI.GetScansCountFromServer(0));
        }
    }
}
