/*
 * Holds GIA API account data (key, monthly lookup limit and monthly usage) for display, along with
 * a loading flag. The server constructor starts a background fetch and fills the three strings
 * when it ends, raising PropertyChanged for each. The loading flag stays true for the whole fetch.
 * The copy constructor and the equality operators cover only the three strings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyreRel;

namespace ScansTable.ViewModels {
    internal class GiaApiViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// True only while a background fetch started by the server constructor is running.
        /// </summary>
        private bool _loading;
        public bool loading {
            get => _loading;
            set {
                _loading = value;
                NotifyPropertyChanged(nameof(loading));
            }
        }

        private string _GiaKey = "Loading information...";
        public string GiaKey {
            get => _GiaKey;
            set {
                _GiaKey = value;
                NotifyPropertyChanged(nameof(GiaKey));
            }
        }

        private string _MonthlyLookupsLimit = "Loading information...";
        public string MonthlyLookupsLimit {
            get => _MonthlyLookupsLimit;
            set {
                _MonthlyLookupsLimit = value;
                NotifyPropertyChanged(nameof(MonthlyLookupsLimit));
            }
        }

        private string _MonthlyUsage = "Loading information...";
        public string MonthlyUsage {
            get => _MonthlyUsage;
            set {
                _MonthlyUsage = value;
                NotifyPropertyChanged(nameof(MonthlyUsage));
            }
        }

        /// <summary>
        /// Copies only the three strings; loading stays false in the copy.
        /// </summary>
        public GiaApiViewModel(GiaApiViewModel model) {
            GiaKey = model.GiaKey;
            MonthlyLookupsLimit = model.MonthlyLookupsLimit;
            MonthlyUsage = model.MonthlyUsage;
        }

        public GiaApiViewModel(bool FromServer) {
            // Backing fields are set directly, so no notification fires here; the same text is
            // already their initial value.
            _GiaKey = "Loading information...";
            _MonthlyLookupsLimit = "Loading information...";
            _MonthlyUsage = "Loading information...";
            if (FromServer) {
                Dictionary<string, string> giaData = new Dictionary<string, string>();
                loading = true;
                // The fetch runs on a worker thread, so the constructor returns while the fields
                // still show the loading text.
                System.Threading.Tasks.Task.Run(() => { 
                    try {
                    giaData = Globals.DiacamAPI.getGiaData();
                    // A result needs more than one entry before it is read. The three keys are
                    // then looked up, and if one is missing the lookup throws and the catch below
                    // blanks all three.
                    if (giaData.Count>1) {
                        // Blank or whitespace values get fallbacks: an empty key, a usage of 0 and
                        // a limit of No Limit.
                        GiaKey = string.IsNullOrWhiteSpace(giaData["ApiKey"].ToString()) ? "" : giaData["ApiKey"].ToString();
                        MonthlyUsage = string.IsNullOrWhiteSpace(giaData["MonthlyUsage"].ToString()) ? "0" : giaData["MonthlyUsage"].ToString();
                        MonthlyLookupsLimit = string.IsNullOrWhiteSpace(giaData["MonthlyLookupsLimit"].ToString()) ? "No Limit" : giaData["MonthlyLookupsLimit"].ToString();
                    } else {
                        // A result with one entry or none is treated as no data, and all three
                        // fields are shown empty.
                        GiaKey = "";
                        MonthlyUsage = "";
                        MonthlyLookupsLimit = "";
                    }
                    } catch {
                        // Any failure, including an error from the server call or a missing key,
                        // leaves all three fields empty.
                        GiaKey = "";
                        MonthlyUsage = "";
                        MonthlyLookupsLimit = "";
                    } finally {
                        // Runs after every outcome, so loading returns to false once the fetch
                        // ends.
                        loading = false;
                    }
                });
            }
        }
        /// <summary>
        /// Handles nulls first: the same reference or two nulls are equal, and exactly one null is
        /// not. Otherwise the three strings are compared with string.Compare, and loading is
        /// ignored.
        /// </summary>
        public static bool operator ==(GiaApiViewModel modelA, GiaApiViewModel modelB) {
            if (ReferenceEquals(modelA, modelB))
                return true;
            if (ReferenceEquals(modelA, null) || ReferenceEquals(modelB, null))
                return false;
            if (string.Compare(modelA.GiaKey, modelB.GiaKey) == 0 &&
                string.Compare(modelA.MonthlyLookupsLimit, modelB.MonthlyLookupsLimit) == 0 &&
                string.Compare(modelA.MonthlyUsage, modelB.MonthlyUsage) == 0) {
                return true;
            } else {
                return false;
            }
        }

        public static bool operator !=(GiaApiViewModel modelA, GiaApiViewModel modelB) {
            if (modelA == modelB)
                return false;

            return true;
        }


    }
}
