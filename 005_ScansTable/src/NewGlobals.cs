/*
 * Holds process-wide values and the shared log4net logger, and turns messages into timestamped log
 * lines. Callers set logsetup once to name the log file and load the logging configuration. After
 * that, either LogInfo overload writes at Info level through the same logger.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Media.Animation;
using  System.Drawing.Printing;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Color = System.Windows.Media.Color;

using CyreRel;
using System.Net.Sockets;
using System.Reflection;
using log4net;

namespace ScansTable
{
    public static class NewGlobals
    {
        /// <summary>
        /// Logger named after NewGlobals, found through reflection on the static initializer's
        /// declaring type.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static string logsetup
        {
            set
            {
                // The property is stored before Configure runs, so a configuration that refers to
                // LogFileName sees the new name when it is read.
                log4net.GlobalContext.Properties["LogFileName"] = value;
                log4net.Config.XmlConfigurator.Configure();
            }
        }
        public static bool labs { get; set; }
        public static string AWS_SHORT_URL = "https://up.scanhost.example/scan/";
        public static bool social { get; set; }
        static Dictionary<int, string> servicee = new Dictionary<int, string>();
        public static string subVersion = "A";
        public static void LogInfo(string msg)
        {
            // Prefixes a day-month-year and 24-hour timestamp, then " | ", then the message.
            Log.Info(DateTime.Now.ToString("dd-MM-yyyy | HH:mm:ss") + " | " + msg);
        }
        public static void LogInfo(string source, string msgType, string msg)
        {
            // For example, source "Upload", type "Error" and message "timeout" log "Upload:
            // ***Error*** timeout" after the timestamp.
            LogInfo(String.Format("{0}: ***{1}*** {2}", source, msgType, msg));
        }
        public static void updatepremium()
        {
        }
    }

}
