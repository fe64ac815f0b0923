/*
 * Holds the state of an email-scans view: the list of scans to send, an HTML string to display and
 * a contact list.
 */
using CyreRel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels {
    public class EmailScansViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigning a new list through NewScanList raises PropertyChanged. Adding to or removing
        /// from the list raises nothing, since List&lt;T&gt; sends no change notifications.
        /// </summary>
        public List<NewScan> _NewScanList = new List<NewScan>();
        public List<NewScan> NewScanList {
            get => _NewScanList;
            set {
                _NewScanList = value;
                NotifyPropertyChanged(nameof(NewScanList));
            }
        }

        /// <summary>
        /// Auto-property holding a placeholder page; assigning it raises no PropertyChanged.
        /// Contacts stays null until assigned.
        /// </summary>
        public string HtmlToDisplay { get; set; } = "<style> body { color: black; } </style><HTML><body><h1 style=\"color:black;\">TEXT</h1></body></HTML>";
        public List<string> Contacts;

        public EmailScansViewModel() {

        }
    }
}
