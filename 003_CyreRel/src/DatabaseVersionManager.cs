using System;
using System.Data.SQLite;

namespace CyreRel
{
    /// <summary>
    /// Reads and writes the schema version of the scans database (data/NewData.db), kept in its
    /// own one-row DBVersion table. A database without that table is version 0.
    /// </summary>
    public class DatabaseVersionManager
    {
        private readonly string _connectionString;

        public DatabaseVersionManager() : this(Globals.local_DB_path)
        {
        }

        public DatabaseVersionManager(string dbPath)
        {
            _connectionString = "Data Source=" + dbPath + ";Version=3";
        }

        public int GetVersion()
        {
            using (SQLiteConnection con = new SQLiteConnection(_connectionString))
            {
                con.Open();
                using (SQLiteCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS DBVersion (Version INTEGER NOT NULL)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "SELECT Version FROM DBVersion LIMIT 1";
                    object version = cmd.ExecuteScalar();
                    return version == null || version is DBNull ? 0 : Convert.ToInt32(version);
                }
            }
        }

        public void SetVersion(int version)
        {
            using (SQLiteConnection con = new SQLiteConnection(_connectionString))
            {
                con.Open();
                using (SQLiteTransaction transaction = con.BeginTransaction())
                using (SQLiteCommand cmd = con.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS DBVersion (Version INTEGER NOT NULL)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM DBVersion";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO DBVersion (Version) VALUES (@version)";
                    cmd.Parameters.AddWithValue("@version", version);
                    cmd.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
            Utils.LogInfo("DatabaseVersionManager/SetVersion: database version set to " + version);
        }
    }
}
