/*
 * Holds the options for how scan links are modified: three flags plus a free-text string. Modify
 * is derived and is true when any flag is on. Instances are loaded from Globals.settings or copied
 * from another instance. They are compared field by field with == and !=, and flattened into a
 * string dictionary, either raw or quoted for a database statement. Each flag setter also
 * announces Modify so bindings on the derived value refresh.
 */
using CyreRel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    internal class ModifyLinksViewModel : INotifyPropertyChanged
    {
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Derived value with no setter of its own. With only CompanyNameScanOption true, Modify is
        /// true; with all three flags false, it is false.
        /// </summary>
        public bool Modify
        {
            get { return (_ScanNameScanOption || _CompanyNameScanOption || _FreeTextScanOption); }
        }
        private bool _ScanNameScanOption;
        public bool ScanNameScanOption
        {
            get { return _ScanNameScanOption; }
            set
            {
                _ScanNameScanOption = value;
                NotifyPropertyChanged("ScanNameScanOption");
                NotifyPropertyChanged("Modify");
            }
        }

        private bool _CompanyNameScanOption;
        
        public bool CompanyNameScanOption
        {
            get { return _CompanyNameScanOption; }
            set
            {
                _CompanyNameScanOption = value;
                NotifyPropertyChanged("CompanyNameScanOption");
                NotifyPropertyChanged("Modify");
            }
        }

        private bool _FreeTextScanOption;

        public bool FreeTextScanOption
        {
            get { return _FreeTextScanOption; }
            set
            {
                _FreeTextScanOption = value;
                NotifyPropertyChanged("CompanyNameScanOption");
                NotifyPropertyChanged("FreeTextScanOption");
                NotifyPropertyChanged("Modify");
            }
        }

        private string _FreeText;

        public string FreeText
        {
            get { return _FreeText; }
            set
            {
                _FreeText = value;
                NotifyPropertyChanged("FreeText");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Copies backing fields directly, so no PropertyChanged events fire during the copy. A
        /// null model throws.
        /// </summary>
        public ModifyLinksViewModel(ModifyLinksViewModel model)
        {
            this._ScanNameScanOption = model._ScanNameScanOption;
            this._CompanyNameScanOption = model._CompanyNameScanOption;
            this._FreeTextScanOption = model._FreeTextScanOption;
            this._FreeText = model._FreeText;
        }

        /// <summary>
        /// With FromSettings false, all flags stay false and FreeText stays null. With true, values
        /// go through the setters, so notifications are raised, though no handler can be attached
        /// yet inside the constructor.
        /// </summary>
        public ModifyLinksViewModel(bool FromSettings)
        {
            if (FromSettings == true)
            {
                this.ScanNameScanOption = Globals.settings.ScanNameScanOption;
                this.CompanyNameScanOption = Globals.settings.CompanyNameScanOption;
                this.FreeTextScanOption = Globals.settings.FreeText;
                this.FreeText = Globals.settings.FreeTextScanOption;
            }
        }

        /// <summary>
        /// Same reference, including both null, gives true, and exactly one null gives false.
        /// Otherwise all three flags and FreeText must match. string.Compare is case-sensitive and
        /// treats two nulls as equal, but null and empty compare unequal.
        /// </summary>
        public static bool operator ==(ModifyLinksViewModel modelA, ModifyLinksViewModel modelB)
        {
            if (ReferenceEquals(modelA, modelB))
            {
                return true;
            }
            if (ReferenceEquals(modelA, null) || ReferenceEquals(modelB, null))
            {
                return false;
            }
            if ((modelA.ScanNameScanOption == modelB.ScanNameScanOption) &&
                (modelA.CompanyNameScanOption == modelB.CompanyNameScanOption) &&
                (modelA.FreeTextScanOption == modelB.FreeTextScanOption) &&
                (string.Compare(modelA.FreeText, modelB.FreeText) == 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Defined as the negation of ==, so it inherits the same null and reference handling.
        /// </summary>
        public static bool operator !=(ModifyLinksViewModel modelA, ModifyLinksViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// With ForDB, each value is wrapped in single quotes, for example 'True', and quotes
        /// inside FreeText are doubled. Without it, the raw bool strings are used. A null FreeText
        /// becomes an empty string in both forms, and Modify is written under ModifyScanLinkOption.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>();
                    
            if(ForDB)
            {
                tmpDictionary.Add("ModifyScanLinkOption", "'" + Modify.ToString() + "'");
                tmpDictionary.Add("ScanNameScanOption", "'" + ScanNameScanOption.ToString() + "'");
                tmpDictionary.Add("CompanyNameScanOption", "'" + CompanyNameScanOption.ToString() + "'");
                tmpDictionary.Add("FreeText", "'" + FreeTextScanOption.ToString() + "'");
                tmpDictionary.Add("FreeTextScanOption", "'" + (FreeText ?? string.Empty).Replace("'", "''") + "'");
            }
            else
            {
                tmpDictionary.Add("ModifyScanLinkOption", Modify.ToString());
                tmpDictionary.Add("ScanNameScanOption", ScanNameScanOption.ToString());
                tmpDictionary.Add("CompanyNameScanOption", CompanyNameScanOption.ToString());
                tmpDictionary.Add("FreeText", FreeTextScanOption.ToString());
                tmpDictionary.Add("FreeTextScanOption", FreeText ?? string.Empty);
            }

            return tmpDictionary;

        }

    }
}
