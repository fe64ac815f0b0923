/*
 * Holds display options for a scan viewer page. Several boolean switches are each paired with a
 * Visibility property computed from them, and a size choice is stored as an integer index that
 * doubles as a Scan360ViewSize value. Each setter raises PropertyChanged for the option and for
 * every property derived from it, so bound controls refresh together. Only GTG, Zoom and the size
 * are loaded from Globals.settings, copied, compared and exported. The front, back, cert and
 * ownerDetails switches stay local to the view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace CyreRel.ViewModels
{
   public class B2cSettingsViewModel : INotifyPropertyChanged
   {

       #region Events

       /// <summary>
       /// The event handler for property changed events. This event is triggered when a property changes and it used to update the UI
       /// </summary>
       public event PropertyChangedEventHandler PropertyChanged;

       /// <summary>
       /// All callers pass explicit names, and the event is raised only when a handler is attached.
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

       private bool _GTG;
       private bool _Zoom;
       private bool _Size;
       private bool _ownerDetails;
       private bool _front;
       private bool _back;
       private bool _cert;

       private int _SizeIndex;
       private Scan360ViewSize _SizeValue;

       #endregion Private Members

       #region Public Members

       public bool GTG
       {
           get
           {
               return _GTG;
           }
           set
           {
               this._GTG = value;
               NotifyPropertyChanged("GTG");
           }
       }

       /// <summary>
       /// The setter also announces ZoomVisibility, whose value is computed from Zoom.
       /// </summary>
       public bool Zoom
       {
           get
           {
               return _Zoom;
           }
           set
           {
               _Zoom = value;
               NotifyPropertyChanged("Zoom");
               NotifyPropertyChanged("ZoomVisibility");
           }
       }

       /// <summary>
       /// The mapping is inverted. Zoom true gives Collapsed, which removes the element from
       /// layout, and Zoom false gives Visible.
       /// </summary>
       public Visibility ZoomVisibility
       {
           get
           {
               if (Zoom)
               {
                   return Visibility.Collapsed;
               }
               else
               {
                   return Visibility.Visible;
               }
           }
       }

       public bool front
       {
           get
           {
               return _front;
           }
           set
           {
               _front = value;
               NotifyPropertyChanged("front");
               NotifyPropertyChanged("frontVisibility");
           }
       }

       /// <summary>
       /// False gives Collapsed, so the element takes no layout space while off.
       /// </summary>
       public Visibility frontVisibility
       {
           get
           {
               if (front)
               {
                   return Visibility.Visible;
               }
               else
               {
                   return Visibility.Collapsed;
               }
           }
       }

       public bool ownerDetails
       {
           get
           {
               return _ownerDetails;
           }
           set
           {
               _ownerDetails = value;
               NotifyPropertyChanged("ownerDetails");
               NotifyPropertyChanged("ownerDetailsVisibility");
           }
       }

       /// <summary>
       /// Unlike the other switches, false here gives Hidden, which keeps the element's layout slot
       /// reserved.
       /// </summary>
       public Visibility ownerDetailsVisibility
       {
           get
           {
               if (ownerDetails)
               {
                   return Visibility.Visible;
               }
               else
               {
                   return Visibility.Hidden;
               }
           }
       }

       public bool back
       {
           get
           {
               return _back;
           }
           set
           {
               _back = value;
               NotifyPropertyChanged("back");
               NotifyPropertyChanged("backVisibility");
           }
       }

       public Visibility backVisibility
       {
           get
           {
               if (back)
               {
                   return Visibility.Visible;
               }
               else
               {
                   return Visibility.Collapsed;
               }
           }
       }

       public bool cert
       {
           get
           {
               return _cert;
           }
           set
           {
               _cert = value;
               NotifyPropertyChanged("cert");
               NotifyPropertyChanged("certVisibility");
           }
       }

       public Visibility certVisibility
       {
           get
           {
               if (cert)
               {
                   return Visibility.Visible;
               }
               else
               {
                   return Visibility.Collapsed;
               }
           }
       }

       /// <summary>
       /// Read-only and true only when the size index is 2. The SizeIndex and SizeValue setters
       /// therefore announce "Size" whenever the index changes.
       /// </summary>
       public bool Size
       {
           get
           {
               return _SizeIndex == 2;
           }
       }

       /// <summary>
       /// Stores any integer without a range check. The setter also announces SizeValue and Size,
       /// which are computed from this index.
       /// </summary>
       public int SizeIndex
       {
           get
           {
               return _SizeIndex;
           }
           set
           {
               _SizeIndex = value;
               NotifyPropertyChanged("SizeIndex");
               NotifyPropertyChanged("SizeValue");
               NotifyPropertyChanged("Size");
           }
       }
       /// <summary>
       /// Casts between the stored index and the enum. The setter writes the field directly rather
       /// than calling SizeIndex, so it raises all three names itself. For example, setting a
       /// member whose underlying value is 2 makes SizeIndex 2 and Size true.
       /// </summary>
       public Scan360ViewSize SizeValue
       {
           get
           {
               return (Scan360ViewSize)this.SizeIndex;
           }
           set
           {
               _SizeIndex = (int)value;
               NotifyPropertyChanged("SizeValue");
               NotifyPropertyChanged("SizeIndex");
               NotifyPropertyChanged("Size");
           }
       }
       #endregion Public Members

       #region Constructors

       /// <summary>
       /// Copies only GTG, Zoom and SizeIndex. The four view switches start false, so their
       /// Visibility properties start Collapsed or Hidden.
       /// </summary>
       public B2cSettingsViewModel(B2cSettingsViewModel model)
       {
           this.GTG = model.GTG;
           this.Zoom = model.Zoom;
           this.SizeIndex = model.SizeIndex;
       }

       /// <summary>
       /// Zoom is stored as the inverse of the magnify setting. For example, magnify true gives
       /// Zoom false, which makes ZoomVisibility Visible. ToDictionary inverts the value back when
       /// writing.
       /// </summary>
       public B2cSettingsViewModel(bool FromSettings = false)
       {
           if (FromSettings)
           {
               this.GTG = Globals.settings.FrontView;
               this.Zoom = !Globals.settings.magnify;
               this.SizeIndex = (int)Globals.settings.scan360ViewSize;
           }
       }

       #endregion Constructors

       #region Public methods & operators

       /// <summary>
       /// Compares only the persisted options. Two instances that differ only in front, back, cert
       /// or ownerDetails count as equal.
       /// </summary>
       static public bool operator ==(B2cSettingsViewModel modelA, B2cSettingsViewModel modelB)
       {
           if (modelA.GTG == modelB.GTG &&
               modelA.Zoom == modelB.Zoom &&
               modelA.Size == modelB.Size &&
               modelA.SizeIndex == modelB.SizeIndex)
           {
               return true;
           }
           return false;
       }

       static public bool operator !=(B2cSettingsViewModel modelA, B2cSettingsViewModel modelB)
       {
           if (modelA == modelB)
               return false;
           else
               return true;
       }

       /// <summary>
       /// With ForDB true, magnify is written as the negation of Zoom, matching the constructor.
       /// For example, Zoom true writes magnify as 'False', since bool.ToString gives "True" or
       /// "False". The size is written as its enum name in quotes. With ForDB false, the derived
       /// Size flag is exported as well.
       /// </summary>
       public Dictionary<string, string> ToDictionary(bool ForDB = false)
       {
           Dictionary<string, string> settings = new Dictionary<string, string>();

           if (ForDB)
           {
               settings.Add("FrontView", "'" + this.GTG.ToString() + "'");
               settings.Add("magnify", "'" + (!this.Zoom).ToString() + "'");
               settings.Add("scan360ViewSize", "'" + this.SizeValue.ToString() + "'");
           }
           else
           {
               settings.Add("GTG", this.GTG.ToString());
               settings.Add("Zoom", this.Zoom.ToString());
               settings.Add("Size", this.Size.ToString());
               settings.Add("SizeValue", this.SizeValue.ToString());
           }

           return settings;
       }
       #endregion Public methods & operators
   }
}
