/*
 * Named constants for hardware actions and settings: plate, vertical, camera, LED, tilt and zoom
 * moves with their numeric limits, plus storage protocol, processing stage, feature, region and
 * status codes. Several members are aliases that share another member's value, so they compare
 * equal, cannot both be case labels in one switch, and ToString on that value may return either
 * name. Some members hold character codes rather than counts.
 */
namespace CyreRel
{
    public enum ArduinoPlateActions
    {
        RotateRight,
        RotateLeft,
        FullRotateRight,
        FullRotateLeft,
        ScanRotate,
        /// <summary>
        /// Spin and Back alias values 0 and 1, so they are the same value as RotateRight and
        /// RotateLeft.
        /// </summary>
        Spin = RotateRight,
        Back = RotateLeft
    }

    public enum ArduinoVerticalMoveType
    {
        /// <summary>
        /// Each member stores its character's code, so casting up to char gives '+'.
        /// </summary>
        up = '+',
        down = '-',
        release = '*'
    }

    public enum ArduinoCameraActions
    {
        MoveIn,
        MoveOut,
        MoveMaxIn,
        MoveMaxOut
    }

    public enum ConnectedArduinoType
    {
        None,
        ArduinoMega,
        ArduinoUno,
        ArduinoDue,
        All
    }

    public enum ArduinoLedActions
    {
        /// <summary>
        /// Numbering starts at 1, so Cross is 6 and All is 7, and the LedN aliases reuse 1 to 5.
        /// </summary>
        SparkLed = 1,
        TopLed,
        CameraLed,
        DoorLed,
        SideLed,
        Cross,
        All,
        // 005 names: LED n is command "Ln".
        Led1 = SparkLed, Led2 = TopLed, Led3 = CameraLed, Led4 = DoorLed, Led5 = SideLed
    }

    public enum FTPProtocol
    {
        FTP,
        FTPS_TLS_SslImplicit,
        FTPS_TLS_SslExplicit,
    }

    public enum ProcessValue
    {
        /// <summary>
        /// AllDone is -1, so it sorts below NotSet, while the stages 1 to 3 rise in order.
        /// </summary>
        AllDone = -1,
        NotSet = 0,
        ImageProcess = 1,
        VideoProcess = 2,
        UploadingProcess = 3
    }

    public enum Features
    {
        ModifyScanLink = 1,
        B2C = 2,
        ProToolKit = 3,
        B2CDuplicate = 4,
        ConvertToVideo = 5,
        Rapnet = 6,
        Margins = 7,
        Website = 8,
        AutoCrop = 10,
        Social = 11,
        Labs = 12,
        videoNameAsScanName = 13,
        PublicCamera = 100,
        SydelorOnly = 200,
        /// <summary>
        /// Members after SydelorOnly count up from 200, so AcceptAutoScan is 201 and RapnetV2 is
        /// 214.
        /// </summary>
        AcceptAutoScan,
        B2CGeneration,
        DCS_B2C_ENABLED,
        DoublePreview,
        allow_StartAutoCrop,
        LUSTER,
        CustomWelcomeEmail,
        DialPanel,
        Emails,
        REMOTE_SCAN,
        ScanCloud_upload,
        extendScan,
        manual_cert,
        RapnetV2,
        /// <summary>
        /// These aliases reuse the values 7, 6 and 5.
        /// </summary>
        Gutter = Margins,
        RapnetIntegration = Rapnet,
        create_mp4 = ConvertToVideo
    }

    public enum ArduinoTiltValues
    {
        DefaultTilt = 520
    }

    public enum AwsRegion
    {
        APSouth1,
        APNortheast2,
        APSoutheast1,
        APSoutheast2,
        APNortheast1,
        CACentral1,
        EUCentral1,
        EUWest1,
        EUWest2,
        SAEast1,
        USEast1,
        USEast2,
        USWest1,
        USWest2,
        CNNorth1,
        USGovCloudWest1,
        EUWest3,
    }

    public enum ArduinoCameraZoomValues
    {
        /// <summary>
        /// Zoom positions span MaxOut 0 to MaxIn 255, the range of one byte.
        /// </summary>
        ZoomStep = 10,
        ZoomStart = 1,
        MaxOut = 0,
        MaxIn = 255
    }

    public enum ArduinoCameraTiltValues
    {
        MaxOut = 0,
        TiltStep = 1,
        TiltStart = 1,
        MaxIn = 255
    }

    public enum ArduinoPlateValue
    {
        /// <summary>
        /// ScanningSpeed and Spin180Degrees hold character codes, while MinSpinPin and MaxSpinPin
        /// bound the range 0 to 25300.
        /// </summary>
        ScanningSpeed = 'F',
        Spin180Degrees = 'c',
        MinSpinPin = 0,
        MaxSpinPin = 25300
    }

    public enum ArduinoPlateType
    {
        Bottom = 'B',
        Top = 'T',
        Plate = Bottom
    }

    public enum ArduinoVerticalMoveValues
    {
        VerticalStep = 5,
        StartWith = 1,
        /// <summary>
        /// Move15Degrees is 88 here, while ArduinoVerticalMoveAction uses 116 for 15 degrees; 30
        /// degrees is 233 in both.
        /// </summary>
        Move0Degrees = 1,
        Move15Degrees = 88,
        Move30Degrees = 233,
        Move45Degrees = 350,
        MoveMaxDegrees = 500
    }

    public enum ArduinoVerticalMoveAction
    {
        VerticalBottom = 1,
        Vertical15Degree = 116,
        Vertical30Degree = 233,
        VerticalTop = 500
    }

    public enum CloseActionEnum
    {
        CloseDialog = 0,
        CloseApplication = 1
    }

    public enum StatusEnum
    {
        Success = 0,
        Failure = 1
    }

    #region B2cSizes

    enum B2CSize
    {
        P100,
        P125
    }

    #endregion
}
