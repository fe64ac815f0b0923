using System;
using System.IO;
using System.Threading;

namespace CyreRel
{
    /// <summary>
    /// The IDS uEye camera of the Arduino Uno scanner: its scan state and its parameter files
    /// (bright.ini for the live view, a stone-specific file for the scan).
    /// </summary>
    public static class UeyeCamera
    {
        public static uEye.Camera Camera;
        public static State currentState = State.WaitingForMotor;
        public static ScanState scanState = ScanState.Init;
        public static bool IsScanning;

        /// <summary>
        /// The stone-specific INI file picked for the current scan.
        /// </summary>
        public static string selectedLightSettings;

        /// <summary>
        /// selectedFile true loads selectedLightSettings, false loads bright.ini. Returns false
        /// only when the file is missing.
        /// </summary>
        public static bool LoadCameraSettings(bool selectedFile = false)
        {
            string settingsFilePath = Globals.local_path + @"\settings\bright.ini";
            if (selectedFile)
            {
                settingsFilePath = selectedLightSettings;
            }

            Utils.LogInfo("UeyeCamera/LoadCameraSettings: SettingsFilePath=" + settingsFilePath);
            if (!File.Exists(settingsFilePath))
            {
                Utils.LogInfo("UeyeCamera/LoadCameraSettings: *** ERROR! *** Unable to find camera INI file: " + settingsFilePath);
                return false;
            }

            bool loaded = LoadSettings(settingsFilePath);
            // The camera needs a moment to apply the new parameters.
            Thread.Sleep(1500);
            return loaded;
        }

        /// <summary>
        /// Opens the camera on first use and loads the parameter file into it.
        /// </summary>
        public static bool LoadSettings(string path)
        {
            try
            {
                if (Camera == null)
                {
                    Camera = new uEye.Camera();
                    uEye.Defines.Status rc = Camera.Init(0);
                    if (rc != uEye.Defines.Status.SUCCESS)
                    {
                        Utils.LogInfo("UeyeCamera/LoadSettings: *** ERROR! *** camera init failed - " + rc);
                        Camera = null;
                        return false;
                    }
                }

                if (Camera.Parameter.Load(path) != uEye.Defines.Status.SUCCESS)
                {
                    Utils.LogInfo("UeyeCamera/LoadSettings: *** ERROR! *** failed to load camera settings " + path);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("UeyeCamera/LoadSettings: *** EXCEPTION! *** | Exception details: " + ex);
                return false;
            }
            return true;
        }
    }
}
