/*
 * Holds a checked flag and an ID number string, each raising PropertyChanged on set. The two
 * values are loaded from the global settings when FromSettings is true, or copied from another
 * instance. An edited copy can then be compared with the original through == and != and written
 * out by ToDictionary as quoted SQL literals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    class RapnetApiViewModel : INotifyPropertyChanged
    {
        private bool _RapnetChecked;
        private string _RapnetIDNumber;


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public bool RapnetChecked
        {
            get { return _RapnetChecked; }
            set
            {
                _RapnetChecked = value;
                NotifyPropertyChanged("RapnetChecked");
            }
        }
        public string RapnetIDNumber
        {
            get { return _RapnetIDNumber; }
            set
            {
                _RapnetIDNumber = value;
                NotifyPropertyChanged("RapnetIDNumber");
            }
        }

        /// <summary>
        /// With FromSettings false, both properties keep their defaults: false and null.
        /// </summary>
        public RapnetApiViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.RapnetChecked = CyreRel.Globals.settings.RapnetChecked;
                this.RapnetIDNumber = CyreRel.Globals.settings.RapnetIDNumber;
            }

        }

        /// <summary>
        /// Copies both values through the setters; model must be non-null.
        /// </summary>
        public RapnetApiViewModel(RapnetApiViewModel model)
        {
            this.RapnetChecked = model.RapnetChecked;
            this.RapnetIDNumber = model.RapnetIDNumber;

        }


        /// <summary>
        /// Both operands must be non-null; a null ID equals only another null ID.
        /// </summary>
        public static bool operator ==(RapnetApiViewModel modelA, RapnetApiViewModel modelB)
        {
            // String.Compare here is case-sensitive and culture-aware, so for example "ab" and
            // "AB" count as different IDs.
            if (modelA.RapnetChecked == modelB.RapnetChecked 
                && String.Compare(modelA.RapnetIDNumber, modelB.RapnetIDNumber) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Defined as the negation of ==, so both operands must be non-null here too.
        /// </summary>
        public static bool operator !=(RapnetApiViewModel modelA, RapnetApiViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            return true;
        }

        
        /// <summary>
        /// Both values come out as SQL literals: the flag as 'True' or 'False', and the ID with
        /// single quotes doubled and null written as ''; for example, 12'3 becomes '12''3'.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict.Add("RapnetChecked", "'" + this.RapnetChecked.ToString() + "'");
            dict.Add("RapnetIDNumber", "'" + (this.RapnetIDNumber ?? "").Replace("'", "''") + "'");

            return dict;
        }
    }


}
