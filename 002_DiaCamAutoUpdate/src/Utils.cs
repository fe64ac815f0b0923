/*
 * Writes info-level log4net messages through one logger shared by all callers, each prefixed with
 * the local date and 24-hour time.
 */
using System;
using System.Reflection;

using log4net;

namespace DiaCamAutoUpdate
{
    public static class Utils
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        
        public static void LogInfo(string source, string msgType, string msg)
        {
            // For example, source "Cam", type "Start" and msg "ok" become "Cam: ***Start*** ok"
            // before the timestamp is prepended.
            LogInfo(string.Format("{0}: ***{1}*** {2}", source, msgType, msg));
        }
        public static void LogInfo(string msg)
        {
            Log.Info(DateTime.Now.ToString("dd-MM-yyyy | HH:mm:ss") + " | " + msg);
        }



    }
}
