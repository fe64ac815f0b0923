/*
 * Runs the update flow. It reads an optional process ID and mode from the command line, checks
 * whether an update is needed and may ask the user. If an ID was given, it closes the running
 * program. It then downloads, and on success updates the config, extracts the files, cleans up and
 * restarts the program; a failed download shows an error instead.
 */
using DiaCamAutoupdater;
using System;

namespace DiaCamAutoUpdate
{
    /// <summary>
    /// process ID, args[0] , should get set only when starting DiaCam after closing it for exmple.
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            String processID = String.Empty;
            Boolean userAsked = true;
            // Arguments are used only when exactly two are passed: the process ID first, then a
            // mode. Any other count leaves the ID empty and the prompt enabled.
            if (args.Length == 2)
            {
                processID = args[0];
                // Only the literal "auto" skips the question: "1234 auto" updates silently, while
                // "1234 manual" still asks.
                userAsked = args[1] != "auto" ? true : false;
                Utils.LogInfo("Main", "INFO", "processID = " + processID);
            }
            else
            {
                Utils.LogInfo("Main", "INFO", "ProcessID not set - args.Length = " + args.Length);
            }

            AutoUpdater autoUpdater = new AutoUpdater();
            Utils.LogInfo("Main", "INFO", "Check if Update Needed");
            if (autoUpdater.CheckIfUpdateNeeded())
            {
                Utils.LogInfo("Main", "INFO", "Update is needed");

                Boolean userClick = true;
                if (userAsked)
                {
                    Utils.LogInfo("Main", "INFO", "Asking user about updating");
                    userClick = autoUpdater.AskTheUser();
                    Utils.LogInfo("Main", "INFO", "End Asking user about updating - Result = " + userClick);
                }

                if (userClick)
                {
                    Utils.LogInfo("Main", "INFO", "Start Installation");
                    if (!String.IsNullOrEmpty(processID))
                    {
                        Utils.LogInfo("Main", "INFO", "Close Main DiaCam process");
                        // A failed close is only logged, and installation continues regardless.
                        if (Checker.ExitMainDiacam(processID))
                        {
                            Utils.LogInfo("Main", "INFO", "DiaCam Successfully Closed");
                        }
                        else { Utils.LogInfo("Main", "INFO", "Unable to close DiaCam"); }
                    }

                    //Start downloading 
                    Utils.LogInfo("Main", "INFO", "StartDownload");
                    Boolean downloadRes = autoUpdater.StartDownload();
                    // UpdateConfig, ExtractNewFiles and CleanUp run only after a successful
                    // download, in that order, before the program is restarted.
                    if (downloadRes)
                    {
                        // Extract the exe and all dll files.
                        autoUpdater.UpdateConfig();
                        autoUpdater.ExtractNewFiles();
                        autoUpdater.CleanUp();
                        Utils.LogInfo("Main", "INFO", "StartDiacam");
                        autoUpdater.StartDiacam();
                    }
                    else
                    {
                        autoUpdater.ShowError();
                    }
                }

            }
        }
    }
}
