/*
 * Finds the Downloads folder path. The shell's known-folder lookup is tried first. A nonzero
 * result or any exception falls back to a Downloads folder under the user profile.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace cyreria
{
    public enum KnownFolder
    {
        Downloads
    }

    /// <summary>
    /// Paths of the Windows known folders; where the shell call is absent, the folder under the
    /// user profile.
    /// </summary>
    public static class KnownFolders
    {
        private static readonly Guid DownloadsId = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out string pszPath);

        public static string GetPath(KnownFolder knownFolder)
        {
            // Exceptions from the native call, such as EntryPointNotFoundException when shell32
            // lacks the function, are swallowed so the fallback runs.
            try
            {
                string path;
                // Only the Downloads id is looked up, matching the enum's single member. A return
                // of 0 means path was filled.
                if (SHGetKnownFolderPath(DownloadsId, 0, IntPtr.Zero, out path) == 0)
                {
                    return path;
                }
            }
            catch (Exception)
            {
            }
            // The result is <user profile>\Downloads, whether or not that folder exists.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }
    }
}
