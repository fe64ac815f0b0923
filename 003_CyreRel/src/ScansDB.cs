using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CyreRel
{
    /// <summary>
    /// The scan store used before NewScansDB. Its records now live in NewScansDB, so GetScans is
    /// empty; it backs up the NewScansDB file (data/NewData.db) to the cloud.
    /// </summary>
    public class ScansDB
    {
        private static ScansDB _instance;

        public static ScansDB Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScansDB();
                }
                return _instance;
            }
        }

        public IEnumerable<ScanResult> GetScans
        {
            get { return Enumerable.Empty<ScanResult>(); }
        }

        /// <summary>
        /// Uploads a copy of NewData.db as BackupNewData.db, the name
        /// AwsService.DownloadBackupNewDataFile restores. Does nothing without internet, like
        /// Settings.BackupSettingsOnAws.
        /// </summary>
        public static void BackupNewDbOnAWS()
        {
            string dbPath = Globals.local_DB_path;
            string backupPath = Path.Combine(Path.GetDirectoryName(dbPath), "BackupNewData.db");
            if (Utils.CheckInternet() && File.Exists(dbPath))
            {
                try
                {
                    File.Copy(dbPath, backupPath, true);
                    AwsService backup = new AwsService();
                    backup.Backup(backupPath);
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("ScansDB/BackupNewDbOnAWS: *** EXCEPTION! *** backup failed | Exception details: " + ex);
                }
            }
        }
    }
}
