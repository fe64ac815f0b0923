/*
 * Holds the cropping options as bindable properties: an auto-crop flag, a margins flag and the
 * margin amount kept as text. An instance is loaded from the global settings or copied from
 * another instance. The equality operators compare all three fields, while ToDictionary carries
 * only the auto-crop flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyreRel;

namespace ScansTable.ViewModels {
    internal class CropSettingsViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _AutoCrop;
        public bool AutoCrop {
            get => _AutoCrop;
            set {
                _AutoCrop = value;
                NotifyPropertyChanged(nameof(AutoCrop));
            }
        }

        private bool _Margins;
        public bool Margins {
            get => _Margins;
            set {
                _Margins = value;
                NotifyPropertyChanged(nameof(Margins));
            }
        }

        private string _MarginNumber;
        public string MarginNumber {
            get => _MarginNumber;
            set {
                _MarginNumber = value;
                NotifyPropertyChanged(nameof(MarginNumber));
            }
        }

        /// <summary>
        /// Copies all three fields through their setters, so the copy compares equal to its source.
        /// </summary>
        public CropSettingsViewModel(CropSettingsViewModel model) {
            AutoCrop = model.AutoCrop;
            Margins = model.Margins;
            MarginNumber = model.MarginNumber;
        }
        /// <summary>
        /// With true, loads AutoCrop and the margin number (converted to text) from the global
        /// settings; Margins is not read here and stays false.
        /// </summary>
        public CropSettingsViewModel(bool FromSettings = false) {
            if (FromSettings) {
                AutoCrop = Globals.settings.startAutoCrop;
                MarginNumber = Globals.settings.cropMarginNumber.ToString();
            }
        }

        /// <summary>
        /// Emits only startAutoCrop. bool.ToString gives True or False, so with ForDB the value
        /// becomes 'True' or 'False' in single quotes.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false) {
            Dictionary<string, string> doc = new Dictionary<string, string>();
            if (ForDB) {
                doc.Add("startAutoCrop", "'" + AutoCrop.ToString() + "'");
            } else {
                doc.Add("startAutoCrop", AutoCrop.ToString());
            }
            return doc;
        }
        /// <summary>
        /// Equal only when both flags match and the margin text is equal under string.Compare,
        /// where two nulls count as equal.
        /// </summary>
        public static bool operator ==(CropSettingsViewModel modelA, CropSettingsViewModel modelB) {
            if ((modelA.AutoCrop == modelB.AutoCrop) &&
                (modelA.Margins == modelB.Margins) &&
                (string.Compare(modelA.MarginNumber, modelB.MarginNumber) == 0)) {
                return true;
            }
            return false;
        }

        public static bool operator !=(CropSettingsViewModel modelA, CropSettingsViewModel modelB) {
            if (modelA == modelB) {
                return false;
            }
            return true;
        }
    }
}
