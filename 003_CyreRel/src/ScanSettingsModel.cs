/*
 * Holds one set of scan settings: four text keys (item, type, scan type, background) plus camera
 * exposure, colour, camera position, five LED switches and which plate to rotate. Values arrive
 * either as text by column header through SetValueByHeader, which routes each one to a string
 * property that parses it and logs and ignores failures, or as typed values through the full
 * constructor. Every value ends in a private field reached through its typed Value property. The
 * object then renders itself as SQL text (select condition, column definitions, insert and upsert
 * statements), hands itself to NewScansDB for saving, and compares by value through Equals and the
 * == operator.
 */
using System;
using System.Collections.Generic;

namespace CyreRel
{
    /// <summary>
    /// A mutable settings record. Each setting has a typed Value property over its field and, for
    /// most, a string property that parses text into it, so text input and typed input share one
    /// store.
    /// </summary>
    public class ScanSettingsModel 
    {

        
        

        private Dictionary<string, string> keyValueScanSettings = null;
        /// <summary>
        /// The four key strings are stored only after their setters have removed spaces and
        /// lowercased them, so lookups and SQL keys match whatever spacing or case the input used.
        /// </summary>
        private string _item;
        private string _type;
        private string _scanType;
        private string _background;
        private string _tvString;
        private string _isoString;
        /// <summary>
        /// Bounds used only by ZoomValue. CameraZoomValue and the other numeric settings have no
        /// clamping.
        /// </summary>
        public readonly int MAX_CAMERA_ZOOM = 100;
        public readonly int MIN_CAMERA_ZOOM = 1;
        /// <summary>
        /// Defaults used by the parameterless and key-only constructors until a setter overrides
        /// them.
        /// </summary>
        private int _zoom = 1;
        private double _tv = 400;
        private int _iso = 400;
        private int _contrast = 0;
        private int _saturation = 0;
        private int _colorTemp = 3500;
        private int _colorTone = 0;
        private int _cameraTilt = 0;
        /// <summary>
        /// Starts at 0 and is set only through CameraZoom or CameraZoomValue; neither constructor
        /// assigns it.
        /// </summary>
        private int _cameraZoom = 0;
        private int _cameraVertical = 0;
        private bool _led1 = false;
        private bool _led2 = false;
        private bool _led3 = false;
        private bool _led4 = false;
        private bool _led5 = false;
        /// <summary>
        /// Bottom is both the starting value and the fallback StringToArduinoPlateType returns for
        /// unrecognised text.
        /// </summary>
        private ArduinoPlateType _arduinoPlateToRotate = ArduinoPlateType.Bottom;
        /// <summary>
        /// Filled only by the "crop" header in SetValueByHeader. It is shown by ToString but not
        /// written by the insert queries, which always store an empty Crop.
        /// </summary>
        public string TempCrop;

        /// <summary>
        /// item type
        /// </summary>
        public string Item {
            get { return _item; }
            // Calling Replace on a null value throws NullReferenceException, so a null item is
            // rejected before the field changes. The same holds for Type, ScanType and Background.
            set { _item = value.Replace(" ", "").ToLower(); }
        }
        /// <summary>
        /// slides //negs
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value.Replace(" ", "").ToLower(); }
        }
        /// <summary>
        /// single //dia
        /// </summary>
        public string ScanType
        {
            get { return _scanType; }
            // After removing spaces and lowercasing, every "on" substring is removed as well,
            // anywhere in the text. For example "Single On" becomes "singleon" and then "single".
            set { _scanType = value.Replace(" ", "").ToLower().Replace("on",""); }
        }
        /// <summary>
        /// white/black
        /// </summary>
        public string Background
        {
            get { return _background; }
            set { _background = value.Replace(" ", "").ToLower(); }
        }
        /// <summary>
        /// 1 - 100
        /// </summary>
        public int ZoomValue
        {
            get { return _zoom; }
            set
            {
                // The clamp keeps the stored zoom in 1 to 100. For example 150 is stored as 100
                // and 0 or any negative value is stored as 1.
                if (value!= _zoom)
                    _zoom = Math.Min(MAX_CAMERA_ZOOM, Math.Max(MIN_CAMERA_ZOOM, value));
            }
        }
        /// <summary>
        /// Write-only text entry for zoom. A parsed number still passes through ZoomValue's clamp.
        /// </summary>
        public string Zoom {
            set
            {
                // int.Parse throws on null, non-numeric or out-of-range text. The catch logs the
                // problem and leaves the previous zoom in place, so the caller never sees the
                // failure. Contrast, Saturation, ColorTemp, ColorTone, CameraTilt, CameraZoom and
                // CameraVertical follow the same pattern.
                try
                {
                    ZoomValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed Zoom: " + ex);
                }

            }
        }

        /// <summary>
        /// 1/4000
        /// </summary>
        public double TvValue
        {
            get { return _tv; }
            set
            {
                if ( value != _tv)
                    _tv = value;
            }
        }
        public string Tv
        {
            set
            {
                try
                {
                    // double.Parse uses the current culture, so the decimal separator it accepts
                    // depends on the machine's settings. On failure the previous exposure value
                    // stays.
                    TvValue = double.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed TvValue: " + ex);
                }

            }
        }
        /// <summary>
        /// 50 - 3200
        /// </summary>
        public int IsoValue
        {
            get { return _iso; }
            set
            {
                if (value != _iso)
                    _iso = value;
            }
        }
        public string Iso
        {
            set
            {
                // The raw text is kept before parsing, so it is stored even when the parse fails
                // and IsoValue keeps its old number.
                _isoString = value;
                try
                {
                    IsoValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed IsoValue: " + ex);
                }

            }
        }
        /// <summary>
        /// -50 - 50
        /// </summary>
        public int ContrastValue
        {
            get { return _contrast; }
            set
            {
                if (value != _contrast)
                    _contrast = value;
            }
        }
        public string Contrast 
        {
            set
            {
                try
                {
                    ContrastValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed Contrast: " + ex);
                }

            }
        }
        /// <summary>
        /// -50 - 50
        /// </summary>
        public int SaturationValue
        {
            get { return _saturation; }
            set
            {
                if (value != _saturation)
                    _saturation = value;
            }
        }
        public string Saturation {
            get {
                // The getter returns the number as plain integer text, which the setter can parse
                // back, so reading and writing this property round-trips.
                return SaturationValue.ToString();
            }
            set
            {
                try
                {
                    SaturationValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed Saturation: " + ex);
                }

            }
        }
       
        /// <summary>
        /// 3500 - 7500
        /// </summary>
        public int ColorTempValue
        {
            get { return _colorTemp; }
            set
            {
                if (value != _colorTemp)
                    _colorTemp = value;
            }
        }
        public string ColorTemp
        {
            get { return ColorTempValue.ToString(); }
            set
            {
                try
                {
                    ColorTempValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed ColorTemp: " + ex);
                }

            }
        }
        /// <summary>
        /// -50 - 50
        /// </summary>
        public int ColorToneValue
        {
            get { return _colorTone; }
            set
            {
                if (value!=_colorTone)
                    _colorTone = value;
            }
        }
        public string ColorTone
        {
            get { return ColorToneValue.ToString(); }
            set
            {
                try
                {
                    ColorToneValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed ColorToneValue: " + ex);
                }

            }
        }
        /// <summary>
        /// 0 - 180
        /// </summary>
        public int CameraTiltValue
        {
            get { return _cameraTilt; }
            set
            {
                if (value != _cameraTilt)
                    _cameraTilt = value;
            }
        }
        public string CameraTilt
        {
            get { return CameraTiltValue.ToString() ; }
            set
            {
                try
                {
                    CameraTiltValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed CameraTilt: " + ex);
                }

            }
        }
        /// <summary>
        /// 0 - 180
        /// </summary>
        public int CameraZoomValue
        {
            get { return _cameraZoom; }
            set
            {
                if (value != _cameraZoom)
                    _cameraZoom = value;
            }
        }
        public string CameraZoom
        {
            get { return CameraZoomValue.ToString() ; }
            set
            {
                try
                {
                    CameraZoomValue = (int.Parse(value));
                }
                catch (Exception ex)
                {
                    // This setter alone reports failures through Utils.LogInfo with an ERROR tag.
                    // The other setters write to the console.
                    Utils.LogInfo("ScanSettingsModel/CameraZoom:","ERROR", "value change failed CameraZoomValue: " + ex);
                }

            }
        }
        /// <summary>
        /// 0 - 180
        /// </summary>
        public int CameraVerticalValue
        {
            get { return _cameraVertical; }
            set
            {
                if (value != _cameraVertical)
                    _cameraVertical = value;
            }
        }
        public string CameraVertical
        {
            get { return CameraVerticalValue.ToString(); }
            set
            {
                try
                {
                    CameraVerticalValue = int.Parse(value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("value change failed CameraVertical: " + ex);
                }

            }
        }
        /// <summary>
        /// no//yes
        /// </summary>
        public bool Led1Value
        {
            get { return _led1; }
            set
            {
                if (value != _led1)
                    _led1 = value;
            }
        }
        public string Led1
        {
            // bool.ToString yields "True" or "False". StringBoolean lowercases its input, so this
            // text can be written back through the setter unchanged.
            get { return Led1Value.ToString(); }
            set
            {
                // No try/catch here: a null value makes StringBoolean throw on ToLower, and that
                // exception reaches the caller.
                Led1Value = StringBoolean(value);
            }
        }

        /// <summary>
        /// no//yes
        /// </summary>
        public bool Led2Value
        {
            get { return _led2; }
            set
            {
                if (value != _led2)
                    _led2 = value;
            }
        }
        public string Led2
        {
            get { return Led2Value.ToString(); }
            set
            {
                Led2Value = StringBoolean(value);
            }
        }
        /// <summary>
        /// no//yes
        /// </summary>
        public bool Led3Value
        {
            get { return _led3; }
            set
            {
                if (value != _led3)
                    _led3 = value;
            }
        }
        public string Led3
        {
            get { return Led3Value.ToString(); }
            set
            {
                Led3Value = StringBoolean(value);
            }
        }
        /// <summary>
        /// no//yes
        /// </summary>
        public bool Led4Value
        {
            get { return _led4; }
            set
            {
                if (value != _led4)
                    _led4 = value;
            }
        }
        public string Led4
        {
            get { return Led4Value.ToString(); }
            set
            {
                Led4Value = StringBoolean(value);
            }
        }
        /// <summary>
        /// no//yes
        /// </summary>
        public bool Led5Value
        {
            get { return _led5; }
            set
            {
                if (value != _led5)
                    _led5 = value;
            }
        }
        public string Led5
        {
            get { return Led5Value.ToString(); }
            set
            {
                Led5Value = StringBoolean(value);
            }
        }

        /// <summary>
        /// Convert the settings string to a boolean
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool StringBoolean(string str)
        {
            // Matching is case-insensitive. "TRUE", "1" and "On" all give true, and "False", "0"
            // and "OFF" all give false.
            switch (str.ToLower())
            {
                case "true":
                case "1":
                case "on":
                    return true;
                case "false":
                case "0":
                case "off":
                    return false;
                // Any other text, including an empty string, is logged and treated as off, so the
                // LED ends up false instead of keeping its previous value.
                default:
                    Console.WriteLine("string value was not converted to boolean: " + str);
                    return false;
            }
        }

        /// <summary>
        ///  Bottom/Top - only for slides
        /// </summary>
        public ArduinoPlateType ArduinoPlateToRotateValue
        {
            get { return _arduinoPlateToRotate; }
            set
            {
                if (value != _arduinoPlateToRotate)
                    _arduinoPlateToRotate = value;
            }
        }
        /// <summary>
        /// Write-only. Unlike the numeric string setters, a bad value here does not keep the old
        /// setting; it resets the plate to Bottom.
        /// </summary>
        public string ArduinoPlateToRotate
        {
            set
            {
                ArduinoPlateToRotateValue = StringToArduinoPlateType(value);
            }
        }
        private ArduinoPlateType StringToArduinoPlateType(string value)
        {
            // Case-insensitive, so "Top" and "TOP" both match. A null value throws on ToLower
            // because there is no catch.
            switch (value.ToLower())
            {
                case "bottom":
                    return ArduinoPlateType.Bottom;
                case "top":
                    return ArduinoPlateType.Top;
                default:
                    Console.WriteLine("string value was not converted to ArduinoPlateType: " + value);
                    return ArduinoPlateType.Bottom;
            }
        }
    /// <summary>
    /// Constructor
    /// </summary>
    public ScanSettingsModel()
        {
           
        }
        /// <summary>
        /// Constructor with only keys
        /// </summary>
        /// <param name="item"> The item type which is being scanned</param>
        /// <param name="type"> The slide type -1: slides 2: negatives</param>
        /// <param name="scanType"> -1 single frame, 2 bundle of the slide</param>
        /// <param name="background"> The slide tray background color</param>
        public ScanSettingsModel(string item, string type, string scanType, string background)
        {
            // Each key setter strips spaces and lowercases, and throws on null. The other settings
            // keep their field defaults: zoom 1, Tv 400, ISO 400, colour temperature 3500 and
            // colour tone 0.
            this.Item = item;
            this.Type = type;
            this.ScanType = scanType;
            this.Background = background;
        }
        /// <summary>
        /// Full constructor
        /// </summary>
        /// <param name="item"> The item type which is being scanned</param>
        /// <param name="type"> The slide type -1: slides 2: negatives</param>
        /// <param name="scanType"> -1 single frame, 2 bundle of the slide</param>
        /// <param name="backgroundColor"> The slide tray background color</param>
        /// <param name="zoom"> The zoom value which affects the image magnification and should be selected according to the item being scanned. </param>
        /// <param name="tv"> The exposure value which adjust the brightness. The slower the shutter speed is the lighter the image will get.</param>
        /// <param name="iso"> The sensor sensitivity which adjust the brightness as well. </param>
        /// <param name="contrast"> Adjusts the contrast value in the final image </param>
        /// <param name="saturation"> Adjusts the colorfulness in the final image </param>
        /// <param name="colorTemp"> Adjusting the white points of the light source which might make the image colder or warmer </param>
        /// <param name="colorTone"> Linear adjustment of the RGB values which adjust the tone in the images </param>
        /// <param name="cameraTilt"> The horizontal angle of the camera arm from the marking in the platform </param>
        /// <param name="cameraVertical"> The vertical angle of the camera arm from the marking in the platform </param>
        /// <param name="led1"> Each Led on the device is set accordingly to the slide type (positive/negative) </param>
        /// <param name="led2"></param>
        /// <param name="led3"></param>
        /// <param name="led4"></param>
        /// <param name="led5"></param>
        /// <param name="arduinoPlateToRotate"> The platform which will be rotated before the capture (only when there is more than one slide inside like the prints) </param>
        public ScanSettingsModel(string Item, string Type, string ScanType, string Background, 
            int Zoom, double Tv, int Iso, int Contrast,
            int Saturation, int ColorTemp, int ColorTone, int CameraTilt, int CameraVertical,
            bool Led1, bool Led2, bool Led3, bool Led4, bool Led5, ArduinoPlateType ArduinoPlateToRotate)
        {
            // All assignments go through the properties, so the keys are normalised and the zoom
            // is clamped here too. CameraZoomValue and TempCrop keep their defaults because this
            // constructor has no parameter for them.
            this.Item = Item;
            this.Type = Type;
            this.ScanType = ScanType;
            this.Background = Background;
            this.ZoomValue = Zoom;
            this.TvValue = Tv;
            this.IsoValue = Iso;
            this.ContrastValue = Contrast;
            this.SaturationValue = Saturation;
            this.ColorTempValue = ColorTemp;
            this.ColorToneValue = ColorTone;
            this.CameraTiltValue = CameraTilt;
            this.CameraVerticalValue = CameraVertical;
            this.Led1Value = Led1;
            this.Led2Value = Led2;
            this.Led3Value = Led3;
            this.Led4Value = Led4;
            this.Led5Value = Led5;
            this.ArduinoPlateToRotateValue = ArduinoPlateToRotate;
        }
        
        
        public void SaveToDatabase()
        {

            // The outcome is only logged and not returned, so callers cannot tell whether the save
            // worked. The failure message embeds this object's ToString text.
            if (NewScansDB.InsertOrUpdateDefaultScanSetting(this))
            {
                Utils.LogInfo("ScanSettingsModel/SaveToDatabase: Saved successfully ");
            }
            else
                Utils.LogInfo("ScanSettingsModel/SaveToDatabase: scan settings not saved: " + this);

        }
        /// <summary>
        /// Maps a column header to the matching string setter. The header is stripped of spaces and
        /// hyphens and lowercased, so "Bright 1 - Tv" becomes "bright1tv" and "Color Temp." becomes
        /// "colortemp.". It returns true whenever the header is known, even if the value itself
        /// failed to parse and was ignored.
        /// </summary>
        public bool SetValueByHeader(string header, string value)
        {
            //clean the string
            var cleanValue =  header.Replace(" ", "").Replace("-", "").ToLower();

            switch (cleanValue)
            {
                case "item":
                    this.Item= value ;
                    break;
                case "type":
                    this.Type = value;
                    break;
                case "scantype":
                    this.ScanType = value;
                    break;
                case "background":
                    this.Background= value;
                    break;
                case "zoom":
                    this.Zoom = value;
                    break;
                // Headers "Bright 1 - Tv" and "Bright - ISO" both clean down to these keys.
                case "bright1tv":
                    this.Tv= value; 
                    break;
                case "brightiso":
                    this.Iso = value;
                    break;
                case "contrast":
                    this.Contrast= value;
                    break;
                case "saturation":
                    this.Saturation= value;
                    break;
                // The trailing period survives cleaning, so the header must read "Color Temp."
                // with the dot. "Color Temp" without it falls through to the default branch.
                case "colortemp.":
                    this.ColorTemp= value;
                    break;
                case "colortone":
                    this.ColorTone= value;
                    break;
                // A "Camera Angle" header sets the vertical angle. The SQL queries use the same
                // pairing, writing CameraVerticalValue into the CameraAngle column.
                case "cameraangle":
                    this.CameraVertical = value;
                    break;
                case "cameratilt":
                    this.CameraTilt = value;
                    break;
                case "camerazoom":
                    this.CameraZoom= value;
                    break;
                case "led1spark":
                    this.Led1 = value;
                    break;
                // The LED number in a header is not the property number. Side goes to Led5, top to
                // Led2, camera to Led3 and door to Led4, and only spark keeps Led1. The insert and
                // upsert queries use the same mapping to fill the Led2Side through Led5Door
                // columns.
                case "led2side":
                    this.Led5= value;
                    break;
                case "led3top":
                    this.Led2 = value;
                    break;
                case "led4camera":
                    this.Led3 = value;
                    break;
                case "led5door":
                    this.Led4= value;
                    break;
                case "motorspin":
                    this.ArduinoPlateToRotate = value;
                    break;
                // Stored without parsing or normalising.
                case "crop":
                    TempCrop = value;
                    break;
                // Unknown headers change nothing and return false, so the caller can tell an
                // unrecognised column from a handled one.
                default:
                    Console.WriteLine("SetValueByHeader: the header: "+ header + " was not set to a value");
                    return false;
            }
            // Reached by every recognised header, whether or not its value parsed.
            return true;
        }
        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g. O'Hara
        /// becomes O''Hara. A null input stays null, and string concatenation then writes it as
        /// nothing between the quotes.
        /// </summary>
        private static string EscapeSql(string text)
        {
            return text?.Replace("'", "''");
        }
        /// <summary>
        /// Builds only a WHERE-style condition with no SELECT keyword. For example Item "a", Type
        /// "b", an empty ScanType and Background "white" give: Item='a' AND ( Type='b' OR
        /// Type='all' ) AND Background='white'. Rows whose Type is 'all' therefore match any type.
        /// </summary>
        public string GetSqlSelectQuery()
        {
            // item, type,and background are a must. the scantype might be empty
            return " Item='" + EscapeSql(Item) + "' AND ( Type='" + EscapeSql(Type) + "' OR Type='all' )" + (string.IsNullOrWhiteSpace(this.ScanType) ? "" : " AND ScanType='"+EscapeSql(this.ScanType) + "'")+" AND Background='" + EscapeSql(Background) + "'";
        }
        /// <summary>
        /// Produces the column list, the Values keyword and one value tuple, with no INSERT keyword
        /// or table name. The tuple must keep the same order as GetSqlFields.
        /// </summary>
        public string GetSqlInsertQuery()
        {
            return GetSqlFields() + GetSqlInsertValueQuery();

        }
        public string GetSqlInsertValueQuery()
        {
            // The values follow GetSqlFields' column order, and TvValue has no column. Each
            // boolean renders unquoted as True or False. MotorSpin gets the enum name in quotes,
            // and Crop always gets an empty string so its NOT NULL column is satisfied.
            return "('" + EscapeSql(Item) + "', '" + EscapeSql(Type) + "', '" + EscapeSql(ScanType) + "', '" + EscapeSql(Background) + "', "
                + ZoomValue.ToString() + ", " + IsoValue.ToString() + ", " + ContrastValue.ToString() + ","
                + SaturationValue.ToString() + "," + ColorTempValue.ToString() + "," + ColorToneValue.ToString() + ","
                + CameraVerticalValue.ToString() + "," + CameraTiltValue.ToString() + "," + CameraZoomValue.ToString() + ","
                + Led1Value.ToString() + "," + Led5Value.ToString() + "," + Led2Value.ToString() + "," + Led3Value.ToString() + ","
                + Led4Value.ToString() + ",'" + ArduinoPlateToRotateValue.ToString() + "','') ";

        }
        public string GetSqlInsertOrUpdateQuery()
        {
            // Inserts the row as GetSqlInsertQuery does; on a key clash the values below update it
            // instead. They follow the same LED slot mapping as GetSqlInsertValueQuery. MotorSpin is
            // quoted because it holds the enum name.
            return
                GetSqlInsertQuery() + "ON CONFLICT DO UPDATE SET Zoom=" + ZoomValue.ToString() + ", BrightISO=" + IsoValue.ToString()
                + ", Contrast=" + ContrastValue.ToString() + ", Saturation=" + SaturationValue.ToString()
                + ", ColorTemp=" + ColorTempValue.ToString() + ", ColorTone=" + ColorToneValue.ToString()
                + ", CameraAngle=" + CameraVerticalValue.ToString() + ", CameraTilt=" + CameraTiltValue.ToString()
                + ", CameraZoom=" + CameraZoomValue.ToString() + ", Led1Spark=" + Led1Value.ToString()
                + ", Led2Side=" + Led5Value.ToString() + ", Led3Top=" + Led2Value.ToString()
                + ", Led4Camera=" + Led3Value.ToString() + ", Led5Door=" + Led4Value.ToString()
                + ",MotorSpin='" + ArduinoPlateToRotateValue.ToString() + "'";

        }

        /// <summary>
        /// Returns a parenthesised column definition list for a CREATE TABLE statement. With false
        /// the four key columns form a composite primary key, so one row exists per item, type,
        /// scan type and background. With true an autoincrementing id is the key instead, and
        /// duplicate key combinations are allowed.
        /// </summary>
        public static string GetSqlCreateWithKeysQuery(bool isOnlyOneKey)
        {
            if (!isOnlyOneKey)
            { // if there is no id, set the key combination to:
                return "(" + GetSqlCreateMainFields() + ",PRIMARY KEY(Item,Type,ScanType,Background) )";
            }
            return "(id INTEGER PRIMARY KEY AUTOINCREMENT, " + GetSqlCreateMainFields() + ")";
        }
        /// <summary>
        /// The column order here is the order GetSqlInsertValueQuery writes its values in.
        /// Reordering one without the other puts values in the wrong columns.
        /// </summary>
        public static string GetSqlFields()
        {
            return " (Item,Type,ScanType,Background,"
            + "Zoom,BrightISO,Contrast,Saturation,ColorTemp,ColorTone,CameraAngle,CameraTilt,CameraZoom,Led1Spark,"
            + "Led2Side,Led3Top,Led4Camera,Led5Door,MotorSpin,Crop) Values ";
        }
        /// <summary>
        /// Every column is NOT NULL, so every insert must supply all twenty values, Crop included.
        /// Key columns and MotorSpin hold at most 20 characters.
        /// </summary>
        private static string GetSqlCreateMainFields()
        {
            return "Item VARCHAR(20) NOT NULL, Type VARCHAR(20) NOT NULL, ScanType VARCHAR(20) NOT NULL,"
            + " Background VARCHAR(20) NOT NULL, Zoom INT NOT NULL, BrightISO INT NOT NULL, Contrast INT NOT NULL,"
            + " Saturation INT NOT NULL, ColorTemp INT NOT NULL, ColorTone INT NOT NULL, CameraAngle INT NOT NULL,"
            + " CameraTilt INT NOT NULL, CameraZoom INT NOT NULL, Led1Spark BOOLEAN NOT NULL, Led2Side BOOLEAN NOT NULL,"
            + " Led3Top BOOLEAN NOT NULL, Led4Camera BOOLEAN NOT NULL, Led5Door BOOLEAN NOT NULL, MotorSpin VARCHAR(20) NOT NULL, "
            + "Crop VARCHAR(20) NOT NULL ";


        }
        /// <summary>
        /// A multi-line, human-readable summary used in log messages such as SaveToDatabase's
        /// failure line. It includes TvValue and TempCrop, which the SQL queries do not write.
        /// </summary>
        public override string ToString()
        {
            return "Item:" + Item + " Type:" + Type + " Scan Type:" + ScanType + " Background:" + Background
                         + "\n\n Zoom:" + ZoomValue.ToString() + " Bright 1-Tv:" + TvValue.ToString() + " Bright-ISO:" + IsoValue.ToString()
                         + "\n Contrast:" + ContrastValue.ToString() + " Saturation:" + SaturationValue.ToString() + " Color tone:" + ColorToneValue.ToString() + " Color Temp.:" + ColorTempValue.ToString()
                         + "\n\n Camera Angle:" + CameraVerticalValue.ToString() + " Camera Tilt:" + CameraTiltValue.ToString() + " Camera Zoom:" + CameraZoomValue.ToString()
                         + "\n Led 1 - spark:" + Led1Value.ToString() + " Led 2 - side:" + Led5Value.ToString()
                         + " Led 3 - top:" + Led3Value.ToString() + " Led 4 - camera:" + Led2Value.ToString() + " Led 5 - door:" + Led4Value.ToString()
                         + "\n Motor Spin:" + ArduinoPlateToRotateValue.ToString()+ " Crop:" + TempCrop;
        }
        /// <summary>
        /// Value equality that requires the exact same runtime type, so an instance of a derived
        /// class never equals a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || this.GetType() != obj.GetType())
                return false;

            ScanSettingsModel other = (ScanSettingsModel)obj;
            // Compares nineteen values: the four normalised keys, nine numeric settings (Tv
            // included), the five LEDs and the plate. CameraZoomValue and TempCrop are not among
            // them. Key strings compare with ordinal, case-sensitive equality, which the
            // lowercasing setters make consistent.
            return (Item == other.Item)
             && (Type == other.Type)
             && (ScanType == other.ScanType)
             && (Background == other.Background)
                         && (ZoomValue == other.ZoomValue)
                         && (TvValue == other.TvValue)
                         && (IsoValue == other.IsoValue)
                         && (ContrastValue == other.ContrastValue)
                         && (SaturationValue == other.SaturationValue)
                         && (ColorTempValue == other.ColorTempValue)
                         && (ColorToneValue == other.ColorToneValue)
                         && (CameraTiltValue == other.CameraTiltValue)
                         && (CameraVerticalValue == other.CameraVerticalValue)
                         && (Led1Value == other.Led1Value)
                         && (Led2Value == other.Led2Value)
                         && (Led3Value == other.Led3Value)
                         && (Led4Value == other.Led4Value)
                         && (Led5Value == other.Led5Value)

                         && (ArduinoPlateToRotateValue == other.ArduinoPlateToRotateValue);
        }
        /// <summary>
        /// Checking a with "is null" avoids calling this operator again, which would recurse. Two
        /// nulls are equal; a non-null a with a null b reaches Equals, which returns false.
        /// </summary>
        public static bool operator ==(ScanSettingsModel a, ScanSettingsModel b)
        {
            if (a is null) return b is null;
            return a.Equals(b);
        }
        public static bool operator !=(ScanSettingsModel a, ScanSettingsModel b)
        {
            // Defined as the negation of == so the two operators always agree, null cases
            // included.
            return !(a == b);
        }
    }
}
