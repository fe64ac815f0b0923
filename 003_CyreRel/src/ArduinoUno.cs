/*
 * Drives a serial-connected controller for lights and a turntable by writing short text commands
 * that end in "~". StartArduino finds the port through a WMI query, opens it at 9600 baud with 8
 * data bits, no parity and one stop bit, and sends "I~". TurnOn, RotateTable, the small-spin
 * methods and CancelScan then write commands shaped as "S" plus a zero-padded count, a D0 or D1
 * direction, "V" plus a three-digit value and "~". TurnOff switches everything off, closes the
 * port and sets it to null, and EndOfScan schedules that ten seconds later. Static fields hold the
 * scan state these methods share, and AsyncResult carries completion, failure and percentage for a
 * task.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CyreRel
{
    public static class ArduinoUno
    {
        public static bool IsInitialized = false;
        /// <summary>
        /// Time of day, with no date, at which TurnOn or lightOn last succeeded.
        /// </summary>
        private static TimeSpan _deviceStart;
        public static bool isDeviceOn;
        /// <summary>
        /// Snaps per full turn. CancelScan divides 360 by it, so it must be positive there.
        /// </summary>
        public static int snaps;
        /// <summary>
        /// Index of the current snap. CancelScan treats scanNo + 1 snaps as already turned.
        /// </summary>
        public static int scanNo;
        public static double degrees;
        public static bool hasErrors = false;
        public static bool isMotorPresent = false;
        /// <summary>
        /// Converts tenths of a degree into a motor count. A full 360-degree turn gives 3600 *
        /// 2.2222222222222, which rounds to 8000.
        /// </summary>
        public static double angleModifier = 2.2222222222222;
        private static bool _isGoodCameraPresent;
        public static bool loadingDevice = false;
        /// <summary>
        /// Null until StartArduino runs and again after TurnOff.
        /// </summary>
        public static SerialPort serial1;
        private static System.Windows.Forms.Timer _secturityTimer;

        /// <summary>
        /// On the first read it creates a one-second WinForms timer. Setting null makes the next
        /// read build a new one.
        /// </summary>
        public static System.Windows.Forms.Timer secturityTimer
        {
            get
            {
                if (_secturityTimer == null)
                {
                    _secturityTimer = new System.Windows.Forms.Timer();
                    _secturityTimer.Interval = 1000;
                }
                return _secturityTimer;
            }
            set
            {
                _secturityTimer = value;
            }
        }

        /// <summary>
        /// WriteSerial adds one and WriteDone subtracts one, so the value is writes minus
        /// acknowledgements.
        /// </summary>
        private static int serial1Commands = 0;

        /// <summary>
        /// Returns false when the port is null or closed, or when the write throws.
        /// </summary>
        public static bool TurnOn()
        {
            // Polls once a second with no timeout, so it returns only after other code clears
            // loadingDevice.
            while (loadingDevice)
            {
                Thread.Sleep(1000);
            }
            try
            {
                if (serial1 != null && serial1.IsOpen)
                {
                    // Goes through WriteSerial, so this command is counted in serial1Commands.
                    WriteSerial("L1~V1~");
                    isDeviceOn = true;
                    _deviceStart = DateTime.Now.TimeOfDay;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/lightOn: *** EXCEPTION! *** switching light on failed | Exception details: " + ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Example: Time "45", Direction "1" and Volt "6" give "S0045D1V006~". Any other direction
        /// adds nothing, giving "S0045V006~". Longer values are not cut, and a null Time or Volt
        /// throws.
        /// </summary>
        public static string BuildCommandString(string Time, string Direction, string Volt)
        {
            string Command = "S";
            Command += Time.PadLeft(4, '0');

            switch (Direction)
            {
                case "0":
                case "D0":
                    Command += "D0";
                    break;

                case "1":
                case "D1":
                    Command += "D1";
                    break;
            }
            Command = Command + "V" + Volt.PadLeft(3, '0') + "~";
            return Command;
        }

        /// <summary>
        /// Succeeds only when Arduino.LightsOn and then UeyeCamera.LoadCameraSettings both return
        /// true. The timer parameter hides the static property of the same name, so only a timer
        /// passed in is started.
        /// </summary>
        public static bool lightOn(bool selectedFile = false, bool collaborate = false, System.Windows.Forms.Timer secturityTimer = null)
        {
            try
            {
                if (Arduino.LightsOn())
                {
                    if (UeyeCamera.LoadCameraSettings(selectedFile))
                    {
                        isDeviceOn = true;
                        _deviceStart = DateTime.Now.TimeOfDay;

                        secturityTimer?.Start();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/lightOn: *** EXCEPTION! *** switching light on failed | Exception details: " + ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// One-shot timer created by EndOfScan and disposed by its own callback.
        /// </summary>
        public static System.Threading.Timer Timer;

        public static void EndOfScan()
        {
            // A due time of 10000 ms with an infinite period fires TimerTick once, on a
            // thread-pool thread. Each call replaces the field.
            Timer = new System.Threading.Timer(new System.Threading.TimerCallback(TimerTick), null, 10000, System.Threading.Timeout.Infinite);
        }

        private static void TimerTick(object state)
        {
            TurnOff();
            // Disposes whatever timer the field holds at this moment.
            Timer.Dispose();
        }

        /// <summary>
        /// serial1 ends up null whether the port was open, closed or failed, so StartArduino must
        /// run again before any further command.
        /// </summary>
        public static void TurnOff()
        {
            if (serial1 != null)
            {
                if (serial1.IsOpen)
                {
                    try
                    {
                        // Written directly rather than through WriteSerial, so the command counter
                        // is unchanged.
                        serial1.Write("L0~V0~");
                        Utils.LogInfo(" arduino/TurnOff: ********Send command: L0~V0~");
                        Thread.Sleep(400);
                        // The 400 ms wait lets the reply arrive, and ReadExisting discards it
                        // before closing.
                        serial1.ReadExisting();

                        serial1.Close();
                        serial1.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("arduino/TurnOff: ***EXCEPTION! *** device is not connected | Exception details: " + ex);
                    }
                }
                serial1 = null;
            }
        }

        public static bool isCanecllationInProgress = false;

        /// <summary>
        /// Runs on the thread pool and always returns true, even when nothing was sent. It writes
        /// only when Arduino.serial1 is open, and it clears isDeviceOn only in that case.
        /// </summary>
        public static async Task<bool> CancelScan(bool TurnOff = false)
        {
            return await Task<bool>.Run(() =>
            {
                Utils.LogInfo("formscan/DataReceivedHandler: scan canceled  by user| start returning motor to its initial position");
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    string sNo;
                    string command;
                    int itmp;
                    // The table turns back the shorter way: past half the snaps it continues in
                    // D0, otherwise it reverses in D1. With 36 snaps and scanNo 20, 21 > 18, so
                    // the count is 15 * 10 * 10 * angleModifier = 3333.3, which rounds to
                    // "S3333D0V006~". snaps must be positive, or Convert.ToInt32 throws on the
                    // infinite value.
                    if (scanNo + 1 > snaps / 2)
                    {
                        itmp = Convert.ToInt32((snaps - (scanNo + 1)) * (360.0 / snaps) * 10 * angleModifier);
                        sNo = itmp.ToString("0000");
                        command = "S" + sNo + "D0V006~";
                    }
                    else
                    {
                        // Example: 36 snaps and scanNo 5 give 6 * 10 * 10 * angleModifier =
                        // 1333.3, which becomes "S1333D1V006~". snaps / 2 is integer division, so
                        // with 35 snaps the switch point is 17.
                        itmp = Convert.ToInt32((scanNo + 1) * (360.0 / snaps) * 10 * angleModifier);
                        sNo = itmp.ToString("0000");
                        command = "S" + sNo + "D1V006~";
                    }
                    Arduino.WriteSerial(command);
                    if (TurnOff)
                    {
                        if (Globals.serial1 != null && Globals.serial1.IsOpen)
                        {
                            Globals.WriteSerial("L0~V0~");
                        }
                        isDeviceOn = false;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// "{0:0000.}" formats 30 as "0030", sending "S0030D0V003~". That is about 1.35 degrees by
        /// angleModifier. The left spin differs only in using D1.
        /// </summary>
        public static void SmaillSpinRight()
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    WriteSerial(string.Format("S{0:0000.}D0V003~", 30));
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        public static void SmaillSpinLeft()
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial(string.Format("S{0:0000.}D1V003~", 30));
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateLeft_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// The counter is raised before the write, so a write that throws still counts. A null
        /// serial1 throws here, so callers check the port first.
        /// </summary>
        public static void WriteSerial(string command)
        {
            serial1Commands++;
            serial1.Write(command);
        }

        public static void WriteDone()
        {
            serial1Commands--;
        }

        /// <summary>
        /// True only at -1, meaning one more WriteDone than writes. Example: two writes and three
        /// WriteDone calls.
        /// </summary>
        public static bool WriteAllDone()
        {
            return serial1Commands == -1;
        }

        /// <summary>
        /// Returns false on any exception. If no port matches, the name is "", and SerialPort
        /// rejects an empty port name with an ArgumentException that is caught here.
        /// </summary>
        public static bool StartArduino(SerialDataReceivedEventHandler DataReceivedHandler = null)
        {
            Utils.LogInfo("Globals/StartArduino: starting arduino...");
            try
            {
                string portName = GetDevicePortName();
                Utils.LogInfo("Globals/StartArduino: portName=" + portName);
                serial1 = new SerialPort(portName);
                serial1.BaudRate = 9600;
                serial1.Parity = Parity.None;
                serial1.StopBits = StopBits.One;
                serial1.DataBits = 8;
                serial1.Handshake = Handshake.None;
                // Subscribed before Open so that replies to "I~" reach the handler.
                serial1.DataReceived += DataReceivedHandler;
                serial1.Open();
                // Sent directly, so it is not counted in serial1Commands.
                serial1.Write("I~");
                Utils.LogInfo("Globals/StartArduino: arduino started");
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("Globals/StartArduino: *** EXCEPTION! *** failed to start arduino | Exception details: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Resets the camera state and Arduino.scanNo. With StopDevice set, it reloads the open-lid
        /// camera settings only if that file exists under local_path\settings.
        /// </summary>
        public static void StopScan(bool StopDevice = false)
        {
            UeyeCamera.currentState = State.Ready;
            UeyeCamera.IsScanning = false;
            UeyeCamera.scanState = ScanState.Init;
            Arduino.scanNo = 0;
            if (StopDevice && System.IO.File.Exists(Globals.local_path + "\\settings\\" + Properties.Resources.strOpenLidCamSettingsFileName))
            {
                UeyeCamera.LoadSettings(Globals.local_path + "\\settings\\" + Properties.Resources.strOpenLidCamSettingsFileName);
            }
        }

        /// <summary>
        /// Returns local_path\data\camera1\&lt;folderID&gt;, creating the folder and any missing
        /// parent folders.
        /// </summary>
        private static string GetImagePath(Guid folderID)
        {
            string imagePath = System.IO.Path.Combine(Globals.local_path, "data\\camera1\\", folderID.ToString());
            if (!System.IO.Directory.Exists(imagePath))
            {
                System.IO.Directory.CreateDirectory(imagePath);
            }
            return imagePath;
        }

        /// <summary>
        /// Returns the DeviceID, such as "COM3", of a WMI serial port whose Name contains "arduino"
        /// in any case. When several match, the last one wins. If none match or the query throws,
        /// it returns "".
        /// </summary>
        private static string GetDevicePortName()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_SerialPort");
            ManagementObjectCollection ports = searcher.Get();
            string portName = "";
            try
            {
                bool found = false;
                Utils.LogInfo("Globals/GetDevicePortName: getting available COM ports...");
                foreach (ManagementObject port in ports)
                {
                    if (port["Name"].ToString().ToLower().Contains("arduino") && !found)
                    {
                        portName = port["DeviceID"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("Globals/GetDevicePortName: *** EXCEPTION! *** failed to get COM ports | Exception details: " + ex);
            }
            return portName;
        }

        /// <summary>
        /// The degrees parameter hides the static field. Any exception sets isMotorPresent to
        /// false, so later calls send nothing until it is set again.
        /// </summary>
        public static void RotateTable(double degrees, int fps)
        {
            try
            {
                if (isMotorPresent)
                {
                    string command;
                    int itmp;
                    string sNo;
                    string Command = "";
                    // Example: 10 degrees gives 10 * 10 * 2.2222222222222 = 222.2, which rounds to
                    // 222.
                    itmp = Convert.ToInt32(degrees * 10 * angleModifier);
                    sNo = itmp.ToString("0000");
                    if (scanNo == 1)
                    {
                        // The whole four-digit count follows "S". For 10 degrees, 222 becomes
                        // "0222", giving "S0222D0V030~" at fps 30. Counts above 9999 give five
                        // digits.
                        command = "S" + sNo + "D0" + "V" + fps.ToString("000") + "~";
                        Command = command;
                    }
                    else
                    {
                        command = "S" + sNo + "D0" + "V" + fps.ToString("000") + "~";
                        Command = command;
                    }
                    WriteSerial(Command);
                }
            }
            catch (Exception ex)
            {
                isMotorPresent = false;
                Utils.LogInfo("formscan/RotateTable: *** EXCEPTION! *** table rotation failed | Exception details: " + ex);
            }
        }
    }

    /// <summary>
    /// Status holder for a task's completion, failure, percentage and result text. Result starts
    /// empty rather than null.
    /// </summary>
    public class AsyncResult
    {
        public string Result { get; set; } = "";

        public AsyncResult()
        {
        }

        public AsyncResult(bool complited)
        {
            taskComplited = complited;
        }

        public AsyncResult(bool complited, string result)
        {
            taskComplited = complited;
            Result = result;
        }

        /// <summary>
        /// Only exactly 100 marks the task complete. 99 and 101 leave taskComplited false.
        /// </summary>
        public AsyncResult(int _PercentageComplete)
        {
            PercentageComplete = _PercentageComplete;
            if (_PercentageComplete == 100)
            {
                taskComplited = true;
            }
        }

        public bool taskComplited { get; set; }
        public bool taskFailed { get; set; }
        public int PercentageComplete { get; set; }
    }
}
