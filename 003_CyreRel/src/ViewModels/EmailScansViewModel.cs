/*
 * Holds state for an email-scans view: a list of NewScan items that raises a change notification
 * when replaced, an HTML string to show, and a list of contact strings that stays null until
 * something assigns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    public class EmailScansViewModel : INotifyPropertyChanged
    {
        #region Props
        public List<NewScan> _NewScanList = new List<NewScan>();
        /// <summary>
        /// Only assigning a new list raises the NewScanList change; adding to or removing from the
        /// current List&lt;NewScan&gt; raises nothing, because List&lt;T&gt; has no change
        /// notification.
        /// </summary>
        public List<NewScan> NewScanList { get { return _NewScanList; } set { _NewScanList = value; NotifyPropertyChanged("NewScanList"); } }
        /// <summary>
        /// This auto-property raises no PropertyChanged, so a view bound to it only sees the value
        /// it reads first unless it reads again.
        /// </summary>
        public string HtmlToDisplay { get; set;} = "<style> body { color: black; } </style><HTML><body><h1 style=\"color:black;\">TEXT</h1></body></HTML>";

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

         //Contacts to choose to add them to the list
           public List<String> Contacts;
        #region Constructor
        public EmailScansViewModel()
        {
            
        }
        #endregion
    }
}
