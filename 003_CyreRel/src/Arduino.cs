/*
 * Drives one or two serial-attached controller boards through a single static SerialPort.
 * OpenSerial finds a COM port by querying Win32_SerialPort through WMI, opens it at 115200 baud
 * when newCam is set or 9600 otherwise, and attaches the caller's DataReceived handler. Commands
 * are short ASCII strings ending in '~': the *_Command methods build them, PreWriteSerial checks
 * and logs them, and WriteSerial writes them and pauses 50 ms. Static flags such as IsCanonCamera,
 * isDeviceOn and IsCanonCameraOn are shared by all callers and choose between two command sets.
 * DisconnectClosingSerial, which SetTimeOutForDisconnecting can schedule, resets the hardware and
 * releases the port.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace CyreRel
{
    public static class Arduino
    {
        private const bool IsDeepDebug = false;
        public static bool hasErrors = false;
        public static SerialPort serial1 { get; set; }
        private static TimeSpan deviceStart;
        /// <summary>
        /// RotateTable sends nothing while this is false, and clears it when a rotation throws.
        /// </summary>
        public static bool isMotorPresent = false;
        /// <summary>
        /// Shot count per full turn; CancelScan divides 360.00 by it together with scanNo, so it
        /// must be positive there.
        /// </summary>
        public static int snaps;
        public static bool isDeviceOn;
        public static bool isCanecllationInProgress;
        /// <summary>
        /// Index of the current shot; CancelScan compares scanNo + 1 with snaps / 2 to choose a
        /// direction.
        /// </summary>
        public static int scanNo;
        public static double degrees;
        /// <summary>
        /// Set to true only when the port opened and a DataReceived handler was attached;
        /// DisconnectClosingSerial sets it back to false.
        /// </summary>
        public static bool IsInitialized { get; set; } = false;
        public static bool ScanningState { get; set; } = false;
        public static bool Spinning180DegressState { get; set; } = false;
        /// <summary>
        /// Copied from newCam in OpenSerial. It selects the Mega port and 115200 baud when true and
        /// the Uno port and 9600 baud when false, and it switches the light, cancel and shutdown
        /// commands between the two command sets.
        /// </summary>
        public static bool IsCanonCamera = false;
        /// <summary>
        /// Last camera state written by PreformCameraAction, so a repeated request for the same
        /// state is not sent again.
        /// </summary>
        public static bool IsCanonCameraOn { get; set; } = false;
        /// <summary>
        /// LightsOn checks this once a second and blocks while it is true.
        /// </summary>
        public static bool loadingDevice = false;
        /// <summary>
        /// PreformCameraZoomMoveAction_Command clears this whenever it builds an action with an odd
        /// enum value.
        /// </summary>
        public static bool IsZoomedMaxIn = false;
        public static bool IsScanningDirectionRight { get; set; } = false;
        public static int Movment = 0;
        /// <summary>
        /// Raised once for each WriteSerial write, lowered by WriteDone, and compared with -1 by
        /// WriteAllDone.
        /// </summary>
        private static int serial1Commands = 0;
        /// <summary>
        /// Multiplier applied after degrees * 10 to get the four-digit step count in table rotation
        /// commands.
        /// </summary>
        public static double angleModifier = 2.2222222222222;
        public static int ScanningCountState = 0;
        /// <summary>
        /// Cached COM port names. Once a name is set, GetConnectedArduinoType and GetDevicePortName
        /// return from it without scanning WMI again, and nothing here clears it.
        /// </summary>
        private static string ArduinoMegaPortName = "";
        private static string ArduinoUnoPortName = "";
        private static Timer _secturityTimer;
        /// <summary>
        /// Created on first read with a one-second interval. The setter replaces it, and assigning
        /// null makes the next read create a new timer.
        /// </summary>
        public static Timer secturityTimer { 
            get
            {
                if (_secturityTimer == null)
                {
                    _secturityTimer = new Timer();
                    _secturityTimer.Interval = 1000;//1 SEC
                }
                return _secturityTimer;
            }
            set
            {
                _secturityTimer = value;
            } 
        }
        /// <summary>
        /// One-shot timer created by SetTimeOutForDisconnecting; its callback disposes it after
        /// starting the port shutdown.
        /// </summary>
        public static System.Threading.Timer DisconnectTimer;


        /// <summary>
        /// Returns true as soon as the port is open, even without a handler, in which case
        /// IsInitialized stays false. Any exception from the port lookup, the setup or Open is
        /// logged and returns false.
        /// </summary>
        public static bool OpenSerial(SerialDataReceivedEventHandler DataReceivedHandler = null, bool newCam = false)
        {
            Utils.LogInfo("Globals/StartArduino: starting arduino...");
            try
            {
                // Stored before the port is touched, so the flag keeps the new mode even when
                // opening fails below.
                IsCanonCamera = newCam;
                var portName = GetDevicePortName(IsCanonCamera);
                Utils.LogInfo("Globals/StartArduino: portName=" + portName);
                serial1 = new SerialPort(portName);
                serial1.BaudRate = newCam ? 115200 : 9600; 
                serial1.Parity = Parity.None;
                serial1.StopBits = StopBits.One;
                serial1.DataBits = 8;
                serial1.Handshake = Handshake.None;
                serial1.Open();
                if (serial1.IsOpen)
                {
                    if (DataReceivedHandler != null)
                    {
                        serial1.DataReceived += DataReceivedHandler;
                        IsInitialized = true;
                    }
                    else
                    {
                        IsInitialized = false;
                        Utils.LogInfo("Globals/StartArduino:DataReceivedHandler is null");
                    }
                    serial1.DtrEnable = true;
                    serial1.RtsEnable = true;
                    Utils.LogInfo("Globals/StartArduino: arduino started");
                    isDeviceOn = true;
                    return true;
                }
                else
                {
                    Utils.LogInfo("Globals/StartArduino: serial1 Is not Open");
                    return false;
                }


            }
            catch (Exception ex)
            {
                Utils.LogInfo("Globals/StartArduino: *** EXCEPTION! *** failed to start arduino | Exception details: " + ex);

                return false;
            }
        }

        /// <summary>
        /// Blocks the calling thread, checking once a second, until loadingDevice is false. It
        /// sends the lights command only when IsCanonCamera is false. When the port is open it then
        /// marks the device on and records the start time in either mode. It returns false when the
        /// port is null or closed.
        /// </summary>
        public static bool LightsOn()
        {
            while (loadingDevice)
            {
                Thread.Sleep(1000);
            }
            try
            {
                if (serial1 != null)
                {
                    if (serial1.IsOpen)
                    {
                        if (!IsCanonCamera) // !DiacamPlus
                        {
                            WriteSerial("L1~V1~");
                        }
                        
                        isDeviceOn = true;
                        deviceStart = DateTime.Now.TimeOfDay;
                        return true;
                    }
                    else
                        return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/lightOn: *** EXCEPTION! *** switching light on failed | Exception details: " + ex);
                return false;
            }
        }

        public static void SetTimeOutForDisconnecting()
        {
            // Fires once, 10 seconds after the call, on a thread-pool thread; the period of -1
            // turns off repeating. Each call replaces DisconnectTimer.
            DisconnectTimer = new System.Threading.Timer((e) =>
            {
                DisconnectClosingSerial();
                DisconnectTimer.Dispose();
            }, null, 10000, -1);
        }

        /// <summary>
        /// Resets the new-camera hardware in a fixed order: the vertical drive goes fully down,
        /// tilt and zoom make a small move in, all LEDs and the cross go off, and then tilt and
        /// zoom go to their max-out ends. Delays separate each group from the previous one. Tilt
        /// and angle in the model are zeroed without waiting for any reply from the board.
        /// </summary>
        public static async Task BackToDefault_DiacamPlus()
        {
            Utils.LogInfo("Arduino/BackToDefault_DiacamPlus: started");
            // Uses 500 fractions, the largest count the vertical builder accepts.
            MultiCommandsBuilder(Arduino.PreformCameraVerticalMoveAction_Command(ArduinoVerticalMoveAction.VerticalBottom));
            // ConfigureAwait(!Globals.IsAppClosing) lets the continuation leave the captured
            // context once the app is closing.
            await Task.Delay(1500).ConfigureAwait(!Globals.IsAppClosing);
            // The two strings are joined and sent in one write: tilt MoveIn 5 builds Ps105~ and
            // zoom MoveIn 20 builds Zs020, and PreWriteSerial then appends '~', giving
            // Ps105~Zs020~.
            MultiCommandsBuilder(Arduino.PreformCameraTiltAction_Command(ArduinoCameraActions.MoveIn, 5) + 
                Arduino.PreformCameraZoomMoveAction_Command(ArduinoCameraActions.MoveIn, 20));
            await Task.Delay(1500).ConfigureAwait(!Globals.IsAppClosing);
            // The model's LEDs are switched off only when LA0 was actually written, so the model
            // does not change while the port is closed.
            if (Arduino.PreformLedAction(ArduinoLedActions.All, false))
                Globals.MainModel.scanCanonModel.LedsOff();
            // The cross-light command M0 is sent only when the model says the cross is on, and the
            // flag is cleared only after it was written.
            if (Globals.MainModel.scanCanonModel.ledCross && Arduino.PreformLedAction(ArduinoLedActions.Cross, false))
                Globals.MainModel.scanCanonModel.ledCross = false;
            await Task.Delay(50).ConfigureAwait(!Globals.IsAppClosing);
            // Max-out with value 0 is allowed for both builders: Pd100~ plus Zu100, sent as
            // Pd100~Zu100~.
            MultiCommandsBuilder(Arduino.PreformCameraTiltAction_Command(ArduinoCameraActions.MoveMaxOut, 0) + 
                Arduino.PreformCameraZoomMoveAction_Command(ArduinoCameraActions.MoveMaxOut, 0));
            Globals.MainModel.scanCanonModel.CameraTilt = 0;
            Globals.MainModel.scanCanonModel.CameraAngle = 0;
            Utils.LogInfo("MyScanCannon/BackToDefault_DiacamPlus: Arduino defaults where sent. ");
            Utils.LogInfo("Arduino/BackToDefault_DiacamPlus: Finish\n");
        }
        /// <summary>
        /// Sends the shutdown commands for the current mode, waits 400 ms, discards unread input,
        /// then closes and disposes the port. serial1 is set to null whenever it was non-null, open
        /// or not, so a later OpenSerial starts over. Exceptions inside the sequence are logged and
        /// not rethrown.
        /// </summary>
        public static async Task DisconnectClosingSerial()
        {
            Utils.LogInfo("Arduino/TurnOff: turnedOff");
            
            if (serial1!=null)
            {
                if (serial1.IsOpen)
                {
                    try
                    {
                        if (IsCanonCamera)
                        {
                            Arduino.PreformCameraAction(false);
                            await Arduino.BackToDefault_DiacamPlus().ConfigureAwait(false);
                        }
                        else
                        {
                            // Written directly rather than through WriteSerial, so it is not
                            // counted in serial1Commands and gets no 50 ms pause.
                            serial1.Write("L0~V0~");
                        }
                        // Thread.Sleep blocks whichever thread runs this continuation for 400 ms
                        // before input is read and the port closed.
                        Thread.Sleep(400);
                        // Checked again because the await above lets other code run, and the
                        // shared field may have been cleared meanwhile.
                        if (serial1!=null)
                        {
                            serial1.ReadExisting();
                            serial1.Close();
                            serial1.Dispose();
                        }
                        IsInitialized = false;
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("Arduino/TurnOff: ***EXCEPTION! *** device is not connected | Exception details: " + ex);
                    }
                }

                serial1 = null;
            }
        }

        /// <summary>
        /// Runs on the thread pool and always completes with true, whether or not anything was
        /// sent. When IsCanonCamera is set it switches the camera off and resets it. Otherwise it
        /// turns the table by the shot count in whichever direction covers fewer positions. With
        /// TurnOff set it also sends the lights-off command and clears isDeviceOn.
        /// </summary>
        public static async Task<bool> CancelScan(bool TurnOff = false, int Spintable=0)
        {
            return await Task.Run(async () => {
                Utils.LogInfo("Arduino/CancelScan: scan canceled  by user");
                if (serial1 != null)
                    if (serial1.IsOpen)
                    {
                        string tCommandRaw = "";
                        int t;
                        string command = "";

                        if (IsCanonCamera)
                        {
                            Arduino.PreformCameraAction(false);
                            await Arduino.BackToDefault_DiacamPlus();
                        }
                        else
                        {
                            // snaps / 2 is integer division. With 36 shots, index 17 gives 18 >
                            // 18, which is false and takes the D1 branch, while index 18 gives 19
                            // > 18 and takes D0.
                            if (scanNo + 1 > snaps / 2)
                            {
                                // Past the halfway point the table keeps turning in direction D0
                                // through the remaining shots. For example, with snaps 36 and
                                // scanNo 20: (36 - 20 - 1) * 10 * 10 * 2.2222222222222 = 3333.3,
                                // which rounds to 3333 and is sent as "S3333D0V006~". snaps must
                                // be positive, because 360.00 / 0 is infinity and Convert.ToInt32
                                // throws on it.
                                t = Convert.ToInt32((snaps - scanNo - 1) * (360.00 / snaps) * 10 * angleModifier);
                                tCommandRaw = t.ToString("0000");
                                command = "S" + tCommandRaw + "D0V006~";
                            }
                            else
                            {
                                // Before the halfway point the table turns back in direction D1
                                // over the shots already taken. For example, with snaps 36 and
                                // scanNo 5: 6 * 10 * 10 * 2.2222222222222 = 1333.3, which is sent
                                // as S1333D1V006~.
                                t = Convert.ToInt32((scanNo + 1) * (360.00 / snaps) * 10 * angleModifier);
                                tCommandRaw = t.ToString("0000");
                                command = "S" + tCommandRaw + "D1V006~";
                            }
                            WriteSerial(command);
                        }


                        if (TurnOff)
                        {
                            // Lights-off is checked and written through Globals.serial1 and
                            // Globals.WriteSerial, not through this class's serial1 and
                            // WriteSerial.
                            if (Globals.serial1 != null)
                            {
                                if (Globals.serial1.IsOpen && !IsCanonCamera)
                                {
                                    Globals.WriteSerial("L0~V0~");
                                }
                            }
                            isDeviceOn = false;
                        }
                    }

                return true;
            });
        }


        /// <summary>
        /// Fixed small turn in direction D0 at V003. The format pads to four digits and rounds, so
        /// 30.00 is written as S0030D0V003~.
        /// </summary>
        public static void SmaillSpinRight()
        {
            try
            {
                if (serial1 != null)
                    if (serial1.IsOpen)
                    {
                        WriteSerial(string.Format("S{0:0000.}D0V003~", 30.00));
                    }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }

        }
        /// <summary>
        /// Mirror of SmaillSpinRight with direction D1, written as S0030D1V003~.
        /// </summary>
        public static void SmaillSpinLeft()
        {
            try
            {
                if (serial1 != null)
                    if (serial1.IsOpen)
                    {
                        WriteSerial(string.Format("S{0:0000.}D1V003~", 30.00));
                    }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateLeft_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }
        /// <summary>
        /// Does nothing, with no log and no result, when the port is null or closed; PreWriteSerial
        /// is the variant that logs and returns false. It appends '~' when the command lacks one
        /// and sleeps 50 ms on the calling thread after every write. An empty string throws from
        /// Last().
        /// </summary>
        public static void WriteSerial(string command)
        {
            if (serial1 != null)
                if (serial1.IsOpen)
                {
                    serial1Commands++;
                    serial1.Write(command.Last() == '~' ? command : command + "~");
                    System.Threading.Thread.Sleep(50);
                }
        }

        /// <summary>
        /// Lowers the count that WriteSerial raises on each write.
        /// </summary>
        public static void WriteDone()
        {
            serial1Commands--;
        }

        /// <summary>
        /// True only when WriteDone has been called exactly once more than WriteSerial has written;
        /// for example, 3 writes and 4 WriteDone calls give -1.
        /// </summary>
        public static bool WriteAllDone()
        {
            return serial1Commands == -1;
        }

        /// <summary>
        /// Reports which boards are present. It answers from the cached port names when either one
        /// is set; otherwise it matches WMI serial port names and caches what it finds. Exceptions
        /// inside the scan are logged and shown in a message box, and whatever was found before the
        /// failure is returned.
        /// </summary>
        public static ConnectedArduinoType GetConnectedArduinoType()
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_SerialPort");
            var pns = mos.Get();
            ConnectedArduinoType ConnectedArduino = ConnectedArduinoType.None;
            // Any cached name skips the scan, so with only the Mega name cached, a Uno attached
            // later is not reported.
            if (!string.IsNullOrEmpty(ArduinoUnoPortName) && !string.IsNullOrEmpty(ArduinoMegaPortName))
            {
                Utils.LogInfo($"Arduino/GetDevicePortName: Uno And Mega port already found.{ArduinoUnoPortName} {ArduinoMegaPortName}");
                return ConnectedArduinoType.All;
            }
            else if (!string.IsNullOrEmpty(ArduinoMegaPortName))
            {
                Utils.LogInfo($"Arduino/GetDevicePortName: Mega Device port already found.{ArduinoMegaPortName}");
                return ConnectedArduinoType.ArduinoMega;
            }
            else if (!string.IsNullOrEmpty(ArduinoUnoPortName))
            {
                Utils.LogInfo($"Arduino/GetDevicePortName: Uno Device port already found.{ArduinoUnoPortName}");
                return ConnectedArduinoType.ArduinoUno;
            }
            try
            {
                Utils.LogInfo("Arduino/CheckConnectedArduino: getting available COM ports...");
                foreach (ManagementObject p in pns)
                {
                    string name = p["Name"].ToString();
                    // Matching is case-insensitive through ToLower, and names containing either
                    // text count as the Mega port. The loop stops once both kinds are found, and a
                    // second port of a kind already found is ignored; for example, ports listed
                    // Uno then Mega give All.
                    if (name.ToLower().Contains("arduino mega") || name.ToLower().Contains("arduino due"))
                    {
                        if (ConnectedArduino == ConnectedArduinoType.ArduinoUno || ConnectedArduino == ConnectedArduinoType.All)
                        {
                            ArduinoMegaPortName = p["DeviceID"].ToString();
                            ConnectedArduino = ConnectedArduinoType.All;
                            break;
                        }
                        else if (ConnectedArduino == ConnectedArduinoType.None)
                        {
                            ArduinoMegaPortName = p["DeviceID"].ToString();
                            ConnectedArduino = ConnectedArduinoType.ArduinoMega;
                        }

                    }
                    else if (name.ToLower().Contains("arduino uno"))
                    {
                        if (ConnectedArduino == ConnectedArduinoType.ArduinoMega || ConnectedArduino == ConnectedArduinoType.All)
                        {
                            ArduinoUnoPortName = p["DeviceID"].ToString();
                            ConnectedArduino = ConnectedArduinoType.All;
                            break;
                        }
                        else if (ConnectedArduino == ConnectedArduinoType.None)
                        {
                            ArduinoUnoPortName = p["DeviceID"].ToString();
                            ConnectedArduino = ConnectedArduinoType.ArduinoUno;
                        }
                    }
                }
                
                Utils.LogInfo($"Arduino/CheckConnectedArduino: Found {ConnectedArduino}");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("Globals/CheckConnectedArduino: *** EXCEPTION! *** failed to get COM ports | Exception details: " + ex);
                Utils.ShowMessage("Error", ex.Message);
            }
            Utils.LogInfo($"Arduino/CheckConnectedArduino: Returning {ConnectedArduino}");
            return ConnectedArduino;
        }
        /// <summary>
        /// Returns the cached name for the requested mode; otherwise it scans for a name containing
        /// the mega text when newCam is set, or the uno text when it is not. The last match wins,
        /// the result is not stored in the cache fields, and the empty initial value is returned
        /// when nothing matches. Scan exceptions are logged and shown in a message box.
        /// </summary>
        private static string GetDevicePortName(bool newCam)
        {
           
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_SerialPort");
            var pns = mos.Get();
            string port = "";
            if (!string.IsNullOrEmpty(ArduinoUnoPortName) && !newCam)
            {
                Utils.LogInfo("Arduino/GetDevicePortName: Uno port already found." + ArduinoUnoPortName);
                return ArduinoUnoPortName;
            }
            else if (!string.IsNullOrEmpty(ArduinoMegaPortName) && newCam)
            {
                Utils.LogInfo("Arduino/GetDevicePortName: Device port already found." + ArduinoMegaPortName);
                return ArduinoMegaPortName;
            }

            try
            {
                Utils.LogInfo("Arduino/GetDevicePortName: Getting available COM ports...");
                foreach (ManagementObject p in pns)
                {
                    string name = p["Name"].ToString();
                    Console.WriteLine(name);
                    if (name.ToLower().Contains("arduino mega") && newCam)
                    {
                        port = p["DeviceID"].ToString();
                    }
                    else if (name.ToLower().Contains("arduino uno") && !newCam)
                    {
                        port = p["DeviceID"].ToString();
                    }

                }

                Utils.LogInfo("Arduino/GetDevicePortName: Found Arduino with the port name as " + port);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("Globals/GetDevicePortName: *** EXCEPTION! *** failed to get COM ports | Exception details: " + ex);
                Utils.ShowMessage("Error", ex.Message);
            }
            return port;
        }

        /// <summary>
        /// Sends a clockwise turn only when isMotorPresent is set and IsCanonCamera is false. The
        /// step count is degrees * 10 * angleModifier, rounded and padded to four digits: 10
        /// degrees gives 222.2, which is written as S0222D0V006~. Convert.ToInt32 throws for NaN or
        /// for values outside the int range, and the catch then clears isMotorPresent, so later
        /// calls send nothing.
        /// </summary>
        public static void RotateTable(double degrees, int fps, int table=0)
        {
            try
            {
                if (isMotorPresent)
                {
                    int deg = Convert.ToInt32(degrees);
                    if (!IsCanonCamera)
                        WriteSerial(string.Format("S{0:0000.}D0V006~", (degrees * 10 * angleModifier)));//CW
                }
            }
            catch (Exception ex)
            {
                isMotorPresent = false;
                Utils.LogInfo("formscan/RotateTable: *** EXCEPTION! *** table rotation failed | Exception details: " + ex);
            }
        }
        /// <summary>
        /// Unlike WriteSerial, it logs and returns false when the port is not open. It also returns
        /// false for null or blank text, which is how a builder's empty result for out-of-range
        /// input ends up sending nothing. '~' is appended before logging, so the log shows the text
        /// as written.
        /// </summary>
        private static bool PreWriteSerial(string command)
        {
            if (serial1 == null || !serial1.IsOpen)
            {
                Utils.LogInfo("Arduino/preWriteSetial: Arduino serial is not open to send this command: " + command);
                return false;
            }
            if (string.IsNullOrWhiteSpace(command))
                return false;
            if (command.Last() != '~')
                command += "~";
            Utils.LogInfo("Arduino/preWriteSetial", "Arduino message", "command sent: |" + command + "|");
            WriteSerial(command);
            return true;
        }
        /// <summary>
        /// Several built commands can be concatenated and sent as one write; only a final '~' is
        /// added if it is missing.
        /// </summary>
        public static bool MultiCommandsBuilder(string cmd)
        {
            return PreWriteSerial(cmd);
        }


        /// <summary>
        /// Returns the signed difference when a command was written, or 0 otherwise. The value sent
        /// is the absolute difference plus 1; for example, current 3 and goTo 7 give a difference
        /// of 4 and send Ps005~. A zero difference sends MoveOut with 1, and differences of 99 or
        /// more in size fail the builder's range check and return 0.
        /// </summary>
        public static int TiltMoveActionByValue(int current, int goTo)
        {
            int valueToAdd = goTo - current;
            if (PreformCameraTiltAction((!(valueToAdd < 0) ? ArduinoCameraActions.MoveOut : ArduinoCameraActions.MoveIn),
                (Math.Abs(valueToAdd) + 1)))
                return valueToAdd;
            return 0;
        }
        /// <summary>
        /// For example, current 10 and goTo 4 give -6: the move goes down by 7 fractions and -6 is
        /// returned. A zero difference moves down by 1, and differences of 500 or more in size fail
        /// the 1-500 check and return 0.
        /// </summary>
        public static int VerticalMoveActionByValue(int current, int goTo)
        {
            int valueToAdd = goTo - current;
            ArduinoVerticalMoveType moveType = (valueToAdd > 0 ? ArduinoVerticalMoveType.up : ArduinoVerticalMoveType.down);
            if (PreformCameraVerticalMoveAction((Math.Abs(valueToAdd) + 1), moveType))
                return valueToAdd;
            return 0;
        }

        //Zoom & tilt helper
        private static string GetZoomStringByActionType(ArduinoCameraActions action, int value)
        {
            // MoveIn accepts 1 to 99, written as s0 and two digits, so 20 gives s020. MoveOut adds
            // 100 below 100, so 5 gives s105 and 150 gives s150. Max moves write a prefix and two
            // digits. Every other case returns an empty string, which leaves a bare Z in the zoom
            // command.
            if (action == ArduinoCameraActions.MoveIn && value != 0 && value <= 99)
                return "s0" + value.ToString("00");
            if (action == ArduinoCameraActions.MoveOut && value != 0)
                return "s" + ((value > 99 ? value : value + 100)).ToString("000");
            if (action == ArduinoCameraActions.MoveMaxIn)
                return "d1" + value.ToString("00");
            if (action == ArduinoCameraActions.MoveMaxOut)
                return "u1" + value.ToString("00");
            return "";
        }
        /// <summary>
        /// Tilt codes run the reverse of zoom's for the max actions: MoveMaxIn is u1 and MoveMaxOut
        /// is d1 here, while zoom uses d1 for max in and u1 for max out. Unknown actions are logged
        /// and give an empty string, so the command becomes P, two digits and '~'.
        /// </summary>
        private static string GetTiltStringByActionType(ArduinoCameraActions action)
        {
            if (action == ArduinoCameraActions.MoveIn)
                return "s1";
            if (action == ArduinoCameraActions.MoveOut)
                return "s0";
            if (action == ArduinoCameraActions.MoveMaxIn)
                return "u1";
            if (action == ArduinoCameraActions.MoveMaxOut)
                return "d1";
            Utils.LogInfo("Arduino/GetStringByActionType", "Arduino Error", $" Bad request: {action.ToString()}");
            return "";
        }
        //device actions


        public static bool PreformLedAction(ArduinoLedActions action, bool IsOn)
        {
            var command = "L";
            // Each LED maps to L and a digit, and All to LA, so all off is LA0. Cross replaces the
            // whole prefix with M, giving M1 or M0. An unlisted action leaves plain L, which is
            // sent as L1 or L0.
            switch (action)
            {
                case ArduinoLedActions.SparkLed:
                    command += '1';
                    break;
                case ArduinoLedActions.TopLed:
                    command += '2';
                    break;
                case ArduinoLedActions.CameraLed:
                    command += '3';
                    break;
                case ArduinoLedActions.DoorLed:
                    command += '4';
                    break;
                case ArduinoLedActions.SideLed:
                    command += '5';
                    break;
                case ArduinoLedActions.Cross:
                    command = "M";
                    break;
                case ArduinoLedActions.All:
                    command += 'A';
                    break;
            }
            command += (IsOn ? "1" : "0");
            return PreWriteSerial(command);
        }
        /// <summary>
        /// Sends C1 or C0 only when the requested state differs from IsCanonCameraOn, and updates
        /// the flag only after a successful write. It returns false both when nothing changed and
        /// when the port is closed.
        /// </summary>
        public static bool PreformCameraAction(bool isCameraOnCommand)
        {
            var command = "C";
            command += (isCameraOnCommand ? "1" : "0");
            if (IsCanonCameraOn != isCameraOnCommand)
            {
                if (PreWriteSerial(command))
                {
                    IsCanonCameraOn = isCameraOnCommand;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Values outside 0 to 99 give an empty string, and so does 0 with MoveIn or MoveOut. Zero
        /// with a max action is allowed; for example, MoveMaxOut with 0 gives Pd100~.
        /// </summary>
        public static string PreformCameraTiltAction_Command(ArduinoCameraActions action, int value = 0)
        {
            if (value < 0 || value > 99)
                return "";
            if (value == 0)
            {
                if (action == ArduinoCameraActions.MoveIn || action == ArduinoCameraActions.MoveOut)
                    return "";
            }
            return "P" + GetTiltStringByActionType(action) + value.ToString("00") + "~";
        }
        /// <summary>
        /// Accepts 1 to 500 fractions, written as R, the move type's char value and three digits.
        /// The request is logged before the range check, so rejected values also appear in the log.
        /// </summary>
        public static string PreformCameraVerticalMoveAction_Command(int fractions, ArduinoVerticalMoveType moveType)
        {
            Utils.LogInfo("Arduino/PreformCameraVerticalMoveAction", "Arduino order", " Your Vertical request: " + fractions.ToString());
            if (fractions < 1 || fractions > 500)//option to up to 500 fractions
                return "";
            return "R" + ((char)moveType).ToString() + fractions.ToString("000") + "~";
        }
        /// <summary>
        /// Top and bottom each make a full 500-fraction move; any other action gives an empty
        /// string.
        /// </summary>
        public static string PreformCameraVerticalMoveAction_Command(ArduinoVerticalMoveAction action)
        {
            if (action == ArduinoVerticalMoveAction.VerticalBottom)
                return PreformCameraVerticalMoveAction_Command(500, ArduinoVerticalMoveType.down);
            if (action == ArduinoVerticalMoveAction.VerticalTop)
                return PreformCameraVerticalMoveAction_Command(500, ArduinoVerticalMoveType.up);
            return "";
        }
        /// <summary>
        /// Values outside 0 to 999 give an empty string. The result has no trailing '~' and relies
        /// on PreWriteSerial to add it. Building an action whose enum value is odd clears
        /// IsZoomedMaxIn even if the command is never sent.
        /// </summary>
        public static string PreformCameraZoomMoveAction_Command(ArduinoCameraActions action, int value = 0)
        {
            if (value < 0 || value > 999)
                return "";
            string command = "Z" + GetZoomStringByActionType(action, value);
            if ((int)action % 2 == 1 && IsZoomedMaxIn)
                IsZoomedMaxIn = false;
            return command;
        }
        public static string PreformPlateRotationAction_Command(ArduinoPlateType plate, ArduinoPlateActions action, int value)
        {
            // Starts with the plate's char value. ScanRotate always adds r070 and sets
            // ScanningState and IsScanningDirectionRight as soon as it is built, sent or not.
            // Single turns need 1 to 99, written as s0 (right) or s1 (left) and two digits. Full
            // turns need 20 to 255, written as r or l and three digits. Values out of range give
            // an empty string, an unlisted action returns only the plate char, and no '~' is added
            // here.
            string command = ((char)plate).ToString();
            switch (action)
            {
                case ArduinoPlateActions.ScanRotate:
                    command = command + "r0";
                    command += 70.ToString("00");
                    ScanningState = true;
                    IsScanningDirectionRight = true;
                    break;

                case ArduinoPlateActions.RotateRight:
                case ArduinoPlateActions.RotateLeft:
                    if (value < 1 || value > 99)
                        return "";
                    switch (action)
                    {
                        case ArduinoPlateActions.RotateRight:
                            command = command + "s0";
                            break;
                        case ArduinoPlateActions.RotateLeft:
                            command = command + "s1";
                            break;
                    }
                    command += value.ToString("00");
                    break;

                case ArduinoPlateActions.FullRotateRight:
                case ArduinoPlateActions.FullRotateLeft:
                    if (value < 20 || value > 255)
                        return "";
                    switch (action)
                    {
                        case ArduinoPlateActions.FullRotateRight:
                            command = command + "r";
                            break;
                        case ArduinoPlateActions.FullRotateLeft:
                            command = command + "l";
                            break;
                    }
                    command += value.ToString("000");
                    break;
            }
            return command;
        }
        /// <summary>
        /// Each wrapper sends its built command through PreWriteSerial, so a range failure that
        /// gives an empty string returns false without writing; a zoom action that the helper
        /// rejects still sends a bare Z.
        /// </summary>
        public static bool PreformCameraZoomMoveAction(ArduinoCameraActions action, int value = 0)
        {
            return PreWriteSerial(PreformCameraZoomMoveAction_Command(action, value));
        }
        public static bool PreformCameraTiltAction(ArduinoCameraActions action, int value = 0)
        {
            return PreWriteSerial(PreformCameraTiltAction_Command(action, value));
        }
        public static bool PreformCameraVerticalMoveAction(int fractions, ArduinoVerticalMoveType moveType)
        {
            return PreWriteSerial(PreformCameraVerticalMoveAction_Command(fractions, moveType));
        }
        public static bool PreformPlateRotationAction(ArduinoPlateType plate, ArduinoPlateActions action, int value = 0)
        {
            return PreWriteSerial(PreformPlateRotationAction_Command(plate, action, value));
        }
        public const string DiaCamPlusOutputCommands_hello = "HELOW TO DIACAM";
        public const string DiaCamPlusOutputCommands_zoomedMaxIn = "max zoomed in";
        public const string DiaCamPlusOutputCommands_360spinDone = "360 spin done";
    }
}
