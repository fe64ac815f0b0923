/*
 * Holds link-modification options: three flags that choose what to apply to scan links, plus a
 * free-text value. Modify is derived from the flags and is true when any of them is set, and each
 * flag's setter also raises change for Modify. Instances are filled from Globals.settings or
 * copied from another instance, can be compared with the overloaded == and !=, and are turned into
 * a dictionary of either quoted SQL literals or plain strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    class ModifyLinksViewModel : INotifyPropertyChanged
    {
        #region Props

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _ScanNameScanOption;
        private bool _CompanyNameScanOption;
        private bool _FreeTextScanOption;
        private string _FreeText;

        /// <summary>
        /// Read-only and computed on each read: only FreeTextScanOption set gives true, and all
        /// three flags false gives false.
        /// </summary>
        public bool Modify { get { return _ScanNameScanOption || _CompanyNameScanOption || _FreeTextScanOption; } }
        public bool ScanNameScanOption { get { return _ScanNameScanOption; } set { _ScanNameScanOption = value; NotifyPropertyChanged("ScanNameScanOption"); NotifyPropertyChanged("Modify"); } }
        public bool CompanyNameScanOption { get { return _CompanyNameScanOption; } set { _CompanyNameScanOption = value; NotifyPropertyChanged("CompanyNameScanOption"); NotifyPropertyChanged("Modify"); } }
        public bool FreeTextScanOption { get { return _FreeTextScanOption; } set { _FreeTextScanOption = value; NotifyPropertyChanged("CompanyNameScanOption");NotifyPropertyChanged("FreeTextScanOption"); NotifyPropertyChanged("Modify"); } }
        public string FreeText { get { return _FreeText; } set { _FreeText = value; NotifyPropertyChanged("FreeText"); } }

        #endregion

        #region Constructor

        /// <summary>
        /// Copies the backing fields directly, so the copy raises no notifications.
        /// </summary>
        public ModifyLinksViewModel(ModifyLinksViewModel model)
        {
            _ScanNameScanOption = model._ScanNameScanOption;
            _CompanyNameScanOption = model._CompanyNameScanOption;
            _FreeTextScanOption = model._FreeTextScanOption;
            _FreeText = model._FreeText;
        }

        /// <summary>
        /// With false, all flags stay false and FreeText stays null.
        /// </summary>
        public ModifyLinksViewModel(bool FromSettings)
        {
            if (FromSettings)
            {
                ScanNameScanOption = Globals.settings.ScanNameScanOption;
                CompanyNameScanOption = Globals.settings.CompanyNameScanOption;
                FreeTextScanOption = Globals.settings.FreeText;
                FreeText = Globals.settings.FreeTextScanOption;
            }
        }
        #endregion

        #region Operator overloads
        /// <summary>
        /// Flags are compared directly and FreeText with String.Compare after ToString, so FreeText
        /// must be non-null on both sides, and so must both operands.
        /// </summary>
        public static bool operator ==(ModifyLinksViewModel modelA, ModifyLinksViewModel modelB)
        {
            if (modelA.ScanNameScanOption == modelB.ScanNameScanOption &&
                modelA.CompanyNameScanOption == modelB.CompanyNameScanOption && 
                modelA.FreeTextScanOption == modelB.FreeTextScanOption &&
                String.Compare(modelA.FreeText.ToString(), modelB.FreeText.ToString()) == 0)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(ModifyLinksViewModel modelA, ModifyLinksViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region To Dictionary
        /// <summary>
        /// With ForDB, each value is wrapped in single quotes, and only the free-text value has its
        /// inner quotes doubled, because the others are the bool text True or False. Modify is
        /// stored under ModifyScanLinkOption even though it is derived from the flags.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> returnDic = new Dictionary<string, string>();
            if (ForDB)
            {
                returnDic.Add("ModifyScanLinkOption", "'" + (Modify.ToString()) + "'");
                returnDic.Add("ScanNameScanOption", "'" + ScanNameScanOption.ToString() + "'");
                returnDic.Add("CompanyNameScanOption", "'" + CompanyNameScanOption.ToString() + "'");
                returnDic.Add("FreeText", "'" + FreeTextScanOption.ToString() + "'");
                returnDic.Add("FreeTextScanOption", "'" + FreeText.ToString().Replace("'", "''") + "'");
            }
            else
            {
                // The plain form uses the same keys as the database form, with values left
                // unquoted.
                returnDic.Add("ModifyScanLinkOption", Modify.ToString());
                returnDic.Add("ScanNameScanOption", ScanNameScanOption.ToString());
                returnDic.Add("CompanyNameScanOption", CompanyNameScanOption.ToString());
                returnDic.Add("FreeText", FreeTextScanOption.ToString());
                returnDic.Add("FreeTextScanOption", FreeText.ToString());
            }
            return returnDic;



        }

        #endregion
    }
}
