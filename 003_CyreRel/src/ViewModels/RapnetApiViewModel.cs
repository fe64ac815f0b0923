using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{

    /// <summary>
    ///     For binding Rapnet configuration with
    ///     string types instead of the settings object's
    ///     objects with differnt types.
    /// </summary>
    internal class RapnetApiViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _RapnetChecked;
        private string _RapnetIDNumber;

        public bool RapnetChecked
        {
            get { return _RapnetChecked; }
            set { _RapnetChecked = value; NotifyPropertyChanged("RapnetChecked"); }
        }
        public string RapnetIDNumber
        {
            get { return _RapnetIDNumber; }
            set { _RapnetIDNumber = value; NotifyPropertyChanged("RapnetIDNumber"); }
        }

        /// <summary>
        ///     Build a RapneApiViewModel
        ///     with specified parameteres
        /// </summary>
        /// <param name="FromSettings">
        ///     When building an object with no parameteres we expect it to 
        ///     be built with parameteres from the global Settings object's properties
        /// </param>
        public RapnetApiViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.RapnetChecked = Globals.settings.RapnetChecked;
                // The ID is copied without the null-to-empty step the proxy model uses, so
                // RapnetIDNumber can be null here.
                this.RapnetIDNumber = Globals.settings.RapnetIDNumber;
            }
        }

        /// <summary>
        ///     Enables the creation of a model from
        ///     another model.
        ///     This is used when we change the current model 
        ///     and we need the pervious one to compare perviously
        ///     when the user clicked on OK && CANCEL.
        /// </summary>
        /// <param name="model">
        ///     A previously created or declared RapnetApiViewModel
        ///     that we will build a new one based upon it.
        /// </param>
        public RapnetApiViewModel(RapnetApiViewModel model)
        {
            // This is a field-for-field copy, kept as the snapshot that == compares the edited
            // model against.
            this.RapnetChecked = model.RapnetChecked;
            this.RapnetIDNumber = model.RapnetIDNumber;
        }

        /// <summary>
        ///     Compare two RapnetApiViewModels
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
        public static bool operator ==(RapnetApiViewModel modelA, RapnetApiViewModel modelB)
        {
            // Both operands must be non-null. Since == is overloaded,
            // use ReferenceEquals to test a model for null.
            if (modelA.RapnetChecked == modelB.RapnetChecked
                && String.Compare(modelA.RapnetIDNumber, modelB.RapnetIDNumber) == 0)
            {
                return true;
            }
            else
                return false;

        }


        public static bool operator !=(RapnetApiViewModel modelA, RapnetApiViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            else
                return true;
        }


        public Dictionary<string,string> ToDictionary(bool ForDB = false)
        {
            // ForDB is not read, so both values are always quoted SQL literals. True gives 'True',
            // a null ID gives '', and any quote inside the ID is doubled.
            return new Dictionary<string, string>()
            {
                {"RapnetChecked", "\'" + this.RapnetChecked.ToString() + "\'" },
                {"RapnetIDNumber" , "\'" + (this.RapnetIDNumber ?? "").Replace("\'", "\'\'") + "\'" }
            };
        }
    }
   
}
