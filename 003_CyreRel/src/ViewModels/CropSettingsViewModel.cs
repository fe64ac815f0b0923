/*
 * Holds the auto-crop switch and the margin options for a crop settings form, raising
 * PropertyChanged on each change. An instance starts empty, copies another instance, or loads from
 * Globals.settings. Loading reads only the auto-crop flag and the margin number, not the Margins
 * flag. ToDictionary exports only the auto-crop flag, while == compares all three values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace CyreRel.ViewModels
{
    class CropSettingsViewModel : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// The event handler for property changed events. This event is triggered when a property changes and it used to update the UI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only when a handler is attached, and always with the explicit name passed by the
        /// setter.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        #endregion Events

        #region Private Members

        private bool _AutoCrop;
        private bool _Margins;
        /// <summary>
        /// The margin is held as text, created by calling ToString on the numeric setting. It
        /// compares as text, so "5" and "05" differ.
        /// </summary>
        private string _MarginNumber;
        #endregion Private Members

        #region Public Members
        
        public bool AutoCrop
        {
            get
            {
                return _AutoCrop;
            }
            set
            {
                _AutoCrop = value;
                NotifyPropertyChanged("AutoCrop");
            }
        }

        public bool Margins
        {
            get
            {
                return _Margins;
            }
            set
            {
                _Margins = value;
                NotifyPropertyChanged("Margins");
            }
        }

        public string MarginNumber
        {
            get
            {
                return _MarginNumber;
            }
            set
            {
                _MarginNumber = value;
                NotifyPropertyChanged("MarginNumber");
            }
        }
        #endregion Public Members
        #region Constructors
        /// <summary>
        /// Copies all three values through the setters. Nothing can be subscribed yet, so no
        /// handlers run.
        /// </summary>
        public CropSettingsViewModel(CropSettingsViewModel model)
        {
            this.AutoCrop = model.AutoCrop;
            this.Margins = model.Margins;
            this.MarginNumber = model.MarginNumber;
        }

        /// <summary>
        /// Margins is not read here and stays false even when loading from settings.
        /// </summary>
        public CropSettingsViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.AutoCrop = Globals.settings.startAutoCrop;
                this.MarginNumber = Globals.settings.cropMarginNumber.ToString();
            }
        }

        #endregion Constructors
        #region Export Datas

        /// <summary>
        /// Both branches use the same startAutoCrop key. With ForDB true, the value is quoted, so
        /// true becomes 'True'. Margin values are not exported.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();

            if (ForDB)
            {
                settings.Add("startAutoCrop", "'" + this.AutoCrop.ToString() + "'");
            }
            else
            {
                settings.Add("startAutoCrop", this.AutoCrop.ToString());
            }

            return settings;
        }
        #endregion Export Datas
        #region Public methods & operators
        /// <summary>
        /// Compares the flags directly and the margin text with the culture-sensitive
        /// String.Compare. Two null margin strings count as equal.
        /// </summary>
        public static bool operator ==(CropSettingsViewModel modelA, CropSettingsViewModel modelB)
        {
            if (modelA.AutoCrop == modelB.AutoCrop &&
                 modelA.Margins == modelB.Margins &&
                 String.Compare(modelA.MarginNumber, modelB.MarginNumber) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(CropSettingsViewModel modelA, CropSettingsViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            return true;
        }
        #endregion Public methods & operators
    }
}
