/*
 * Holds one working-folder path for binding, optionally seeded from Globals.local_path, compares
 * instances by that path, and exports it as a one-entry dictionary.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Data.SQLite;
using System.Data.Odbc;
using Simplexcel;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using System.Management;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using HtmlAgilityPack;
using RestSharp;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyreRel.ViewModels
{
    class WorkingDirectoryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as "" unless the constructor copies Globals.local_path into it.
        /// </summary>
        private string _WorkingFolder = "";

        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the NotifyPropertyChanged method to raise the event 
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string WorkingFolder
        {
            get { return _WorkingFolder; }
            set
            {
                _WorkingFolder = value;
                NotifyPropertyChanged("WorkingFolder");
            }
        }

        #region Constractor

        /// <summary>
        /// With FromSettings false the folder stays "".
        /// </summary>
        public WorkingDirectoryViewModel(bool FromSettings)
        {
            if (FromSettings)
                this.WorkingFolder = Globals.local_path;
        }
        #endregion

        #region Operators
        public static bool operator == (WorkingDirectoryViewModel modelA, WorkingDirectoryViewModel modelB)
        {
            // ReferenceEquals avoids calling this operator recursively. Two nulls, or the same
            // instance, are equal.
            if (object.ReferenceEquals(modelA, modelB)) return true;
            if (object.ReferenceEquals(modelA, null) || object.ReferenceEquals(modelB, null)) return false;
            // Uses culture-sensitive, case-sensitive string.Compare, so "C:\a" and "c:\a" differ,
            // while two null folders compare equal.
            if (string.Compare(modelA.WorkingFolder, modelB.WorkingFolder) == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Defined as the negation of ==, so the null rules match.
        /// </summary>
        public static bool operator !=(WorkingDirectoryViewModel modelA, WorkingDirectoryViewModel modelB)
        {
            if (modelA == modelB) return false;
            else return true;
        }
        #endregion

        /// <summary>
        /// Whatever ForDB is, the result holds one entry with the folder wrapped in single quotes.
        /// For example, C:\scans becomes 'C:\scans'.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
           
            if(ForDB)
            {
                list.Add("WorkingFolder", "'" + this.WorkingFolder + "'");
            }
            else
            {
                list.Add("WorkingFolder", "'" + this.WorkingFolder + "'");
            }
            return list;
        }
    }
}
