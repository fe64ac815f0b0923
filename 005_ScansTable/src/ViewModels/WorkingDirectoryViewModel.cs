/*
 * Holds one working-folder path for binding and exports it as a quoted key/value map. The
 * constructor can seed the path from saved application settings, first filling an empty saved
 * value with a default directory. Two instances are equal when their path text matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    class WorkingDirectoryViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private string _WorkingFolder = "";
        public string WorkingFolder
        {
            get { return _WorkingFolder; }
            set
            {
                _WorkingFolder = value;
                NotifyPropertyChanged("WorkingFolder");
            }
        }
        
        /// <summary>
        /// With FromSettings false, WorkingFolder stays "". Any exception from the default lookup
        /// or from Save is swallowed, and the saved value is read either way.
        /// </summary>
        public WorkingDirectoryViewModel(bool FromSettings)
        {
            if (FromSettings)
            {
                try
                {
                    if (String.IsNullOrEmpty(CyreRel.Properties.Settings.Default.WorkingDirectoryPath))
                    {
                        CyreRel.Properties.Settings.Default.WorkingDirectoryPath = CyreRel.Utils.GetDefaultInstallationDir();
                        CyreRel.Properties.Settings.Default.Save();
                    }
                }
                catch
                {
                }
                WorkingFolder = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
            }
        }

        /// <summary>
        /// Both operands must be non-null, because each is dereferenced. string.Compare here is
        /// culture-sensitive and case-sensitive, so "C:\A" and "c:\a" are unequal.
        /// </summary>
        public static bool operator == (WorkingDirectoryViewModel modelA, WorkingDirectoryViewModel modelB)
        {
            if (string.Compare(modelA.WorkingFolder, modelB.WorkingFolder) == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Defined as the negation of ==, so it follows the same path comparison and the same
        /// non-null requirement.
        /// </summary>
        public static bool operator !=(WorkingDirectoryViewModel modelA, WorkingDirectoryViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            else
                return true;
        }

        /// <summary>
        /// With ForDB, embedded single quotes are doubled and null maps to empty, so C:\Jo's
        /// becomes 'C:\Jo''s'. Without it, the text is wrapped unchanged, leaving inner quotes
        /// single; a null path still gives '' because concatenation treats null as empty.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> UpdateData = new Dictionary<string, string>();
            if (ForDB)
            {
                UpdateData.Add("WorkingFolder", "'" + (WorkingFolder ?? "").Replace("'", "''") + "'");
            }
            else
            {
                UpdateData.Add("WorkingFolder", "'" + WorkingFolder + "'");
            }
            return UpdateData;
        }
    }
}
