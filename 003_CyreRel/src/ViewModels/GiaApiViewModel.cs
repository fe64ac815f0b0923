/*
 * Holds the API key, monthly lookup limit and monthly usage as display strings, plus a loading
 * flag. Built with FromServer, the constructor sets loading and starts a background task that
 * fetches a dictionary from Globals.TorberioAPI.getGiaData, fills the three strings, and clears
 * loading when it ends, whether the fetch worked or not. The copy constructor and the overloaded
 * == and != let an edited copy be compared with the fetched values, and that comparison ignores
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    class GiaApiViewModel : INotifyPropertyChanged
    {

        #region Props

        private string _GiaKey = "Loading information...";
        private string _MonthlyLookupsLimit = "Loading information...";
        private string _MonthlyUsage = "Loading information...";
        private bool _loading = false;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public bool loading { get { return _loading; } set { _loading = value; NotifyPropertyChanged("loading"); } }
        public string GiaKey { get { return _GiaKey; } set { _GiaKey = value; NotifyPropertyChanged("GiaKey"); } }
        public string MonthlyLookupsLimit { get { return _MonthlyLookupsLimit; } set { _MonthlyLookupsLimit = value; NotifyPropertyChanged("MonthlyLookupsLimit"); } }
        public string MonthlyUsage { get { return _MonthlyUsage; } set { _MonthlyUsage = value; NotifyPropertyChanged("MonthlyUsage"); } }

        #endregion

        #region Constructor

        /// <summary>
        /// Copies the three strings only; loading keeps its false default.
        /// </summary>
        public GiaApiViewModel(GiaApiViewModel model)
        {
            GiaKey = model.GiaKey;
            MonthlyLookupsLimit = model.MonthlyLookupsLimit;
            MonthlyUsage = model.MonthlyUsage;
        }

        public GiaApiViewModel(bool FromServer)
        {
            _GiaKey = "Loading information...";
            _MonthlyLookupsLimit = "Loading information...";
            _MonthlyUsage = "Loading information...";

            if (FromServer)
            {
                Dictionary<string, string> giaData = new Dictionary<string, string>();
                // loading is set before the task starts, so it is already true when the
                // constructor returns.
                loading = true;
                Task.Run(() =>
                {
                    try
                    {
                    giaData = Globals.TorberioAPI.getGiaData();
                    // More than one entry counts as a usable response; a response with 0 or 1
                    // entries blanks all three values.
                    if (giaData.Count > 1)
                    {
                        // Blank values get defaults: the key becomes empty, usage becomes 0 and
                        // the limit becomes No Limit. A missing key throws KeyNotFoundException,
                        // which the catch below turns into the all-blank state.
                        GiaKey = string.IsNullOrWhiteSpace(giaData["ApiKey"].ToString()) ? "" : giaData["ApiKey"].ToString();
                        MonthlyUsage = string.IsNullOrWhiteSpace(giaData["MonthlyUsage"].ToString()) ? "0" : giaData["MonthlyUsage"].ToString();
                        MonthlyLookupsLimit = string.IsNullOrWhiteSpace(giaData["MonthlyLookupsLimit"].ToString()) ? "No Limit" : giaData["MonthlyLookupsLimit"].ToString();
                    }
                    else
                    {
                        GiaKey = "";
                        MonthlyUsage = "";
                        MonthlyLookupsLimit = "";
                    }

                    }
                    catch (Exception)
                    {
                        // Any failure, including a fetch that throws, leaves all three values
                        // empty instead of the placeholder.
                        GiaKey = "";
                        MonthlyUsage = "";
                        MonthlyLookupsLimit = "";
                    }
                    finally
                    {
                        // Runs on every path, so the loading flag does not stay set after the task
                        // ends.
                        loading = false;
                    }
                });
            }
        }
        #endregion

        #region Operator overloads
        /// <summary>
        /// Compares the three strings with String.Compare, where two nulls count as equal; the
        /// operands themselves must be non-null.
        /// </summary>
        public static bool operator ==(GiaApiViewModel modelA, GiaApiViewModel modelB)
        {
            if (String.Compare(modelA.GiaKey, modelB.GiaKey) == 0 &&
                String.Compare(modelA.MonthlyLookupsLimit, modelB.MonthlyLookupsLimit) == 0 &&
                String.Compare(modelA.MonthlyUsage, modelB.MonthlyUsage) == 0)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(GiaApiViewModel modelA, GiaApiViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
