/*
 * Backs a scan preview screen. It holds the size and show-items view models, five image adjustment
 * values kept as strings, and the pixel sizes of the preview images. From these it derives grid
 * row and column numbers that place the front, back and certificate images. The placement getters
 * read b2CSettings.SizeIndex and the front and back flags of ShowItems, so both objects must be
 * set before anything binds to them. Replacing either object raises change notices for all six
 * placement properties, which makes bound views read them again.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CyreRel.ViewModels
{
    public class ScanPreviewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Public fields that back the properties below; writing to them directly raises no change
        /// notice.
        /// </summary>
        public B2cSettingsViewModel _b2CSettings;
        public ShowItemsViewModel _ShowItems;
        public bool _Rapnet;
        public bool _WithFilters;

        public B2cSettingsViewModel b2CSettings
        {
            get { return _b2CSettings; }
            set
            {
                _b2CSettings = value;
                NotifyPropertyChanged("b2CSettings");
                // The placement getters depend on SizeIndex from this object, so all six are
                // announced when it is replaced. Only replacing the object raises them; a change
                // made inside the current object raises nothing here.
                NotifyPropertyChanged("FrontImgGridRow");
                NotifyPropertyChanged("BackImgGridRow");
                NotifyPropertyChanged("CertImgGridRow");
                NotifyPropertyChanged("FrontImgGridCol");
                NotifyPropertyChanged("BackImgGridCol");
                NotifyPropertyChanged("CertImgGridCol");
            }
        }
        public ShowItemsViewModel ShowItems
        {
            get { return _ShowItems; }
            set
            {
                _ShowItems = value;
                NotifyPropertyChanged("ShowItems");
                // The same six notices are raised here, because the placement getters also read
                // the front and back flags of this object.
                NotifyPropertyChanged("FrontImgGridRow");
                NotifyPropertyChanged("BackImgGridRow");
                NotifyPropertyChanged("CertImgGridRow");
                NotifyPropertyChanged("FrontImgGridCol");
                NotifyPropertyChanged("BackImgGridCol");
                NotifyPropertyChanged("CertImgGridCol");
            }
        }

        public string Saturation
        {
            get { return _Saturation; }
            set { _Saturation = value; NotifyPropertyChanged("Saturation"); }
        }
        public string Hue
        {
            get { return _Hue; }
            set { _Hue = value; NotifyPropertyChanged("Hue"); }
        }
        public string Brightness
        {
            get { return _Brightness; }
            set { _Brightness = value; NotifyPropertyChanged("Brightness"); }
        }
        public string Contrast
        {
            get { return _Contrast; }
            set { _Contrast = value; NotifyPropertyChanged("Contrast"); }
        }
        public string Sharpen
        {
            get { return _Sharpen; }
            set { _Sharpen = value; NotifyPropertyChanged("Sharpen"); }
        }

        public bool Rapnet
        {
            get { return _Rapnet; }
            set { _Rapnet = value; NotifyPropertyChanged("Rapnet"); }
        }
        public bool NotInProsses
        {
            get { return _NotInProsses; }
            set { _NotInProsses = value; NotifyPropertyChanged("NotInProsses"); }
        }
        public bool WithFilters
        {
            get { return _WithFilters; }
            set { _WithFilters = value; NotifyPropertyChanged("WithFilters"); }
        }


        public int FrontImgGridRow
        {
            get { return 0; }
        }
        /// <summary>
        /// With SizeIndex 2 or 1, the back image goes one row down when the front image is shown.
        /// With SizeIndex 0 or any other value, it stays in row 0.
        /// </summary>
        public int BackImgGridRow
        {
            get
            {
                if (b2CSettings.SizeIndex == 2)
                {
                    if (ShowItems.front)
                        return 1;
                    else
                        return 0;
                }
                else if (b2CSettings.SizeIndex == 1)
                {
                    if (ShowItems.front)
                        return 1;
                    else
                        return 0;
                }
                return 0;
            }
        }
        /// <summary>
        /// Trace with SizeIndex 2: front and back both shown gives row 2, one of them gives row 1,
        /// and neither gives row 0, so the images stack downward. With SizeIndex 1, the certificate
        /// drops to row 1 only when both are shown; otherwise, and for any other SizeIndex, it
        /// stays in row 0.
        /// </summary>
        public int CertImgGridRow
        {
            get
            {
                if (b2CSettings.SizeIndex == 2)
                {
                    if (ShowItems.front && ShowItems.back)
                        return 2;
                    else if(ShowItems.front || ShowItems.back)
                        return 1;
                    else
                        return 0;
                }
                else if (b2CSettings.SizeIndex == 1)
                {
                    if (ShowItems.front && ShowItems.back)
                        return 1;
                    else
                        return 0;
                }
                return 0;
            }
        }

        public int FrontImgGridCol
        {
            get { return 1; }
        }
        /// <summary>
        /// SizeIndex 1 puts the back image in column 2, beside the front one, when front is shown;
        /// every other case keeps column 1.
        /// </summary>
        public int BackImgGridCol
        {
            get
            {
                if (b2CSettings.SizeIndex == 2)
                {
                    return 1;
                }
                else if (b2CSettings.SizeIndex == 1)
                {
                    if (ShowItems.front)
                        return 2;
                    else // only back
                        return 1;
                }
                return 1;
            }
        }
        /// <summary>
        /// Only SizeIndex 0 moves the certificate sideways: both images shown gives column 3, one
        /// gives column 2 and none gives column 1, so the images sit in one row. SizeIndex 2, every
        /// branch of SizeIndex 1, and any other value give column 1.
        /// </summary>
        public int CertImgGridCol
        {
            get
            {
                if (b2CSettings.SizeIndex == 2)
                {
                    return 1;
                }
                else if (b2CSettings.SizeIndex == 1)
                {
                    if (ShowItems.front)
                    {
                        if (ShowItems.back)
                            return 1;
                        else
                            return 1;
                    }
                    else // only back
                        return 1;
                }
                else if (b2CSettings.SizeIndex == 0)
                {
                    if (ShowItems.front && ShowItems.back)
                        return 3;
                    else if (ShowItems.front || ShowItems.back)
                        return 2;
                    else
                        return 1;
                }
                return 1;
            }
        }


        public int MainPreviewImagesWidth
        {
            get { return _mainPreviewImagesWidth; }
            set { _mainPreviewImagesWidth = value; NotifyPropertyChanged("MainPreviewImagesWidth"); }
        }
        public int MainPreviewImagesHeight
        {
            get { return _mainPreviewImagesHeight; }
            set { _mainPreviewImagesHeight = value; NotifyPropertyChanged("MainPreviewImagesHeight"); }
        }
        public int MainOriginalImagesWidth
        {
            get { return _mainOriginalImagesWidth; }
            set { _mainOriginalImagesWidth = value; NotifyPropertyChanged("MainOriginalImagesWidth"); }
        }
        public int MainOriginalImagesHeight
        {
            get { return _mainOriginalImagesHeight; }
            set { _mainOriginalImagesHeight = value; NotifyPropertyChanged("MainOriginalImagesHeight"); }
        }
        #region Backing fields
            public bool _NotInProsses = true;
            public string _Saturation = "0";
            public string _Hue = "0";
            public string _Brightness = "0";
            public string _Contrast = "0";
            public string _Sharpen = "0";
            /// <summary>
            /// These initializers run before the constructor body, so Globals.MainModel and its
            /// scanCanonModel must already exist when a ScanPreviewModel is created. The preview
            /// and original sizes both start from the same PreviewOriginalViewDimentions value.
            /// </summary>
            private int _mainPreviewImagesWidth = Globals.MainModel.scanCanonModel.PreviewOriginalViewDimentions.Width;
            private int _mainPreviewImagesHeight = Globals.MainModel.scanCanonModel.PreviewOriginalViewDimentions.Height;
            private int _mainOriginalImagesWidth = Globals.MainModel.scanCanonModel.PreviewOriginalViewDimentions.Width;
            private int _mainOriginalImagesHeight = Globals.MainModel.scanCanonModel.PreviewOriginalViewDimentions.Height;
            /// <summary>
            /// The thumbnail size starts at 110 by 110 and changes only through the two properties
            /// below.
            /// </summary>
            private int _imagePreviewWidth = 110;
            private int _imagePreviewHeight = 110;
            public int ImagePreviewWidth
            {
                get { return _imagePreviewWidth; }
                set { _imagePreviewWidth = value; NotifyPropertyChanged("ImagePreviewWidth"); }
            }
            public int ImagePreviewHeight
            {
                get { return _imagePreviewHeight; }
                set { _imagePreviewHeight = value; NotifyPropertyChanged("ImagePreviewHeight"); }
            }
        #endregion

        /// <summary>
        /// FromDatabase is passed on to both nested view models, while Rapnet always comes from the
        /// global settings.
        /// </summary>
        public ScanPreviewModel(bool FromDatabase = false)
        { 
            // b2CSettings is set while ShowItems is still null. No handler can be attached to this
            // object during construction, though, so the placement getters that read both objects
            // do not run until a view binds afterwards.
            b2CSettings = new B2cSettingsViewModel(FromDatabase);
            ShowItems = new ShowItemsViewModel(FromDatabase);
            Rapnet = Globals.settings.RapnetChecked;
            Saturation = "0";
            Hue = "0";
            Brightness = "0";
            Contrast = "0";
            Sharpen = "0";
            NotifyPropertyChanged("Saturation");
            NotifyPropertyChanged("Hue");
            NotifyPropertyChanged("Brightness");
            NotifyPropertyChanged("Contrast");
            NotifyPropertyChanged("Sharpen");
        }

    }
}
