/*
 * Compares each remote file's version from the parsed remote XML against a given version, and
 * closes a running process by its ID. CheckForUpdate returns true at the first remote version that
 * is newer. ExitMainDiacam asks the process to close its main window and waits for it to end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DiaCamAutoupdater;

namespace DiaCamAutoUpdate
{
    public static class Checker
    {
        public static bool CheckForUpdate(String serverUrl, Version currentV)
        {
            Dictionary<String, RemoteFile> remoteFiles = AutoUpdater.ParseRemoteXml(serverUrl);
            if (remoteFiles == null)
                return false;
            foreach (RemoteFile rf in remoteFiles.Values)
            {
                String fName = remoteFiles[rf.Path].Path;
                // Version compares each component as a number, so 1.2.10 is newer than 1.2.9; a
                // malformed LastVer throws here and is not caught.
                Version remoteV = new Version(rf.LastVer);
                Version localV = currentV;
                if (remoteV > localV)
                    return true;
            }
            return false;
        }

        public static Boolean ExitMainDiacam(String processID)
        {
            Boolean processClosed = false;
            try
            {
                int pID = int.Parse(processID);
                Utils.LogInfo("ExitMainDiacam", "INFO", "Process ID = " + pID);
                Process mainDiacamProceess = Process.GetProcessById(pID);
                mainDiacamProceess.CloseMainWindow();
                // There is no timeout, so this blocks until the process ends.
                mainDiacamProceess.WaitForExit();
                processClosed = true;
            }
            catch (Exception e)
            {
                Utils.LogInfo("ExitMainDiacam", "ERROR", "Unable To Close DiaCam process. Exception Detailes = " + e.Message);
                processClosed = false;
            }
            return processClosed;
        }
    }
}
