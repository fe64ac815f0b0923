/*
 * Keeps OldScans, an in-memory list of scans, in step with the Scans table of a local SQLite file,
 * and also reads and writes that file's LastScan, Contacts, Settings and scan-setting tables. Each
 * database call first runs SetConnection, which creates the file when absent and puts a new
 * connection in the shared static sql_con; the caller opens it inside a using block, so it lasts
 * one call. LoadData rebuilds OldScans after schema upgrades, and LoadDataFromServer runs it
 * before inserting server scans the list lacks. Lookups read only OldScans; failed statements are
 * logged and reported as false rather than thrown.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System;
using System.IO;
using System.Threading;
using System.IO.Compression;
using System.Security.Cryptography;
using uEye;
using CyreRel.ViewModels;
using System.Threading.Tasks;

namespace CyreRel
{
    public class NewScansDB
    {
        /// <summary>
        /// Static, so every instance shares it; the parameterless constructor replaces it with an
        /// empty dictionary each time it runs, dropping whatever an earlier instance stored.
        /// </summary>
        public static Dictionary<int, NewScan> scans;
        private static ScansDB _local;
        private System.Data.DataTable DT = new System.Data.DataTable();
        private SQLiteDataAdapter DB;
        private System.Data.DataSet DS = new System.Data.DataSet();
        /// <summary>
        /// Shared by every method. SetConnection puts a new, unopened connection here on each call,
        /// and the callers' using blocks dispose it when they finish. Outside such a block, this
        /// field holds a closed or disposed connection.
        /// </summary>
        private static SQLiteConnection sql_con;
        /// <summary>
        /// Command slot shared by the query methods; each one overwrites it with a command from the
        /// current connection before running its statement.
        /// </summary>
        private static SQLiteCommand sql_cmd;
        private string MakeScansTableString = "CREATE TABLE IF NOT EXISTS 'Scans' (ID varchar(20), Number varchar(20), Item varchar(20), Type varchar(20), Name varchar(100), Shape varchar(20), Weight varchar(20), Color varchar(20), Clartiy varchar(20), Lab varchar(20), ScanDate DateTime(), Link varchar(20), Cut varchar(20), Polish varchar(20), Symmetry varchar(20), Fluorescence varchar(20), Depth varchar(20), Table varchar(20), Measurements varchar(20), Culet varchar(20), Girdle varchar(20), CertNumber varchar(20), Comments varchar(250), Rap varchar(20), Ct varchar(20), GTG bool, Zoom bool, Size bool, SizeValue varchar(20), CompanyAndLogo bool, FrontPic bool, BackPic bool, Cert bool, CertLink varchar(20), Rapnet bool, VDB bool, BackColor varchar(20), Pairlinks varchar(250))";
        /// <summary>
        /// RestoreScan copies its descriptive fields into a cached scan, so it must hold the values
        /// to restore before that call. It is built with false, the same argument LoadData passes
        /// for the rows it reads.
        /// </summary>
        public static NewScan TempNewScan = new NewScan( false);

        /// <summary>
        /// The cache that every lookup in this class searches from the front. LoadData clears it
        /// and refills it from the Scans table in read order, so first-match lookups such as
        /// GetScan return the earliest row when numbers or IDs repeat.
        /// </summary>
        public static List<NewScan> OldScans = new List<NewScan>();

        public NewScansDB()
        {
            // A static field set from an instance constructor: creating a second NewScansDB also
            // empties the dictionary for the first.
            NewScansDB.scans = new Dictionary<int, NewScan>();
        }


        //Sorting and filtering
        public List<NewScan> SortScansByLab()
        {
            // OrderBy is a stable sort, so scans with the same Lab keep their cache order, and
            // scans with a null Lab come first under the default string comparer. The result is a
            // new list; OldScans itself is left as it was.
            return OldScans.OrderBy(o => o.Lab).ToList();
        }

        /// <summary>
        /// Rewrites each pair scan's pair_scan1No and pair_scan2No from local scan numbers to the
        /// partner's TorbeRioServerID, or to its FTPScanID when that fails. The lookup matches on
        /// ScanNumber, so the fields must still hold local scan numbers when this runs. A value
        /// already converted is only rewritten if it happens to equal some scan's number.
        /// </summary>
        public static void FixLocalScansPairs1and2ToTorbeRioServerID(bool reload=false)
        {

            // Collects the numbers of pair scans whose partner could not be converted. They are
            // written comma-separated to the report file at the end, and a scan is listed once
            // even when both partners fail.
            List<string> unfixedScanNumbers = new List<string>();
            int Fixed = 0;
            // Counts the pair scans visited; the closing log line reports it as the total.
            int c = 0;
            Utils.LogInfo("NewScansDB/FixLocalScansPairs1and2ToTorbeRioServerID", "INFO", "starting work");
            foreach (NewScan NS in OldScans)
            {
                bool found = false;
                bool fixedPair = false;
                // Only scans flagged PairScan are touched. LoadData sets that flag when either
                // stored pair number is non-zero.
                if (NS.PairScan)
                {
                    c++;
                    try
                    {
                        // With partner scan 12 whose TorbeRioServerID is "4051", pair_scan1No
                        // becomes 4051. If no scan has that number, [0] throws; if the ID is empty
                        // or not numeric, int.Parse throws. Either way control moves to the
                        // FTPScanID attempt.
                        NS.pair_scan1No = int.Parse((OldScans.Where(x => x.ScanNumber == NS.pair_scan1No).ToList())[0].TorbeRioServerID.ToString());
                        found = true;
                    }
                    catch
                    {
                        try
                        {
                            NS.pair_scan1No = int.Parse((OldScans.Where(x => x.ScanNumber == NS.pair_scan1No).ToList())[0].FTPScanID.ToString());
                            found = true;

                        }
                        catch
                        {
                            // Neither ID of the first partner could be used, so pair_scan1No keeps
                            // its old value and the pair's own number goes on the report list.
                            unfixedScanNumbers.Add(NS.ScanNumber.ToString());
                        }

                    }

                    // The same two-step conversion for the second partner. It runs even when the
                    // first failed, so a pair can end up with one converted number and one local
                    // number.
                    try
                    {
                        NS.pair_scan2No = int.Parse((OldScans.Where(x => x.ScanNumber == NS.pair_scan2No).ToList())[0].TorbeRioServerID.ToString());
                        found = true;
                    }
                    catch
                    {
                        try
                        {
                            NS.pair_scan2No = int.Parse((OldScans.Where(x => x.ScanNumber == NS.pair_scan2No).ToList())[0].FTPScanID.ToString());
                            found=true;

                        }
                        catch
                        {
                            // The Contains check keeps the number from being listed twice when
                            // both partners failed.
                            if (!unfixedScanNumbers.Contains(NS.ScanNumber.ToString()))
                            {
                                unfixedScanNumbers.Add(NS.ScanNumber.ToString());
                            }
                        }
                    }

                    if (fixedPair)
                    {
                        Fixed++;
                    }
                    // The pair is saved when at least one partner converted. A pair where both
                    // failed is not written, but it is already counted in c.
                    if (found)
                    {
                        NS.AddUpdateScanInDB(false, false, "NewScansDB/FixLocalScansPairs1and2ToTorbeRioServerID 280");
                    }

                }
            }
            // The backup runs whether or not anything changed, and whether or not reload is set.
            ScansDB.BackupNewDbOnAWS();
            // With reload set, no report file is written and no finishing line is logged; only the
            // database saves and the backup take place.
            if (!reload)
            {
                // CreateText followed by Dispose creates or empties the file, and WriteAllText
                // then writes the list. With scans 15 and 22 unfixed the file reads 15,22; with
                // none it is empty.
                File.CreateText(Globals.local_path + "FixLocalScansPairs1and2ToTorbeRioServerID.txt").Dispose();
                File.WriteAllText(Globals.local_path + "FixLocalScansPairs1and2ToTorbeRioServerID.txt", string.Join(",", unfixedScanNumbers));
                Utils.LogInfo("NewScansDB/FixLocalScansPairs1and2ToTorbeRioServerID", "INFO", "finish work. converted "+Fixed+ " out of "+c+" scans");
            }

        }
        /// <summary>
        /// Fetches the server's scans, reloads OldScans from the table, then adds each server scan
        /// whose TorbeRioServerID is not cached; scans without a Link get one built from AwsFolder
        /// first. A single try covers everything, so any exception stops the remaining work and
        /// returns false, and rows already written stay in place. True means the loop finished, not
        /// that every scan was stored.
        /// </summary>
        public static bool LoadDataFromServer()
        {
            try
            {

                bool firstload = false;
                bool UpdatePairs = false;

                // The list is fetched before LoadData rebuilds the cache, and the loop below
                // compares it with the freshly loaded OldScans.
                var ls = Globals.TorberioAPI.GetScansFromServer(0);
                NewScansDB.LoadData();

                //First start in the installed computer load
                if (OldScans.Count == 0 && Globals.settings.current_uploads != 0)
                {
                    // A first load is only when the table yielded no cached scans while
                    // settings.current_uploads is non-zero. In that case the pair rebuilding below
                    // runs and the method returns right after it.
                    firstload = true;
                }
                else
                {
                    UpdatePairs = false;
                }

                //Add new scans to local db
                foreach (var NS in ls)
                {

                    bool AddtoServer = true;
                    // Only scans that arrive without a Link are given one here. A scan that
                    // already has a Link keeps it and stays eligible for insertion.
                    if (string.IsNullOrEmpty(NS.Link))
                    {
                        // An AwsFolder of local, or one containing scanresult.html, is marked
                        // local and is not inserted below.
                        if (NS.AwsFolder != "local" && !NS.AwsFolder.Contains("scanresult.html"))
                        {
                            string Folder = "";

                            using (var md5 = MD5.Create())
                            {
                                // This is the MD5 of the UTF-8 folder text, written as lowercase
                                // hex with two characters per byte. That gives 32 characters, so
                                // the Substring(0, 4) below always has enough.
                                Folder = string.Join("", md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(NS.AwsFolder)).Select(ba => ba.ToString("x2")));
                            }

                            string ScanID = "";

                            ScanID = NS.TorbeRioServerID;


                            // The link is AWS_SHORT_URL, the first four hash characters, "_" and
                            // the server ID. A hash starting "a3f0" with server ID 812 ends in
                            // "a3f0_812". TorbeRioServerPath receives the same text.
                            NS.TorbeRioServerPath = NS.Link = Globals.AWS_SHORT_URL + Folder.Substring(0, 4) + "_" + ScanID;
                            AddtoServer = true;


                        }
                        else
                        {
                            // Link and TorbeRioServerPath both become the literal local. Such
                            // scans are not written, so they are absent from the table LoadData
                            // reads, and the next call treats them as new again.
                            NS.TorbeRioServerPath = NS.Link = "local";
                            AddtoServer = false;

                        }
                    }

                    // A server scan is new when no cached scan has its TorbeRioServerID. Its
                    // number is the highest numeric Number in the table plus one: with 3, 7 and 12
                    // it gets 13. With an empty or unreadable table GetLastId gives -1, so the
                    // number is 0. GetLastId reads the table, not OldScans, so each insert raises
                    // the next number.
                    if (OldScans.Where(x => x.TorbeRioServerID == NS.TorbeRioServerID).ToList().Count <= 0)
                    {

                        //Fix laser issue which was auto increment the key "number" 
                        NS.ScanNumber = NS.Id = NewScansDB.GetLastId("Scans", colName: "Number") + 1;
                        // The new number is assigned before this check, so a scan kept local still
                        // gets ScanNumber and Id set in memory even though nothing is written.
                        if (AddtoServer)
                        {
                            NS.AddUpdateScanInDB(false, false, null);
                        }

                    }
                }


                //if Ampty scans in user db thats mean that this is fresh installation -> just update paits
                if (firstload)
                {
                    // For every cached scan x, this gathers the scans whose pair_scan1No or
                    // pair_scan2No equals x's number, appends their numbers to x.Pairs and saves
                    // x. If pair scan 40 holds pair_scan1No 5 and pair_scan2No 6, scans 5 and 6
                    // each get 40 added. Numbers are appended to whatever Pairs already holds,
                    // with no duplicate check.
                    foreach (NewScan x in OldScans)
                    {
                        List<NewScan> newOrdScanslist = OldScans.Where(y => y.pair_scan1No == x.ScanNumber || y.pair_scan2No == x.ScanNumber).ToList();
                        if (newOrdScanslist.Count > 0)
                        {
                            if (x.Pairs == null)
                            {
                                x.Pairs = new List<int>();
                            }
                            newOrdScanslist.ForEach(p => x.Pairs.Add(p.ScanNumber));
                            x.AddUpdateScanInDB(false, false, null);
                        }

                    }
                    return true;
                }
                //Update Rapnet videos IDs
                if (UpdatePairs)
                {
                    foreach (NewScan newScanFromServer in ls)
                    {
                        List<NewScan> oldScansFiltered = OldScans.Where(x => x.TorbeRioServerID == newScanFromServer.TorbeRioServerID).ToList();
                        if (oldScansFiltered.Count>0)
                        {
                            if (newScanFromServer.RapnetVideoID != oldScansFiltered[0].RapnetVideoID || newScanFromServer.RapnetPair1VideoID != oldScansFiltered[0].RapnetPair1VideoID || newScanFromServer.RapnetPair2VideoID != oldScansFiltered[0].RapnetPair2VideoID)
                            {
                                oldScansFiltered[0].RapnetVideoID = newScanFromServer.RapnetVideoID;
                                oldScansFiltered[0].RapnetPair1VideoID = newScanFromServer.RapnetPair1VideoID;
                                oldScansFiltered[0].RapnetPair2VideoID = newScanFromServer.RapnetPair2VideoID;
                                oldScansFiltered[0].Rapnet = true;
                                oldScansFiltered[0].AddUpdateScanInDB(false, false, null);
                            }

                        }

                    }
                }
                return true;
            }
            catch
            {
                // Exceptions from the server call, the insertion loop or any save end up here; the
                // caller only sees false.
                return false;
            }


        }

        /// <summary>
        /// Cancels and closes the shared connection, swallowing every exception, such as the
        /// NullReferenceException raised when no query has set sql_con yet.
        /// </summary>
        public static void Disconnect()
        {
            try
            {
                sql_con.Cancel();
            }
            catch
            {

            }
            try
            {
                sql_con.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Saves the item, type, background and scan type of the newest entry in Globals.scanRes
        /// into LastScan row 1, which GetLastScan reads back. Last() throws when scanRes is empty.
        /// Nothing is written unless item, type and background are all non-empty; ScanType is not
        /// checked.
        /// </summary>
        public static void UpdateLastScan()
        {
            NewScan NS = Globals.scanRes.Last();
            string item = NS.Item;
            string stype = NS.Stype;
            string background = NS.SBackground;
            string ScanType = NS.ScanType.ToString();
            if (!string.IsNullOrEmpty(item) && !string.IsNullOrEmpty(stype) && !string.IsNullOrEmpty(background))
            {
                // An UPDATE that matches no row still succeeds, so a missing row 1 is not created
                // here; GetLastScan inserts it. The false branch is reached only when the
                // statement fails, such as when LastScan predates its ScanType column.
                if (!NewScansDB.ExecuteParameterizedQuery("update LastScan SET 'Item'=?,'Type'=?,'BackColor'=?,'ScanType'=? where Id=1;", new List<string> { item, stype, background, ScanType }))
                {
                    // The column is added with default tt, but the update is not repeated, so this
                    // call's values reach the row only on a later call.
                    if (NewScansDB.ExecuteQuery("ALTER TABLE LastScan ADD COLUMN ScanType varchar(20) DEFAULT 'tt';"))
                    {
                        Utils.LogInfo("Last scan ScanType column  added");
                    }
                    else
                        Utils.LogInfo("Last scan unable to add column  ScanType");
                }

                Utils.LogInfo("Last scan update to:Item='" + item + "',Type='" + stype + "',BackColor='" + background + "','ScanType'='" + ScanType);
            }
            else
                Utils.LogInfo("Not updating Last scan");
        }

        /// <summary>
        /// Appends a fresh NewScan(true) to Globals.scanRes and fills its item, type, background
        /// and scan type from LastScan row 1. When the row is absent, it inserts the default row
        /// and uses Diamond, White and Black. Any exception, such as a missing table, gives the
        /// same three defaults without writing anything. On both default paths ScanTypeDTO keeps
        /// whatever the new scan set.
        /// </summary>
        public static void GetLastScan()
        {
            Globals.scanRes.Add(new NewScan(true));
            try
            {
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand())
                    {
                        NewScansDB.sql_cmd.CommandText = "SELECT * FROM LastScan where Id=1";
                        NewScansDB.sql_cmd.CommandType = CommandType.Text;
                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {
                                Globals.scanRes.Last().Item = r["Item"].ToString();
                                Globals.scanRes.Last().Stype = r["Type"].ToString();
                                Globals.scanRes.Last().SBackground = r["BackColor"].ToString();
                                Globals.scanRes.Last().ScanTypeDTO = r["ScanType"].ToString();
                            }
                            else
                            {
                                // The reader and connection are closed first because ExecuteQuery
                                // replaces sql_con and opens its own connection. This releases the
                                // read on the file before the insert runs.
                                r.Close();
                                NewScansDB.sql_con.Close();
                                NewScansDB.ExecuteQuery("insert or ignore into LastScan (Id,Item,Type,BackColor,ScanType) VALUES('1','Diamond','White','Black','');");
                                Globals.scanRes.Last().Item = "Diamond";
                                Globals.scanRes.Last().Stype = "White";
                                Globals.scanRes.Last().SBackground = "Black";
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Globals.scanRes.Last().Item = "Diamond";
                Globals.scanRes.Last().Stype = "White";
                Globals.scanRes.Last().SBackground = "Black";
            }
        }
        //Scans DB related functions 
        public void MakeDB()
        {

            // Passes every cached scan to its own AddUpdateScanInDB with the second flag true, the
            // same call LoadData makes for renamed scans. List order decides the write order.
            OldScans.ForEach(x => x.AddUpdateScanInDB(false, true, null));
        }

        /// <summary>
        /// Refreshes the given scan in place from the Scans row whose Number equals its ScanNumber.
        /// If no row matches, nothing changes; if several match, each is applied in turn and the
        /// last wins. Name is not read from the row, so the pair test below uses the name the
        /// object already has. There is no catch, so a failed parse ends the method with the fields
        /// before it already set.
        /// </summary>
        public static void updatescanfromDB(NewScan NS)
        {
            CultureInfo provider = new CultureInfo("en-US");
            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT * FROM Scans where Number=" + NS.ScanNumber.ToString() + ";";
                    NewScansDB.sql_cmd.CommandType = CommandType.Text;
                    using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            NS.Item = r["Item"].ToString();
                            NS.Stype = r["Type"].ToString();
                            NS.Owner = r["Owner"].ToString();
                            NS.Shape = r["Shape"].ToString();
                            NS.Weight = r["Weight"].ToString();
                            NS.Color = r["Color"].ToString();
                            NS.Brand = r["Brand"].ToString();
                            NS.Lab = r["Lab"].ToString();
                            try
                            {
                                // AddScanToDB writes dates with a two-digit hour, which the first
                                // format reads. A value with a one-digit hour, such as 9:05:00 PM,
                                // fails that format and is read by the second. A value that fits
                                // neither throws out of the method.
                                NS.ScanDate = DateTime.ParseExact(r["ScanDate"].ToString(), "MM/dd/yyyy hh:mm:ss tt", provider);
                            }
                            catch
                            {
                                DateTime dt = DateTime.ParseExact(r["ScanDate"].ToString(), "MM/dd/yyyy h:mm:ss tt", provider);
                                NS.ScanDate = dt;

                            }
                            NS.Clarity = r["Clartiy"].ToString();
                            NS.Cut = r["Cut"].ToString();
                            NS.Polish = r["Polish"].ToString();
                            NS.Symmetry = r["Symmetry"].ToString();
                            NS.Fluorescence = r["Fluorescence"].ToString();
                            NS.Depth = r["Depth"].ToString();
                            NS.Table = r["Table"].ToString();
                            NS.Measurements = r["Measurements"].ToString();
                            NS.Culet = r["Culet"].ToString();
                            NS.Girdle = r["Girdle"].ToString();
                            NS.Cert_Number = r["CertNumber"].ToString();
                            NS.Comments = r["Comments"].ToString();
                            NS.NumOfStones = r["NumOfStones"].ToString();
                            NS.RAP = r["Rap"].ToString();
                            NS.Ct = r["Ct"].ToString();
                            // bool.Parse accepts True or False in any letter case. An empty or
                            // NULL column becomes an empty string and throws, ending the refresh.
                            NS.GTG = bool.Parse(r["GTG"].ToString());
                            NS.SizeValue = r["SizeValue"].ToString();
                            NS.CompanyDetalesAndLogo = bool.Parse(r["CompanyAndLogo"].ToString());
                            NS.FrontPic = bool.Parse(r["FrontPic"].ToString());
                            NS.BackPic = bool.Parse(r["BackPic"].ToString());
                            NS.RightPic = bool.Parse(r["RightPic"].ToString());
                            NS.LeftPic = bool.Parse(r["LeftPic"].ToString());
                            NS.ShowCert = bool.Parse(r["Cert"].ToString());
                            NS.NumOfFrames = int.Parse(r["NumOfFrames"].ToString());
                            NS.CTW = r["CTW"].ToString();
                            NS.Metal = r["Metal"].ToString();
                            NS.Setting = r["Setting"].ToString() != null ? r["Setting"].ToString() : "";
                            NS.Catagory = r["Catagory"].ToString() != null ? r["Catagory"].ToString() : "";
                            NS.certLink = r["CertLink"].ToString();
                            NS.Zoom = bool.Parse(r["Zoom"].ToString());
                            NS.Rapnet = bool.Parse(r["Rapnet"].ToString());
                            NS.VDB = bool.Parse(r["VDB"].ToString());
                            NS.B2C = bool.Parse(r["B2C"].ToString());
                            NS.B2CLink = r["B2CLink"].ToString();
                            NS.SBackground = r["BackColor"].ToString();
                            NS.IsVideoCreated = bool.Parse(r["Video"].ToString());
                            // Pairlinks is a comma list, and entries that are not integers are
                            // dropped. For 12,15,,x, Pairs gets 12 and 15 while StringPairs keeps
                            // all four pieces.
                            NS.StringPairs = r["Pairlinks"].ToString().Split(',').ToList();
                            NS.Pairs = NS.StringPairs
                                        .Select(s =>
                                        {
                                            int val;
                                            return int.TryParse(s, out val) ? (int?)val : null;
                                        })
                                        .Where(n => n.HasValue)
                                        .Select(n => n.Value).ToList();
                            NS.deleted = bool.Parse(r["deleted"].ToString());
                            NS.savedLocal = bool.Parse(r["savedLocal"].ToString());
                            NS.savedFTP = bool.Parse(r["savedFTP"].ToString());
                            NS.savedAWS = bool.Parse(r["savedAWS"].ToString());
                            NS.SavedExternalAws = bool.Parse(r["SavedExternalAws"].ToString());
                            NS.localPath = r["localPath"].ToString();
                            NS.LocalSavedFolder = r["LocalSavedFolder"].ToString();
                            NS.AWSPath = r["AWSPath"].ToString();
                            NS.pair_scan1No = int.Parse(r["pair_no1"].ToString());
                            NS.pair_scan2No = int.Parse(r["pair_no2"].ToString());
                            NS.AwsFolder = r["AwsFolder"].ToString();
                            NS.CustomFtpPath = r["CustomFtpPath"].ToString();
                            NS.NoCounter = bool.Parse(r["NoCounter"].ToString());
                            NS.TorbeRioServerPath = r["TorbeRioServerPath"].ToString();
                            NS.TorbeRioServerEmbededPath = r["TorbeRioServerEmbededPath"].ToString();
                            NS.TorbeRioServerID = r["TorbeRioServerID"].ToString();
                            NS.FTPScanID = r["FTPScanID"].ToString();
                            NS.FTPPath = r["FTPPath"].ToString();
                            NS.CustomFtpPath= r["CustomFtpPath"].ToString();
                            NS.certFile= r["certFile"].ToString();
                            NS.RapnetVideoID= r["RapnetVideoID"].ToString();
                            NS.RapnetPair1VideoID= r["RapnetPair1VideoID"].ToString();
                            NS.RapnetPair2VideoID= r["RapnetPair2VideoID"].ToString();
                            NS.brightnessLevel = float.Parse(r["brightnessLevel"].ToString());
                            NS.contrastLevel =float.Parse(r["contrastLevel"].ToString());
                            NS.hueLevel = float.Parse(r["hueLevel"].ToString());
                            NS.saturationLevel = float.Parse(r["saturationLevel"].ToString());
                            NS.sharpenLevel = float.Parse(r["sharpenLevel"].ToString());
                            RecordStatus enumStatus;
                            // A Status that does not parse falls back to Deleted, which hides the
                            // scan from GetScans. Enum.TryParse also accepts a number and takes it
                            // as the enum value.
                            if (Enum.TryParse(r["Status"].ToString(), out enumStatus))
                            {
                                NS.RecStatus = enumStatus;
                            }
                            else
                            {
                                NS.RecStatus = RecordStatus.Deleted;

                            }

                            // Names containing Pair or pair get the pair icon and PairScan. Other
                            // scans take the thumbnail named after ScanID when it exists, else the
                            // first cam1 frame, else no image. LoadData makes the same choice from
                            // the pair numbers instead of the name.
                            if (!NS.Name.Contains("Pair") && !NS.Name.Contains("pair"))
                            {
                                string PP = (Globals.local_path + "\\data\\thumbnails\\" + NS.ScanID.ToString() + ".png");
                                string imagePath = (Globals.local_path + "\\data\\scans\\" + NS.Name.ToString() + "\\cam1\\cam1_normal_001.jpg");

                                try
                                {
                                    if (!File.Exists(PP))
                                    {

                                        if (!File.Exists(imagePath))
                                        {
                                            NS.Image = null;
                                        }
                                        else
                                        {
                                            NS.Image = imagePath;
                                        }
                                    }
                                    else
                                    {

                                        NS.Image = PP;
                                    }
                                }
                                catch
                                {
                                    NS.Image = null;
                                }

                            }
                            else
                            {
                                NS.Image = "Images/Pair icon.png";
                                NS.PairScan = true;
                            }

                            NS.IsSelected = false;
                            NS.Changed = false;


                        }
                    }
                }

            }
        }

        //Load and Upgrade local db

        private static bool AddNewDataByDBVersion()
        {
            // At version 1 or lower, this runs AddMissingDataToDB, adds the LeftPic, RightPic,
            // right and left columns, then stores version 2, so the block is skipped on later
            // starts. A failed column is logged, but the version is still raised and the method
            // returns true. False comes only from an exception, such as one from the version
            // manager.
            try
            {

                DatabaseVersionManager DBVM = new DatabaseVersionManager();
                int Version = DBVM.GetVersion();

                bool retVal = true;

                    if (Version <= 1)
                    {
                        AddMissingDataToDB();
                        // (true).ToString() gives True, so the statement ends in DEFAULT True.
                        if (!ExecuteQuery("ALTER TABLE Scans ADD COLUMN LeftPic bool DEFAULT " + (true).ToString()))
                        {
                            Utils.LogInfo("NewScansDB/AddNewDataByDBVersion: ADD COLUMN LeftPic Failed");
                            retVal = false;
                        }
                        if (!ExecuteQuery("ALTER TABLE Scans ADD COLUMN RightPic bool DEFAULT " + (true).ToString()))
                        {
                            Utils.LogInfo("NewScansDB/AddNewDataByDBVersion: ADD COLUMN RightPic Failed");
                            retVal = false;
                        }

                        if (!ExecuteQuery("ALTER TABLE Settings ADD COLUMN right varchar(50) DEFAULT 'True';"))
                        {
                            Utils.LogInfo("NewScansDB/AddNewDataByDBVersion: ADD COLUMN right Failed");
                            retVal = false;
                        }
                        if (!ExecuteQuery("ALTER TABLE Settings ADD COLUMN left varchar(50) DEFAULT 'True' ;"))
                        {
                            Utils.LogInfo("NewScansDB/AddNewDataByDBVersion: ADD COLUMN left Failed");
                            retVal = false;
                        }
                        DBVM.SetVersion(2);
                    }

                return true;
            }
            catch (Exception e)
            {
                Utils.LogInfo("NewScansDB/AddNewDataByDBVersion", "Exception", "unable to parse int ? \n|=>" + e);
                return false;
            }

        }

        private static void AddMissingDataToDB()
        {
            // Runs each schema change on its own, so a failure (usually a column that already
            // exists) does not stop the rest. ExecuteQuery catches its own exceptions and does not
            // log statements containing ALTER, so a failure here shows only as an ignored false.
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN Owner varchar(20) default null");
            }
            catch
            {
            }

            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN LocalScanID varchar(250) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN RapnetVideoID varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN RapnetPair1VideoID varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN RapnetPair2VideoID varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN brightnessLevel varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN contrastLevel varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN hueLevel varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN saturationLevel varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                // Fails, and the failure is ignored, when there is no RecStatus column, for
                // instance when the table already has Status.
                NewScansDB.ExecuteQuery("ALTER TABLE Scans Rename COLUMN RecStatus to Status");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN sharpenLevel varchar(20) default '0'");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN company_name varchar(200) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN email varchar(150) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN website varchar(150) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN contact_name varchar(150) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN phone varchar(50) default ''");
            }
            catch
            {
            }
            try
            {
                NewScansDB.ExecuteQuery("ALTER TABLE Settings ADD COLUMN default_External_storage varchar(150) default ''");
            }
            catch
            {
            }

            try
            {
                // Every row still marked Created becomes Deleted, with deleted set to True. This
                // method is called only from the version-1 branch, so that happens once per
                // database.
                NewScansDB.ExecuteQuery("update Scans set Status='Deleted',deleted='True' where Status='Created'");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds OldScans from every Scans row after the version upgrade. The rows are read
        /// inside ExecuteAndRunAction, which catches exceptions, so a row that fails to parse stops
        /// the read there. OldScans then keeps the rows read before it, and the failure is only
        /// logged. Nameless rows get a NoName label, which is then written back through
        /// AddUpdateScanInDB.
        /// </summary>
        public static void LoadData()
        {
            Utils.LogInfo("NewScansDB", "INFO", "LoadingScansFrom DB");
            CultureInfo provider = new CultureInfo("en-US");
            List<string> ScansWithNoNames = new List<string>();
            List<NewScan> StatusToFix = new List<NewScan>();
            // The cache is cleared before anything is read, so if the query fails it ends up
            // empty.
            OldScans.Clear();
            NewScansDB.AddNewDataByDBVersion();
            NewScansDB.ExecuteAndRunAction("SELECT * FROM Scans", delegate (SQLiteDataReader R)
            {
                while (R.Read())
                {

                    NewScan NS = new NewScan( false);
                   // Number fills both ScanNumber and Id. A value that is not an integer throws
                   // and stops the read at this row.
                   NS.ScanNumber = int.Parse(R["Number"].ToString());
                   NS.Id = int.Parse(R["Number"].ToString());

                    try
                    {
                    // An empty or unreadable ID gets a new random Guid, in memory only. The
                    // thumbnail path below is built from ScanID, so such a scan will not find a
                    // thumbnail saved under an earlier ID.
                    NS.ScanID = System.Guid.Parse((R["ID"].ToString()));
                        if (NS.ScanID == Guid.Empty)
                        {
                            NS.ScanID = System.Guid.NewGuid();

                        }
                    }
                    catch
                    {
                        NS.ScanID = System.Guid.NewGuid();
                    }
                   NS.Item = R["Item"].ToString();
                   NS.Stype = R["Type"].ToString();
                    RecordStatus enumStatus;
                    // Nameless rows are numbered in read order: the first becomes NoName1, the
                    // second NoName2. The label is written to the table by the loop after the
                    // read.
                    if (string.IsNullOrEmpty(R["Name"].ToString()))
                    {
                        ScansWithNoNames.Add(NS.ScanNumber.ToString());
                        NS.Name = "NoName" + (ScansWithNoNames.IndexOf(NS.ScanNumber.ToString()) + 1).ToString();
                    }
                    else
                    {
                        NS.Name = R["Name"].ToString();
                    }
                   NS.Owner = R["Owner"].ToString();
                   NS.Shape = R["Shape"].ToString();
                   NS.Weight = R["Weight"].ToString();
                   NS.Color = R["Color"].ToString();
                   NS.Brand = R["Brand"].ToString();
                   NS.Lab = R["Lab"].ToString();
                    try
                    {
                       // These are the same two formats updatescanfromDB uses, two-digit hour
                       // first and then one-digit. A date that fits neither throws and stops the
                       // read at this row.
                       NS.ScanDate = DateTime.ParseExact(R["ScanDate"].ToString(), "MM/dd/yyyy hh:mm:ss tt", provider);

                    }
                    catch
                    {
                        DateTime dt = DateTime.ParseExact(R["ScanDate"].ToString(), "MM/dd/yyyy h:mm:ss tt", provider);
                       NS.ScanDate = dt;
                    }
                   NS.Clarity = R["Clartiy"].ToString();
                   NS.Cut = R["Cut"].ToString();
                   NS.Polish = R["Polish"].ToString();
                   NS.Symmetry = R["Symmetry"].ToString();
                   NS.Fluorescence = R["Fluorescence"].ToString();
                   NS.Depth = R["Depth"].ToString();
                   NS.Table = R["Table"].ToString();
                   NS.Measurements = R["Measurements"].ToString();
                   NS.Culet = R["Culet"].ToString();
                   NS.Girdle = R["Girdle"].ToString();
                   NS.Cert_Number = R["CertNumber"].ToString();
                   NS.Comments = R["Comments"].ToString();
                   NS.NumOfStones = R["NumOfStones"].ToString();
                   NS.RAP = R["Rap"].ToString();
                   NS.Ct = R["Ct"].ToString();
                   // bool.Parse throws on an empty or NULL column, so every flag column must hold
                   // True or False for the row to load. AddScanToDB writes them that way through
                   // bool.ToString.
                   NS.GTG = bool.Parse(R["GTG"].ToString());
                   NS.SizeValue = R["SizeValue"].ToString();
                   NS.CompanyDetalesAndLogo = bool.Parse(R["CompanyAndLogo"].ToString());
                   NS.FrontPic = bool.Parse(R["FrontPic"].ToString());
                   NS.BackPic = bool.Parse(R["BackPic"].ToString());
                   NS.RightPic = bool.Parse(R["RightPic"].ToString());
                   NS.LeftPic = bool.Parse(R["LeftPic"].ToString());
                   NS.ShowCert = bool.Parse(R["Cert"].ToString());
                   NS.NumOfFrames = int.Parse(R["NumOfFrames"].ToString());
                   NS.CTW = R["CTW"].ToString();
                   NS.Metal = R["Metal"].ToString();
                   NS.Setting = R["Setting"].ToString() != null ? R["Setting"].ToString() : "";
                   NS.Catagory = R["Catagory"].ToString() != null ? R["Catagory"].ToString() : "";
                   NS.certLink = R["CertLink"].ToString();
                   NS.Zoom = bool.Parse(R["Zoom"].ToString());
                   NS.Rapnet = bool.Parse(R["Rapnet"].ToString());
                   NS.VDB = bool.Parse(R["VDB"].ToString());
                   NS.B2C = bool.Parse(R["B2C"].ToString());
                   NS.B2CLink = R["B2CLink"].ToString();
                   NS.SBackground = R["BackColor"].ToString();
                   NS.IsVideoCreated = bool.Parse(R["Video"].ToString());
                   NS.StringPairs = R["Pairlinks"].ToString().Split(',').ToList();
                   NS.Pairs = NS.StringPairs
                                .Select(s =>
                                {
                                    int val;
                                    return int.TryParse(s, out val) ? (int?)val : null;
                                })
                                .Where(n => n.HasValue)
                                .Select(n => n.Value).ToList();
                   NS.deleted = bool.Parse(R["deleted"].ToString());
                   NS.savedLocal = bool.Parse(R["savedLocal"].ToString());
                   NS.savedFTP = bool.Parse(R["savedFTP"].ToString());
                   NS.savedAWS = bool.Parse(R["savedAWS"].ToString());
                   NS.SavedExternalAws = bool.Parse(R["SavedExternalAws"].ToString());
                   NS.localPath = R["localPath"].ToString();
                   NS.LocalScanID = R["LocalScanID"].ToString();
                   NS.LocalSavedFolder = R["LocalSavedFolder"].ToString();
                   NS.AWSPath = R["AWSPath"].ToString();
                   // pair_no1 and pair_no2 must hold integers. Their values decide below whether
                   // the row is a pair scan.
                   NS.pair_scan1No = int.Parse(R["pair_no1"].ToString());
                   NS.pair_scan2No = int.Parse(R["pair_no2"].ToString());
                   NS.AwsFolder = R["AwsFolder"].ToString();
                   NS.CustomFtpPath = R["CustomFtpPath"].ToString();
                   NS.NoCounter = bool.Parse(R["NoCounter"].ToString());
                   NS.TorbeRioServerPath = R["TorbeRioServerPath"].ToString();
                   NS.TorbeRioServerEmbededPath = R["TorbeRioServerEmbededPath"].ToString();
                   NS.TorbeRioServerID = R["TorbeRioServerID"].ToString();
                   NS.FTPScanID = R["FTPScanID"].ToString();
                   NS.FTPPath = R["FTPPath"].ToString();
                   NS.CustomFtpPath = R["CustomFtpPath"].ToString();
                   NS.certFile = R["certFile"].ToString();
                   NS.RapnetVideoID = R["RapnetVideoID"].ToString();
                   NS.RapnetPair1VideoID = R["RapnetPair1VideoID"].ToString();
                   NS.RapnetPair2VideoID = R["RapnetPair2VideoID"].ToString();
                   // float.Parse uses the current culture, so a stored 0.5 reads as one half only
                   // where the decimal separator is a point.
                   NS.brightnessLevel = float.Parse(R["brightnessLevel"].ToString());
                  NS.contrastLevel = float.Parse(R["contrastLevel"].ToString());
                  NS.hueLevel = float.Parse(R["hueLevel"].ToString());
                   NS.saturationLevel = float.Parse(R["saturationLevel"].ToString());
                   NS.sharpenLevel = float.Parse(R["sharpenLevel"].ToString());
                    if (Enum.TryParse(R["Status"].ToString(), out enumStatus))
                    {
                       NS.RecStatus = enumStatus;
                    }
                    else
                    {
                       NS.RecStatus = RecordStatus.Deleted;

                    }
                    // An enum value of 0 is also shown as Deleted. GetScans separately excludes
                    // status 0.
                    if ((uint)NS.RecStatus==0)
                    {
                      NS.RecStatus = RecordStatus.Deleted;
                        StatusToFix.Add(NS);
                    }

                    // A row with both pair numbers zero is a single scan; it looks for a thumbnail
                    // named after its ScanID, then for its first cam1 frame. Otherwise it is a
                    // pair scan with the pair icon and PairScan set, which RemovePairFromScans and
                    // the pair conversion rely on.
                    if (NS.pair_scan1No == 0 && NS.pair_scan2No == 0)
                    {
                        string thumbnailfullpath = (Globals.local_path + "\\data\\thumbnails\\" + NS.ScanID.ToString() + ".png");
                        string imagePath = (Globals.local_path + "\\data\\scans\\" + NS.Name.ToString() + "\\cam1\\cam1_normal_001.jpg");

                        try
                        {
                            if (!File.Exists(thumbnailfullpath))
                            {

                                if (!File.Exists(imagePath))
                                {
                                   NS.Image = null;
                                }
                                else
                                {
                                    NS.Image = imagePath;
                                }
                            }
                            else
                            {

                                NS.Image = thumbnailfullpath;
                            }
                        }
                        catch
                        {
                           NS.Image = null;
                        }

                    }
                    else
                    {
                       NS.Image = "Images/Pair icon.png";
                       NS.PairScan = true;
                    }

                   NS.IsSelected = false;
                   NS.Changed = false;
                    if (!OldScans.Contains(NS))
                    {
                        OldScans.Add(NS);
                    }
                }
            });
            // Runs after the read has finished and its connection is closed. Each nameless scan is
            // found by number and saved with the same NoName label it got while reading, so later
            // loads see that name. If two rows share a number, GetScan returns the first cached
            // one.
            ScansWithNoNames.ForEach(delegate (string x)
            {
                NewScan NS = NewScansDB.GetScan(int.Parse(x));
                NS.Name = "NoName" + (ScansWithNoNames.IndexOf(x) + 1).ToString();
                NS.AddUpdateScanInDB(false, true, null);
                
            });
            
        }

        /// <summary>
        /// Returns the highest integer found in colName of tableName, 0 when the table has no rows,
        /// and -1 when the query fails, such as for a missing table. A value that is not an integer
        /// sets -1, but any integer overrides that: 3, x, 7 gives 7, while a column holding only x
        /// gives -1. Unlike GetLastId, an empty table gives 0.
        /// </summary>
        public static int CheckTable(string tableName, string colName = "Number")
        {
            List<int> AllNum = new List<int>();
            int retVal = 0;

            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    // Table and column names are joined straight into the SQL. Every call in this
                    // class passes a literal name.
                    NewScansDB.sql_cmd.CommandText = "SELECT " + colName + " FROM " + tableName;
                    NewScansDB.sql_cmd.CommandType = CommandType.Text;
                    try
                    {
                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                try
                                {
                                    AllNum.Add(int.Parse(r[0].ToString()));
                                }
                                catch
                                {
                                    retVal = -1;
                                }
                            }
                            if (AllNum.Count > 0)
                            {
                                // Sorting and then taking Last picks the largest value.
                                AllNum.Sort();
                                retVal = AllNum.Last();
                            }
                        }
                        return retVal;
                    }
                    catch
                    {
                        retVal = -1;
                        return retVal;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a column the same way as CheckTable, but an empty table gives -1, so callers that
        /// add one start numbering at 0. A table holding 3, 7 and 12 gives 12; an empty one gives
        /// -1.
        /// </summary>
        public static int GetLastId(string Table, string colName = "Number")
        {

            var AllNum = new List<int>();
            int retVal = -1;

            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT " + colName + " FROM " + Table;
                    NewScansDB.sql_cmd.CommandType = CommandType.Text;


                    try
                    {


                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                try
                                {
                                    AllNum.Add(int.Parse(r[0].ToString()));

                                }
                                catch
                                {
                                    retVal = -1;
                                }
                            }

                            if (AllNum.Count > 0)
                            {
                                AllNum.Sort();
                                retVal = AllNum.Last();
                            }
                        }

                        return retVal;
                    }
                    catch
                    {
                        retVal = -1;
                        return retVal;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the highest integer id in Settings, or -1 when the table is empty, missing or
        /// holds no integer id. GetLastSettings and SetSettings use it to pick the settings row.
        /// </summary>
        public static int CheckSettings()
        {
            List<int> AllNum = new List<int>();
            int retVal = -1;

            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT id FROM Settings";
                    NewScansDB.sql_cmd.CommandType = CommandType.Text;
                    try
                    {


                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                try
                                {
                                    AllNum.Add(int.Parse(r[0].ToString()));
                                }
                                catch
                                {
                                    retVal = -1;
                                }
                            }

                            if (AllNum.Count > 0)
                            {
                                AllNum.Sort();
                                retVal = AllNum.Last();
                            }
                        }

                        return retVal;
                    }
                    catch
                    {
                        retVal = -1;
                        return retVal;
                    }
                }
            }
        }
        /// <summary>
        /// Creates Contacts only when CheckTable reports -1, which covers a missing table; an
        /// existing empty table gives 0 and is left alone. The Contacts argument is not read.
        /// </summary>
        public static void SetContacts(Dictionary<string,string> Contacts=null)
        {
            if (NewScansDB.CheckTable("Contacts", colName: "id") == -1)
            {
                NewScansDB.ExecuteQuery(
                                "CREATE TABLE IF NOT EXISTS Contacts (\r\n                                id varchar(20),\r\n                                first_name varchar(50),\r\n                                last_name varchar(50),\r\n                                email varchar(50),\r\n                                company_name varchar(50),\r\n                                phone_number varchar(20),\r\n                                details varchar(150)\r\n                                );");
            }
        }
        /// <summary>
        /// Builds an insert whose columns are the dictionary's keys and whose parameters are its
        /// values, both taken from the same enumeration so they line up. Keys email and first_name
        /// give Insert into Contacts (email,first_name) values (?,?);. No id is added unless the
        /// dictionary has one; lastid is only logged.
        /// </summary>
        public static void AddToContact(Dictionary<string,string> Contact)
        {
            List<string> CL = new List<string>();
            List<string> CLV = new List<string>();

            int lastid = NewScansDB.CheckTable("Contacts", colName: "id");
            if (lastid < 0)
            {
                lastid = 0;
            }

            foreach (KeyValuePair<string, string> c in Contact)
            {
                CL.Add(c.Key);
                CLV.Add(c.Value);
            }

            NewScansDB.ExecuteParameterizedQuery("Insert into Contacts (" + string.Join(",", CL) + ") values (" + string.Join(",", CLV.Select(x => "?")) + ")" + ";", CLV);

            Utils.LogInfo("Scanstable/ScansDB:", "info", "Adding Contact id:" + lastid.ToString() + " email:" + Contact + " ");


            // This ALTER is attempted after every contact insert. Once Owner exists it fails, and
            // ExecuteQuery does not log ALTER failures.
            NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN Owner varchar(20) default null");

            return;
        }
        /// <summary>
        /// Every key except id becomes a key = ? pair, and the id value is appended last to fill
        /// where id=?. With id 4 and phone_number x, the statement is Update Contacts set
        /// phone_number = ? where id=?; with values x and 4. Without an id key, the update targets
        /// rows whose id is the empty string.
        /// </summary>
        public static void UpdateContact(Dictionary<string, string> Contact)
        {
            List<string> CL = new List<string>();
            List<string> CLV = new List<string>();
            List<string> Values = new List<string>();
            List<string> ParamValues = new List<string>();
            string C_id = "";
            foreach (KeyValuePair<string, string> c in Contact)
            {
                if (c.Key.ToString() != "id")
                {
                    Values.Add(c.Key + " = ?");
                    ParamValues.Add(c.Value);
                }
                else
                {
                    C_id = c.Value.ToString();
                }
            }
            ParamValues.Add(C_id);
            NewScansDB.ExecuteParameterizedQuery("Update Contacts set " + string.Join(",", Values) + " where id=?" + ";", ParamValues);

            Utils.LogInfo("Scanstable/ScansDB:", "info", "Adding Contact id:" + C_id.ToString() + " email:" + Contact + " ");
            NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN Owner varchar(20) default null");

        }
        /// <summary>
        /// Gives the new contact the next id after the highest, or 0 when the lookup fails. Ids 1,
        /// 2 and 5 give 6; an empty table gives 1. Only id and email are filled.
        /// </summary>
        public static void AddToContacts(string Contact)
        {
            string col = "(id,email)";
            string vals = "";
            int lastid = NewScansDB.CheckTable("Contacts", colName: "id");
            if (lastid < 0)
            {
                lastid = 0;
            }
            else
            {
                lastid++;
            }

            vals = "(?,?)";

            NewScansDB.ExecuteParameterizedQuery("Insert into Contacts " + col + " values " + vals + ";", new List<string> { lastid.ToString(), Contact });

            Utils.LogInfo("Scanstable/ScansDB:", "info", "Adding Contact id:" + lastid.ToString() + " email:" + Contact + " ");


            NewScansDB.ExecuteQuery("ALTER TABLE Scans ADD COLUMN Owner varchar(20) default null");

            return;
        }
        /// <summary>
        /// Returns every email value that contains no comma. On any exception, such as a missing
        /// table, it creates Contacts and returns what was gathered before the failure.
        /// </summary>
        public static List<string> GetContactsEmails()
        {
            List<string> Emails = new List<string>();
            try
            {
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd)
                    {
                        NewScansDB.sql_cmd = new SQLiteCommand();
                        NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                        NewScansDB.sql_cmd.CommandText = "SELECT * FROM Contacts";
                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                if (!r["email"].ToString().Contains(","))
                                {
                                    Emails.Add(r["email"].ToString());
                                }
                            }
                        }
                    }

                }

                return Emails;
            }
            catch
            {
                NewScansDB.SetContacts(null);
                return Emails;
            }
            
        }
        /// <summary>
        /// Returns the email of the last row whose id matches, or an empty string when none does.
        /// Exceptions are not caught here.
        /// </summary>
        public static string GetContactsEmailById(string id)
        {
            string email = "";
            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                  NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT email FROM Contacts where id=@id";
                    NewScansDB.sql_cmd.Parameters.AddWithValue("@id", id);
                    using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            email = r["email"].ToString();
                        }
                    }
                }

            }

            return email;
        }

        /// <summary>
        /// Returns, as text, the id of the last row with this email, or -1 when none matches. An id
        /// that is not an integer throws.
        /// </summary>
        public static string GetIdOfContactsByEmail(string email)
        {
            int id = -1;
            NewScansDB.SetConnection();
            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT * FROM Contacts where email=@email";
                    NewScansDB.sql_cmd.Parameters.AddWithValue("@email", email);
                    using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            id=int.Parse(r["id"].ToString());
                        }
                    }
                }

            }

            return id.ToString();
        }
        /// <summary>
        /// Deletes every row with the given id. A failure is only logged, by
        /// ExecuteParameterizedQuery.
        /// </summary>
        public static void DeleteContactById(string id)
        {
            NewScansDB.ExecuteParameterizedQuery("delete FROM Contacts where id=?", new List<string> { id });
        }
        /// <summary>
        /// Turns each Contacts row into a new CasualCustomer, in read order. If the read fails, the
        /// table is created and the customers read so far are returned.
        /// </summary>
        public static List<CasualCustomer> GetContactsAsCasualCustomer()
        {
            List<CasualCustomer> CCL = new List<CasualCustomer>();
            CasualCustomer CC = new CasualCustomer();
            try
            {
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd)
                    {
                        NewScansDB.sql_cmd = new SQLiteCommand();
                        NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                        NewScansDB.sql_cmd.CommandText = "SELECT * FROM Contacts";
                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                CC = new CasualCustomer();
                                CC.Id = r["id"].ToString();
                                CC.FirstName = r["first_name"].ToString();
                                CC.LastName = r["last_name"].ToString();
                                CC.Email = r["email"].ToString();
                                CC.CompanyName = r["company_name"].ToString();
                                CC.Phone = r["phone_number"].ToString();
                                CC.Details = r["details"].ToString();
                                CCL.Add(CC);
                            }
                        }
                    }

                }

                return CCL;
            }
            catch
            {
                NewScansDB.SetContacts(null);
                return CCL;
            }
        }
        /// <summary>
        /// A failed lookup (usually a missing table) creates Contacts and uses id 0. Otherwise the
        /// id is one past the highest, so an empty table gives 1. The parameters follow the column
        /// order written in col.
        /// </summary>
        public static void AddCasualCustomer(CasualCustomer customer)
        {
            string col = "(id,first_name,last_name,email,company_name,phone_number,details)";
            string vals = "";
            int lastid = NewScansDB.CheckTable("Contacts", colName: "id");
            if (lastid < 0)
            {
                NewScansDB.SetContacts(null);
                lastid = 0;
            }
            else
            {
                lastid++;
            }
            vals = "(?,?,?,?,?,?,?)";

            NewScansDB.ExecuteParameterizedQuery("Insert into Contacts " + col + " values " + vals + ";", new List<string>
            {
                lastid.ToString(), customer.FirstName, customer.LastName,
                customer.Email, customer.CompanyName, customer.Phone, customer.Details
            });

        }
        /// <summary>
        /// The six fields fill the placeholders in order, and customer.Id fills where id=?, so the
        /// list order must match vals.
        /// </summary>
        public static void EditCasualCustomer(CasualCustomer customer)
        {

            string vals =
            "first_name=?" +
            ", last_name=?" +
            ", email=?" +
            ", company_name=?" +
            ", phone_number=?" +
            ", details=?";

            NewScansDB.ExecuteParameterizedQuery("Update Contacts set " + vals + " where id=?", new List<string>
            {
                customer.FirstName, customer.LastName, customer.Email,
                customer.CompanyName, customer.Phone, customer.Details, customer.Id
            });
        }

        /// <summary>
        /// Writes a settings dictionary to the Settings table. When renewSettingsTable is set, the
        /// table is dropped first. It is then created if absent, with id, creation_date and one
        /// varchar(50) column per other key; an existing table gets no new columns. With
        /// newSettings, a row is inserted under one past the highest id; otherwise the row with the
        /// highest id is updated. Apostrophes in values are replaced by backticks.
        /// </summary>
        public static void SetSettings(Dictionary<string, string> settings, bool newSettings = false, bool renewSettingsTable = false)
        {
            string q = "";
            string v = "";
            string vv = "";
            string sets = "";

            if (renewSettingsTable)
            {
                q = "DROP Table 'Settings'";
            NewScansDB.ExecuteQuery(q);
            }

            q = "CREATE TABLE IF NOT EXISTS Settings (" +
                "id varchar(20)," +
                "creation_date varchar(20)";

            foreach (KeyValuePair<string, string> c in settings)
            {
                if (c.Key != "id" && c.Key != "creation_date")
                {
                    q = q + "," + c.Key + " varchar(50)";
                }
            }

            q = q + ");";

            NewScansDB.ExecuteQuery(q);


            // An empty or missing table gives 0, so a first insert uses id 1, and an update
            // without newSettings targets row 0.
            int id = NewScansDB.CheckSettings();
            if (id < 0)
            {
                id = 0;
            }
            if (newSettings)
            {
                id++;
            }
            // Insert values start with the id and today's date as dd-MM-yyyy, then follow the keys
            // in the order they are appended to v. With highest id 3, newSettings set and key
            // theme set to dark, the statement is Insert into Settings(id,creation_date,theme)
            // VALUES(?,?,?) with 4, the date and dark.
            List<string> insertValues = new List<string> { id.ToString(), DateTime.Now.ToString("dd-MM-yyyy") };
            List<string> updateValues = new List<string>();
            vv = "VALUES(?,?,";
            v = "(id,creation_date,";
            foreach (KeyValuePair<string, string> c in settings)
            {
                v = v + c.Key + ",";
                vv = vv + "?,";
                // A null value becomes an empty string in the insert list, but the update list
                // below calls ToString on it and throws.
                insertValues.Add(c.Value != null ? c.Value.ToString().Replace("'", "`") : "");

                if (c.Key != "id")
                {
                    sets = sets + c.Key.ToString() + "=?,";
                    updateValues.Add(c.Value.ToString().Replace("'", "`"));
                }
            }
            // Strips the trailing comma. If no key other than id was given, sets is empty and
            // Substring throws.
            sets = sets.Substring(0, sets.Length - 1);
            vv = vv.Substring(0, vv.Length - 1);
            vv = vv + ")";

            v = v.Substring(0, v.Length - 1);
            v = v + ")";

            if (newSettings)
            {
                q = "Insert into Settings" + v + " " + vv;
                Utils.LogInfo("ScansTable/scansDB", "info", "adding new settings id:" + id.ToString());
            }
            else
            {
                // The update path leaves creation_date as stored unless the dictionary has that
                // key. With highest id 3 and key theme, it runs Update Settings set theme=? where
                // id=3.
                q = "Update Settings set " + sets + " where id=" + id.ToString() + "";
                Utils.LogInfo("ScansTable/scansDB", "info", "updateing settings id:" + id.ToString());
            }
            NewScansDB.ExecuteParameterizedQuery(q, newSettings ? insertValues : updateValues);
        }
        /// <summary>
        /// Updates the row with the highest id, or row 0 when none is found, setting every key (id
        /// included) and stamping creation_date with today's date as dd-MM-yyyy. Unlike
        /// SetSettings, it creates nothing and keeps apostrophes. Keys left and right give Update
        /// Settings set left=?,right=?,creation_date = ? where id=2 when 2 is the highest id.
        /// </summary>
        public static void UpdateSettingsFromDictionary(Dictionary<string, string> settings)
        {
            List<string> Cols = settings.Keys.ToList();
            List<string> VColumns = new List<string>();
            List<string> values = new List<string>();
            string sets = "";
           int id = NewScansDB.CheckTable("Settings", colName: "id");
            if (id < 0)
            {
                id = 0;
            }
            foreach (KeyValuePair<string,string> c in settings)
            {
                sets = sets + c.Key + "=?" + ",";
                values.Add(c.Value);
            }
            sets = sets+ "creation_date = ?";
            values.Add(DateTime.Now.ToString("dd-MM-yyyy"));
            string q = "Update Settings set " + sets + " where id=" + id.ToString() + "";
            Utils.LogInfo("ScansTable/scansDB", "info", "updateing settings id:" + id.ToString());
            NewScansDB.ExecuteParameterizedQuery(q, values);
        }

        /// <summary>
        /// Calls SetSettings with both flags false, so no row is added and no table is dropped; the
        /// row with the highest id is updated.
        /// </summary>
        public static void UpdateSettings(Dictionary<string,string> settings)
        {
            NewScansDB.SetSettings(settings);
        }

        public static bool WriteUserSettings()
        {
            string Path = Globals.local_path + "\\data\\settings.dia";

            return true;

        }

        /// <summary>
        /// Reads the Settings row with this id into a map from column name to text value, with NULL
        /// columns giving empty strings. If there is no such row, the first column read throws
        /// because the reader has no current row.
        /// </summary>
        public static Dictionary<string, string> GetSetttings(int id)
        {

            Dictionary<string, string> settings = new Dictionary<string, string>();
            NewScansDB.SetConnection();

            using (NewScansDB.sql_con)
            {
                NewScansDB.sql_con.Open();
                using (NewScansDB.sql_cmd)
                {
                    NewScansDB.sql_cmd = new SQLiteCommand();
                    NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                    NewScansDB.sql_cmd.CommandText = "SELECT * FROM Settings where id='" + id.ToString() + "'";
                    using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                    {
                        r.Read();
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            string str1 = r.GetName(i);
                            string str2 = r[str1].ToString();
                            settings.Add(str1, str2);
                        }
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// Runs the number lookup on a pool thread through the shared connection fields. It returns
        /// the stored Number when a row has it, and -1 when none does or on any error. The match is
        /// made on stored text, so 7 finds 7 but not 07.
        /// </summary>
        public static async Task<int> CheckScanNumInDBAsync(string num)
        {
            return await Task.Run(() => {
                try
                {
                    NewScansDB.SetConnection();
                    using (NewScansDB.sql_con)
                    {
                        NewScansDB.sql_con.Open();
                        using (NewScansDB.sql_cmd)
                        {
                            NewScansDB.sql_cmd = new SQLiteCommand();
                            NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                            NewScansDB.sql_cmd.CommandText = "SELECT Number FROM Scans where Number=@num";
                            NewScansDB.sql_cmd.Parameters.AddWithValue("@num", num);
                            using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                            {
                                // When no row matches, Read returns false and reading r[0] throws;
                                // the inner catch turns that into -1.
                                r.Read();
                                int retVal = -1;
                                try
                                {
                                    retVal = int.Parse(r[0].ToString());
                                }
                                catch
                                {

                                }

                                return retVal;
                            }
                        }

                    }
                }
                catch
                {
                    return -1;
                }
            });
        }
        /// <summary>
        /// Synchronous twin of CheckScanNumInDBAsync, with the same results.
        /// </summary>
        public static int CheckScanNumInDB(string num)
        {
            int retVal = -1;
            try
            {
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd)
                    {
                        NewScansDB.sql_cmd = new SQLiteCommand();
                        NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                        NewScansDB.sql_cmd.CommandText = "SELECT Number FROM Scans where Number=@num";
                        NewScansDB.sql_cmd.Parameters.AddWithValue("@num", num);
                        using (SQLiteDataReader r = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            r.Read();
                              retVal = -1;
                            try
                            {
                                retVal = int.Parse(r[0].ToString());
                            }
                            catch
                            {

                            }

                            return retVal;
                        }
                    }

                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates the Scans and LastScan tables when they are absent. This Scans layout lacks
        /// columns that LoadData reads, such as Owner, LeftPic, RightPic, LocalScanID and the image
        /// levels. Those come from AddNewDataByDBVersion, which adds them when the stored version
        /// is 1 or lower.
        /// </summary>
        public static void SaveData()
        {
            NewScansDB.ExecuteQuery(
                        "CREATE TABLE IF NOT EXISTS Scans (\r\n                            ID varchar(100),\r\n                            Number varchar(20),\r\n                            Item varchar(20),\r\n                            Type varchar(20),\r\n                            Name varchar(100),\r\n                            Shape varchar(20),\r\n                            Weight varchar(20),\r\n                            Color varchar(20),\r\n                            Catagory varchar(20),\r\n                            Clartiy varchar(20),\r\n                            Lab varchar(20),\r\n                            ScanDate varchar(20),\r\n                            Link varchar(20),\r\n                            Cut varchar(20),\r\n                            Polish varchar(20),\r\n                            Symmetry varchar(20),\r\n                            Fluorescence varchar(20),\r\n                            Depth varchar(20),\r\n                            'Table' varchar(20),\r\n                            Measurements varchar(20),\r\n                            Culet varchar(20),\r\n                            Setting varchar(20),\r\n                            Girdle varchar(20),\r\n                            CertNumber varchar(20),\r\n                            Comments varchar(250),\r\n                            Rap varchar(20),\r\n                            Metal varchar(20),\r\n                            Ct varchar(20),\r\n                            CertLink varchar(20),\r\n                            Size bool,\r\n                            SizeValue varchar(20),\r\n                            NumOfFrames varchar(20),\r\n                            CTW varchar(20),\r\n                            Brand varchar(20),\r\n                            NumOfStones varchar(20),\r\n                            BackColor varchar(20),\r\n                            Pairlinks varchar(250),\r\n                            CompanyAndLogo bool,\r\n                            FrontPic bool,\r\n                            BackPic bool,\r\n                            Video bool,\r\n                            Cert bool,\r\n                            certFile varchar(250),\r\n                            GTG bool,\r\n                            Zoom bool,\r\n                            Rapnet bool,\r\n                            VDB bool,\r\n                            B2C bool,\r\n                            B2CLink varchar(250),\r\n                            deleted bool,\r\n                            Status varchar(20),\r\n                            NoCounter bool,\r\n                            savedLocal bool,\r\n                            savedFTP bool,\r\n                            savedAWS bool,\r\n                            SavedExternalAws bool,\r\n                            localPath varchar(250),\r\n                            LocalSavedFolder varchar(250),\r\n                            AWSPath varchar(250),\r\n                            AwsFolder varchar(250),\r\n                            CustomFtpPath varchar(250),\r\n                            TorbeRioServerPath varchar(250),\r\n                            TorbeRioServerEmbededPath varchar(250),\r\n                            TorbeRioServerID varchar(250),\r\n                            FTPScanID varchar(250),\r\n                            FTPPath varchar(250),\r\n                            pair_no1 vchar(20),\r\n                            pair_no2 vchar(20));");


            NewScansDB.ExecuteQuery(
                        "CREATE TABLE IF NOT EXISTS LastScan (\r\n                            Id varchar(20),\r\n                            Item varchar(20),\r\n                            Type varchar(20),\r\n                            BackColor varchar(20),\r\n                            ScanType varchar(20));");
            Utils.LogInfo("NewScanDB/savedata", "INFO", String.Format("IsDefaultScanSettingsDBCreated |{0}|", Properties.Settings.Default.IsDefaultScanSettingsDBCreated));
        }

        /// <summary>
        /// Returns the settings row with the highest id. An id of 0, an empty table or a failure
        /// gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetLastSettings()
        {
            int lastid = NewScansDB.CheckSettings();
            if (lastid > 0)
            {
                return NewScansDB.GetSetttings(lastid);
            }

            return new Dictionary<string, string>();


        }



        /// <summary>
        /// Runs the given SQL text as is and reports whether it ran.
        /// </summary>
        public static bool UpdateScanData(string UpdateString)
        {
            return NewScansDB.ExecuteQuery(UpdateString);
        }

        /// <summary>
        /// Awaits the asynchronous runner. Failures are logged and retried there, and are not
        /// reported to the caller.
        /// </summary>
        public static async Task UpdateScanDataAsync(string UpdateString)
        {
            await NewScansDB.ExecuteQueryAsync(UpdateString);
        }

        public static bool AddScanToData(string AddString)
        {
            return NewScansDB.ExecuteQuery(AddString);
        }

        //Connection And Query functions
        private static bool ExecuteQuery(string txtQuery, int retry = 1)
        {
            // Opens a new connection, runs one statement and closes it, returning true when the
            // statement ran and false on any exception. With IsDeveloper set, the statement is
            // logged first. Failures of text containing ALTER are not logged, because this class
            // repeats ADD COLUMN statements that fail once the column exists.
            try
            {
                if (Globals.IsDeveloper)
                {
                    Utils.LogInfo("NewScanDB/ExecuteQuery", "Developer", "Executing:\n|=>"+ txtQuery);
                }
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd)
                    {
                        NewScansDB.sql_cmd = new SQLiteCommand();
                        NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                        NewScansDB.sql_cmd.CommandText = txtQuery;
                        NewScansDB.sql_cmd.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (!txtQuery.Contains("ALTER"))
                {
                    Utils.LogInfo("NewScansDB/ExecuteQuery", "Exception On Query: \n|" + txtQuery + "|\n Reason:", ex.ToString());

                }
                return false;
            }
        }

        /// <summary>
        /// Runs one statement whose ? placeholders are filled from values in enumeration order, so
        /// the list needs one entry per placeholder, in the order they appear. Null entries are
        /// bound as empty strings, and every value is bound as text, which is why flags are stored
        /// as True or False. Returns true when the statement ran and false on any exception,
        /// logging it unless the text contains ALTER.
        /// </summary>
        private static bool ExecuteParameterizedQuery(string txtQuery, IEnumerable<string> values)
        {
            try
            {
                if (Globals.IsDeveloper)
                {
                    Utils.LogInfo("NewScanDB/ExecuteQuery", "Developer", "Executing:\n|=>" + txtQuery);
                }
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand())
                    {
                        NewScansDB.sql_cmd.CommandText = txtQuery;
                        foreach (string value in values)
                        {
                            NewScansDB.sql_cmd.Parameters.Add(new SQLiteParameter { Value = value ?? "" });
                        }
                        NewScansDB.sql_cmd.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (!txtQuery.Contains("ALTER"))
                {
                    Utils.LogInfo("NewScansDB/ExecuteQuery", "Exception On Query: \n|" + txtQuery + "|\n Reason:", ex.ToString());
                }
                return false;
            }
        }

        /// <summary>
        /// Runs a single statement asynchronously. On failure it logs the attempt number, blocks
        /// the thread for one second and makes one more attempt through the synchronous
        /// ExecuteQuery, whose result is not checked. Nothing is thrown to the caller.
        /// </summary>
        private static async Task ExecuteQueryAsync(string txtQuery, int retry = 1)
        {

            try
            {
                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    await NewScansDB.sql_con.OpenAsync();
                    using (NewScansDB.sql_cmd)
                    {
                        NewScansDB.sql_cmd = new SQLiteCommand();
                        NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand();
                        NewScansDB.sql_cmd.CommandText = txtQuery;
                        await NewScansDB.sql_cmd.ExecuteNonQueryAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("NewScansDB/ExecuteQuery", "ExecuteQueryAsync catch:", "Try Number:" + retry.ToString() + " reason - " + ex.ToString());
                if (retry <= 5)
                {
                    Thread.Sleep(1000);
                    NewScansDB.ExecuteQuery(txtQuery, ++retry);
                }
            }
        }

        /// <summary>
        /// Creates an empty database file at Globals.local_path plus /data/NewData.db when it is
        /// missing, then stores a new, closed connection to it in sql_con. Callers open it
        /// themselves, and each call discards the connection object from the previous call.
        /// </summary>
        private static void SetConnection()
        {
            if (!System.IO.File.Exists(Globals.local_path + "/data/NewData.db"))
            {
                SQLiteConnection.CreateFile(Globals.local_path + "/data/NewData.db");
                Utils.LogInfo("NewScansDB/SetConnection: created a DBat " + Globals.local_path + "/data/NewData.db");
            }
            NewScansDB.sql_con = new SQLiteConnection("Data Source=" + Globals.local_path + "/data/NewData.db;Version=3");
        }



        //old  fumctions

        public NewScansDB(string loc)
        {
            return;
        }


        public static void LoadScans()
        {
            return;
        }

        /// <summary>
        /// Returns the first cached scan that is not Deleted and has Changed set. If there is none,
        /// indexing the empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public static NewScan GetChangedScan()
        {

            return OldScans.Where(x => x.RecStatus != RecordStatus.Deleted && x.Changed).ToList()[0];
        }

        /// <summary>
        /// Filters the cache without touching the database. With filterDeleted false, a copy of the
        /// whole cache is returned and the other arguments are ignored. Otherwise, Deleted and
        /// zero-status scans are dropped, allSeg forces Selected, Item must match exactly, and
        /// WithPairs false drops pair scans. With Item Ring, allSeg true and WithPairs false, the
        /// result is the selected, live, non-pair Ring scans.
        /// </summary>
        public static List<NewScan> GetScans(string Item = null, bool Selected = false, bool WithPairs = true, bool filterDeleted = true, bool allSeg = false)
        {

            List<NewScan> NSL = new List<NewScan>();
            if (!filterDeleted)
                return OldScans.ToList();
            Selected |= allSeg;

            if (Item == null)
            {
                if (Selected)
                {
                    NSL = OldScans.Where(x => x.RecStatus != RecordStatus.Deleted && (uint)x.RecStatus > 0 && x.IsSelected).ToList();
                }
                else
                {
                    NSL = OldScans.Where(x => x.RecStatus != RecordStatus.Deleted && (uint)x.RecStatus > 0).ToList();
                }
            }
            else
            {
                if (Selected)
                {
                    NSL = OldScans.Where(x => x.Item == Item && x.RecStatus != RecordStatus.Deleted && (uint)x.RecStatus > 0 && x.IsSelected).ToList();
                }
                else
                {
                    NSL = OldScans.Where(x => x.Item == Item && x.RecStatus != RecordStatus.Deleted && (uint)x.RecStatus > 0).ToList();
                }
            }

            if (!WithPairs)
            {
                NSL = NSL.Where(x => !x.PairScan).ToList();
            }

            return NSL;
        }
        /// <summary>
        /// Removes a pair scan's number from the Pairs list of each partner it names, then saves
        /// each partner. A zero pair number is skipped. A partner missing from OldScans makes the
        /// indexing throw, and List.Remove drops only the first occurrence. The method returns true
        /// whenever it returns normally.
        /// </summary>
        public static bool RemovePairFromScans(NewScan pair)
        {
            bool retVal = true;
            Utils.LogInfo("NewScansDB/RemovePairFromScans: Removeing pair from scans");
            if (pair.pair_scan1No != 0)
            {
                NewScan NS;
                // Pair numbers hold the partner's FTPScanID for FTP-only pairs and its
                // TorbeRioServerID otherwise. The partner must exist in OldScans, or [0] throws.
                if (pair.savedFTP && !pair.savedAWS)
                {
                    NS = OldScans.Where(x => x.FTPScanID == pair.pair_scan1No.ToString()).ToList()[0];
                    NS.Pairs.Remove(pair.ScanNumber);
                }
                else
                {
                    NS = OldScans.Where(x => x.TorbeRioServerID == pair.pair_scan1No.ToString()).ToList()[0];
                    NS.Pairs.Remove(pair.ScanNumber);
                }
                NS.AddUpdateScanInDB(false, false, null);
            }
            if (pair.pair_scan2No != 0)
            {
                NewScan NS;
                if (pair.savedFTP && !pair.savedAWS)
                {
                    NS = OldScans.Where(x => x.FTPScanID == pair.pair_scan2No.ToString()).ToList()[0];
                    NS.Pairs.Remove(pair.ScanNumber);
                }
                else
                {
                    NS = OldScans.Where(x => x.TorbeRioServerID == pair.pair_scan2No.ToString()).ToList()[0];
                    NS.Pairs.Remove(pair.ScanNumber);
                }
                NS.AddUpdateScanInDB(false, false, null);

            }


            return retVal;
        }
        /// <summary>
        /// Returns the first cached scan with this FTPScanID, or null when none matches.
        /// </summary>
        public static NewScan GetScanByFTPScanID(string FTPScanID)
        {
            try
            {
                var NSL = OldScans.Where(x => x.FTPScanID == FTPScanID).ToList();
                if (NSL.Count == 0)
                {
                    return null;
                }
                return NSL[0];
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Runs the same cache search on a pool thread.
        /// </summary>
        public static async Task<NewScan> GetScanByFTPScanIDAsync(string FTPScanID)
        {
            return await Task.Run(() =>
            {
                return GetScanByFTPScanID(FTPScanID);
            });

        }

        /// <summary>
        /// Returns the first cached scan with this LocalScanID, or null. LocalScanID is filled by
        /// LoadData; updatescanfromDB does not read it.
        /// </summary>
        public static NewScan GetScanByLocalScanIDD(string LocalScanID)
        {
            try
            {
                var NSL = OldScans.Where(x => x.LocalScanID == LocalScanID).ToList();
                if (NSL.Count == 0)
                {
                    return null;
                }
                return NSL[0];
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Thread-pool version of GetScanByLocalScanIDD, with the same results.
        /// </summary>
        public static async Task<NewScan> GetScanByLocalScanIDAsync(string LocalScanID)
        {
            List<NewScan> NSL = null;
            return await Task.Run(() =>
            {
                try
                {
                    NSL = OldScans.Where(x => x.LocalScanID == LocalScanID).ToList();
                    if (NSL.Count == 0)
                    {
                        return null;
                    }
                    return NSL[0];
                }
                catch
                {
                    return null;
                }
            });

        }
        /// <summary>
        /// Pool-thread version of GetScanByTorbeRioServerID, with the same results.
        /// </summary>
        public static async Task<NewScan> GetScanByTorbeRioServerIDAsync(string TorbeRioServerID)
        {
            List<NewScan> NSL = null;
            return await Task.Run(() =>
            {
                try
                {
                    NSL = OldScans.Where(x => x.TorbeRioServerID == TorbeRioServerID).ToList();
                    if (NSL.Count == 0)
                    {
                        return null;
                    }
                    return NSL[0];
                }
                catch
                {
                    return null;
                }
            });

        }
        /// <summary>
        /// Returns the first cached scan with this TorbeRioServerID, or null. An empty ID matches
        /// the first scan whose ID is empty.
        /// </summary>
        public static NewScan GetScanByTorbeRioServerID(string TorbeRioServerID)
        {
            try
            {
                var NSL = OldScans.Where(x => x.TorbeRioServerID == TorbeRioServerID).ToList();
                if (NSL.Count == 0)
                {
                    return null;
                }
                return NSL[0];
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Returns the first cached scan with this number, or null when none matches. LoadData uses
        /// it to find nameless scans again after reading.
        /// </summary>
        public static NewScan GetScan(int scanNumber)
        {

            try
            {
                var NSL = OldScans.Where(x => x.ScanNumber == scanNumber).ToList();
                if (NSL.Count == 0)
                {
                    return null;
                }
                return NSL[0];
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Looks the scan up twice and asks it for the link from its GetService(1) storage. A
        /// number with no cached scan makes GetScan return null, and this call throws.
        /// </summary>
        public static string GetScanLink(int scanNumber)
        {

            return GetScan(scanNumber).getLinkByType(GetScan(scanNumber).GetService(1), false, true);
        }
        /// <summary>
        /// Returns the AWS link of the cached scan with this server ID. An unknown ID gives null
        /// from the lookup, and the call throws.
        /// </summary>
        public static string GetScanLinkByTorberioServerId(string TorberioServerId)
        {

            return GetScanByTorbeRioServerID(TorberioServerId).getLinkByType(ScanStorage.Aws, false, true);
        }

        //Restore a scan
        public static void RestoreScan(int ScanNumber)
        {
            // Copies the descriptive fields and display options from TempNewScan onto the cached
            // scan with this number, Changed included. Identifiers, dates, pair data, storage
            // paths and saved flags are left alone, and nothing is written to the database here.
            // An unknown number throws when the empty list is indexed.
            NewScan NS = OldScans.Where(x => x.ScanNumber == ScanNumber).ToList()[0];
            NS.Name = NewScansDB.TempNewScan.Name;
            NS.Shape = NewScansDB.TempNewScan.Shape;
            NS.Weight = NewScansDB.TempNewScan.Weight;
            NS.Clarity = NewScansDB.TempNewScan.Clarity;
            NS.Color = NewScansDB.TempNewScan.Color;
            NS.Lab = NewScansDB.TempNewScan.Lab;
            NS.FrontPic = NewScansDB.TempNewScan.FrontPic;
            NS.BackPic = NewScansDB.TempNewScan.BackPic;
            NS.RightPic = NewScansDB.TempNewScan.RightPic;
            NS.LeftPic = NewScansDB.TempNewScan.LeftPic;
            NS.Item = NewScansDB.TempNewScan.Item;
            NS.Stype = NewScansDB.TempNewScan.Stype;
            NS.Link = NewScansDB.TempNewScan.Link;
            NS.Catagory = NewScansDB.TempNewScan.Catagory;
            NS.Setting = NewScansDB.TempNewScan.Setting;
            NS.Metal = NewScansDB.TempNewScan.Metal;
            NS.CTW = NewScansDB.TempNewScan.CTW;
            NS.NumOfStones = NewScansDB.TempNewScan.NumOfStones;
            NS.Brand = NewScansDB.TempNewScan.Brand;
            NS.Cut = NewScansDB.TempNewScan.Cut;
            NS.ShowCert = NewScansDB.TempNewScan.ShowCert;
            NS.Rapnet = NewScansDB.TempNewScan.Rapnet;
            NS.VDB = NewScansDB.TempNewScan.VDB;
            NS.Polish = NewScansDB.TempNewScan.Polish;
            NS.Symmetry = NewScansDB.TempNewScan.Symmetry;
            NS.Fluorescence = NewScansDB.TempNewScan.Fluorescence;
            NS.Depth = NewScansDB.TempNewScan.Depth;
            NS.Table = NewScansDB.TempNewScan.Table;
            NS.GTG = NewScansDB.TempNewScan.GTG;
            NS.Measurements = NewScansDB.TempNewScan.Measurements;
            NS.Culet = NewScansDB.TempNewScan.Culet;
            NS.Girdle = NewScansDB.TempNewScan.Girdle;
            NS.Cert_Number = NewScansDB.TempNewScan.Cert_Number;
            NS.Comments = NewScansDB.TempNewScan.Comments;
            NS.RAP = NewScansDB.TempNewScan.RAP;
            NS.Ct = NewScansDB.TempNewScan.Ct;
            NS.Zoom = NewScansDB.TempNewScan.Zoom;
            NS.CompanyDetalesAndLogo = NewScansDB.TempNewScan.CompanyDetalesAndLogo;
           NS.SizeValue = NewScansDB.TempNewScan.SizeValue;
            NS.Size = NewScansDB.TempNewScan.Size;
            NS.SBackground = NewScansDB.TempNewScan.SBackground;
            NS.Changed = NewScansDB.TempNewScan.Changed;
            NS.certFile= NewScansDB.TempNewScan.certFile;


        }
        /// <summary>
        /// Inserts a Scans row from the scan. The values list and the column list below must stay
        /// in the same order, 63 entries each, with Id stored as Number and IsVideoCreated as
        /// Video. The date uses the two-digit-hour format that LoadData tries first. Pair numbers,
        /// Catagory, certFile, Owner, LeftPic, RightPic, LocalScanID, and the Rapnet and
        /// image-level columns are not part of this insert.
        /// </summary>
        public void AddScanToDB(NewScan NS)
        {
            List<string> values = new List<string>
            {
                NS.ScanID.ToString(),
                NS.Id.ToString(),
                NS.Item,
                NS.Stype,
                NS.Name,
                NS.Shape,
                NS.Weight,
                NS.Color,
                NS.Clarity,
                NS.Lab,
                NS.ScanDate.ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-US")),
                NS.Link,
                NS.Cut,
                NS.Polish,
                NS.Symmetry,
                NS.Fluorescence,
                NS.Depth,
                NS.Table,
                NS.Measurements,
                NS.Culet,
                NS.Girdle,
                NS.Cert_Number,
                NS.Comments,
                NS.RAP,
                NS.Ct,
                NS.GTG.ToString(),
                NS.Zoom.ToString(),
                NS.Size.ToString(),
                NS.SizeValue,
                NS.CompanyDetalesAndLogo.ToString(),
                NS.FrontPic.ToString(),
                NS.BackPic.ToString(),
                NS.ShowCert.ToString(),
                NS.certLink,
                NS.Rapnet.ToString(),
                NS.VDB.ToString(),
                NS.B2C.ToString(),
                NS.B2CLink,
                NS.SBackground,
                string.Join(",", NS.Pairs),
                NS.deleted.ToString(),
                NS.Brand,
                NS.NumOfStones,
                NS.NumOfFrames.ToString(),
                NS.CTW,
                NS.Metal,
                NS.Setting,
                NS.RecStatus.ToString(),
                NS.IsVideoCreated.ToString(),
                NS.savedLocal.ToString(),
                NS.savedFTP.ToString(),
                NS.savedAWS.ToString(),
                NS.SavedExternalAws.ToString(),
                NS.localPath,
                NS.LocalSavedFolder,
                NS.AWSPath,
                NS.AwsFolder,
                NS.CustomFtpPath,
                NS.TorbeRioServerPath,
                NS.TorbeRioServerEmbededPath,
                NS.TorbeRioServerID,
                NS.FTPScanID,
                NS.FTPPath
            };
            string q = "";
            // The placeholders are generated from the values count, so a value added without its
            // column, or a column without its value, shifts every later field or fails the
            // statement. Pairs is joined with commas, the format LoadData splits again.
            q = q + "Insert into Scans" +
                       "('ID'," +
                       "'Number'," +
                       "'Item'," +
                       "'Type'," +
                       "'Name'," +
                       "'Shape'," +
                       "'Weight'," +
                       "'Color'," +
                       "'Clartiy'," +
                       "'Lab'," +
                       "'ScanDate'," +
                       "'Link'," +
                       "'Cut'," +
                       "'Polish'," +
                       "'Symmetry'," +
                       "'Fluorescence'," +
                       "'Depth'," +
                       "'Table'," +
                       "'Measurements'," +
                       "'Culet'," +
                       "'Girdle'," +
                       "'CertNumber'," +
                       "'Comments'," +
                       "'Rap'," +
                       "'Ct'," +
                       "'GTG'," +
                       "'Zoom'," +
                       "'Size'," +
                       "'SizeValue'," +
                       "'CompanyAndLogo'," +
                       "'FrontPic'," +
                       "'BackPic'," +
                       "'Cert'," +
                       "'CertLink'," +
                       "'Rapnet'," +
                       "'VDB'," +
                       "'B2C'," +
                       "'B2CLink'," +
                       "'BackColor'," +
                       "'Pairlinks'," +
                       "'deleted','Brand',NumOfStones,NumOfFrames,CTW,Metal,Setting,Status,Video" +
                       ",savedLocal,savedFTP,savedAWS,SavedExternalAws,localPath,LocalSavedFolder,AWSPath,AwsFolder,CustomFtpPath,TorbeRioServerPath,TorbeRioServerEmbededPath" +
                       ",TorbeRioServerID,FTPScanID,FTPPath" +
                       ") " +
                       "Values (" +
                       string.Join(",", values.Select(x => "?")) +
                       ");";
            NewScansDB.ExecuteParameterizedQuery(q, values);

        }
        /// <summary>
        /// Rewrites the Scans rows whose Number equals ScanNumber. The 59 values fill the SET
        /// placeholders in order; here Size comes before Zoom, the reverse of AddScanToDB, and each
        /// list matches its own statement. ID, B2C, B2CLink and the columns AddScanToDB also leaves
        /// out are not changed. A number with no row changes nothing, and the write's result is not
        /// returned.
        /// </summary>
        public void UpdateScanInDB(NewScan NS)
        {
            List<string> values = new List<string>
            {
                NS.Item,
                NS.Stype,
                NS.Name,
                NS.Shape,
                NS.Weight,
                NS.Color,
                NS.Clarity,
                NS.Lab,
                NS.ScanDate.ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-US")),
                NS.Link,
                NS.Cut,
                NS.Polish,
                NS.Symmetry,
                NS.Fluorescence,
                NS.Depth,
                NS.Table,
                NS.Measurements,
                NS.Culet,
                NS.Girdle,
                NS.Cert_Number,
                NS.Comments,
                NS.RAP,
                NS.Ct,
                NS.GTG.ToString(),
                NS.Size.ToString(),
                NS.Zoom.ToString(),
                NS.SizeValue,
                NS.CompanyDetalesAndLogo.ToString(),
                NS.FrontPic.ToString(),
                NS.BackPic.ToString(),
                NS.ShowCert.ToString(),
                NS.certLink,
                NS.Rapnet.ToString(),
                NS.VDB.ToString(),
                NS.SBackground,
                NS.deleted.ToString(),
                NS.Brand,
                NS.NumOfStones,
                NS.NumOfFrames.ToString(),
                NS.CTW,
                NS.Metal,
                NS.Setting,
                NS.RecStatus.ToString(),
                NS.IsVideoCreated.ToString(),
                string.Join(",", NS.Pairs),
                NS.savedLocal.ToString(),
                NS.savedFTP.ToString(),
                NS.savedAWS.ToString(),
                NS.SavedExternalAws.ToString(),
                NS.localPath,
                NS.LocalSavedFolder,
                NS.AWSPath,
                NS.AwsFolder,
                NS.CustomFtpPath,
                NS.TorbeRioServerPath,
                NS.TorbeRioServerEmbededPath,
                NS.TorbeRioServerID,
                NS.FTPScanID,
                NS.FTPPath
            };
            string q = "";
            q = q + "UPDATE Scans SET Item=?" +
                ", Type=?" +
                ",Name=?" +
                ",'Shape'=?" +
                ",'Weight'=?" +
                ",'Color'=?" +
                ",'Clartiy'=?" +
                ",'Lab'=?" +
                ",'ScanDate'=?" +
                ",'Link'=?" +
                ",'Cut'=?" +
                ",'Polish'=?" +
                ",'Symmetry'=?" +
                ",'Fluorescence'=?" +
                ",'Depth'=?" +
                ",'Table'=?" +
                ",'Measurements'=?" +
                ",'Culet'=?" +
                ",'Girdle'=?" +
                ",'CertNumber'=?" +
                ",'Comments'=?" +
                ",'Rap'=?" +
                ",'Ct'=?" +
                ",'GTG'=?" +
                ",'Size'=?" +
                ",'Zoom'=?" +
                ",'SizeValue'=?" +
                ",'CompanyAndLogo'=?" +
                ",'FrontPic'=?" +
                ",'BackPic'=?" +
                ",'Cert'=?" +
                ",'CertLink'=?" +
                ",'Rapnet'=?" +
                ",'VDB'=?" +
                ",'BackColor'=?" +
                ",'deleted'=?" +
                ",'Brand'=?" +
                ",'NumOfStones'=?" +
                ",'NumOfFrames'=?" +
                ",'CTW'=?" +
                ",'Metal'=?" +
                ",'Setting'=?" +
                ",'Status'=?" +
                ",'Video'=?" +
                ",'Pairlinks'=?" +
                ",'savedLocal' = ?" +
                ",'savedFTP' = ?" +
                ",'savedAWS' = ?" +
                ",'SavedExternalAws' = ?" +
                ",'localPath' = ?" +
                ",'LocalSavedFolder' = ?" +
                ",'AWSPath' = ?" +
                ",'AwsFolder' = ?" +
                ",'CustomFtpPath' = ?" +
                ",'TorbeRioServerPath' = ?" +
                ",'TorbeRioServerEmbededPath' = ?" +
                ",'TorbeRioServerID' = ?" +
                ",'FTPScanID' = ?" +
                ",'FTPPath' = ?" +
                " WHERE Number = " + NS.ScanNumber.ToString() + ";";
            NewScansDB.ExecuteParameterizedQuery(q, values);
        }
        //new DefaultScanSettings related functions 


        public static bool ExecuteAndRunAction(string query, Action<SQLiteDataReader> action)
        {
            // Opens a connection, runs the query and hands the open reader to action. The action
            // must finish reading before it returns, because the reader and connection close right
            // after. Exceptions from the query or from action are logged (with the query text only
            // in developer mode) and give false; true means both ran.
            try
            {

                NewScansDB.SetConnection();
                using (NewScansDB.sql_con)
                {
                    NewScansDB.sql_con.Open();
                    using (NewScansDB.sql_cmd = NewScansDB.sql_con.CreateCommand())
                    {
                        NewScansDB.sql_cmd.CommandText = query;
                        NewScansDB.sql_cmd.CommandType = CommandType.Text;
                        using (SQLiteDataReader readerRes = NewScansDB.sql_cmd.ExecuteReader())
                        {
                            action(readerRes);
                            Utils.LogInfo("NewScanDB/GetScanSettingByCombinationAndTabelType: Query Executed. ");
                        }
                    }
                }
                return true;
            }
            catch (Exception er)
            {
                if (Globals.IsDeveloper)
                {
                    Utils.LogInfo("NewScanDB/GetScanSettingByCombinationAndTabelType", "ERROR", "|" + query + "|" + er.Message);

                }
                else
                {
                    Utils.LogInfo("NewScanDB/GetScanSettingByCombinationAndTabelType", "ERROR", er.Message);
                }

                return false;

            }
        }


        /// <summary>
        /// Member names double as table names through ToString, so renaming a member changes which
        /// table every scan-settings query uses.
        /// </summary>
        private enum TableType
        {
            DefaultScanSettings,
            SavedScanSettings
        }

        public static bool CheckDefaultScanSettingsExist()
        {
            return CheckScanSettingsExist(TableType.DefaultScanSettings);
        }

        public static bool CheckSavedScanSettingsExist()
        {
            return CheckScanSettingsExist(TableType.SavedScanSettings);
        }

        /// <summary>
        /// Asks sqlite_master for a table named after the member; a returned row means the table
        /// exists. If the query fails, the callback never runs and the answer is false.
        /// </summary>
        private static bool CheckScanSettingsExist(TableType tableType)
        {
            bool retVal = false;
            ExecuteAndRunAction("SELECT name FROM sqlite_master WHERE type='table' AND name='" + tableType.ToString() + "'", R =>
            {
                if (R.Read())
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            });

            return retVal;
        }

        /// <summary>
        /// Get a scanSetting by its combination
        /// </summary>
        /// <param name="scanSetting"></param>
        /// <returns>
        /// If success returns the scanSetting objects.
        ///<para> If combination is not exists, Returns Null.</para>
        ///</returns>
        public static ScanSettingsModel GetScanSettingByCombination(ScanSettingsModel scanSetting)
        {
            return GetScanSettingByCombinationAndTabelType(scanSetting, TableType.DefaultScanSettings);
        }

        /// <summary>
        /// Selects from the table named by tableType, using the where clause the model builds, and
        /// converts only the first row. Returns null when no row matches, when the query fails
        /// (such as for a missing table), or when the conversion fails.
        /// </summary>
        private static ScanSettingsModel GetScanSettingByCombinationAndTabelType(ScanSettingsModel scanSetting, TableType tableType)
        {

            ScanSettingsModel scanSettingRes = null;
            try
            {
                SetConnection();
                using (sql_con)
                {
                    sql_con.Open();
                    using (SQLiteCommand command = sql_con.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM " + tableType.ToString() + " where " + scanSetting.GetSqlSelectQuery();
                        command.CommandType = CommandType.Text;
                        using (SQLiteDataReader readerRes = command.ExecuteReader())
                        {
                            // HasRows is checked after Read, so with no match the converter is not
                            // called and the result stays null.
                            readerRes.Read();
                            if (readerRes.HasRows)
                            {
                                scanSettingRes = GetSelectScanSettingsBySqlReader(readerRes);
                            }
                            Utils.LogInfo("NewScanDB/GetScanSettingByCombinationAndTabelType: SELECT Done. ");
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Utils.LogInfo("NewScanDB/GetScanSettingByCombinationAndTabelType", "ERROR", ex.Message);
                return null;
            }

            return scanSettingRes;
        }

        public static bool InsertOrUpdateDefaultScanSetting(ScanSettingsModel scanSetting)
        {
            return InsertOrUpdateScanSetting(scanSetting, TableType.DefaultScanSettings);
        }

        public static bool InsertOrUpdateSavedScanSetting(ScanSettingsModel scanSetting)
        {
            return InsertOrUpdateScanSetting(scanSetting, TableType.SavedScanSettings);
        }

        /// <summary>
        /// Unlike the single-row path, this does not create the table first. An empty list makes
        /// Last() throw before any SQL runs, and that exception is not caught.
        /// </summary>
        public static bool InsertOrUpdateDefaultScanSettings(List<ScanSettingsModel> scanSettings)
        {
            return ExecuteQuery(GetSqlMultipleRowsInsertOrUpdateQuery(scanSettings, TableType.DefaultScanSettings));
        }

        /// <summary>
        /// Creates the table when sqlite_master does not list it, and returns false if that fails;
        /// otherwise returns whether the INSERT OR REPLACE ran.
        /// </summary>
        private static bool InsertOrUpdateScanSetting(ScanSettingsModel scanSettings, TableType tableType)
        {

            if (!CheckScanSettingsExist(tableType))
            {
                if (CreateScanSettingsTable(tableType))
                {
                    Utils.LogInfo("NewScanDB/InsertOrUpdateScanSettings: Created the DB " + tableType.ToString());
                }
                else
                {
                    Utils.LogInfo("NewScanDB/InsertOrUpdateScanSettings: unable to Create the DB " + tableType.ToString());
                    return false;
                }
            }

            return ExecuteQuery(GetSqlInsertOrUpdateQuery(scanSettings, tableType));
        }

        /// <summary>
        /// Starts with INSERT OR REPLACE INTO, the table name and the model's field list, then
        /// appends each model's value group, separated by commas and ending with a semicolon. Three
        /// models give the fields, v1, v2, v3 and a closing semicolon. The last row is recognised
        /// by comparing each model with lastRow.
        /// </summary>
        private static string GetSqlMultipleRowsInsertOrUpdateQuery(List<ScanSettingsModel> scanSettings, TableType tableType)
        {
            string query = "INSERT OR REPLACE INTO " + tableType.ToString() + ScanSettingsModel.GetSqlFields();

            ScanSettingsModel lastRow = scanSettings.Last();
            foreach (ScanSettingsModel model in scanSettings)
            {
                query = query + model.GetSqlInsertValueQuery() + (lastRow == model ? ";" : ",");
            }

            return query;
        }

        /// <summary>
        /// SavedScanSettings rows use the model's GetSqlInsertOrUpdateQuery, and
        /// DefaultScanSettings rows use its GetSqlInsertQuery; both follow INSERT OR REPLACE INTO
        /// and the table name.
        /// </summary>
        private static string GetSqlInsertOrUpdateQuery(ScanSettingsModel scanSettings, TableType tableType)
        {
            string query = "INSERT OR REPLACE INTO " + tableType.ToString() +
                (tableType == TableType.SavedScanSettings ? scanSettings.GetSqlInsertOrUpdateQuery() : scanSettings.GetSqlInsertQuery());

            return query;
        }

        /// <summary>
        /// Creates DefaultScanSettings table in the DB.
        /// </summary>
        /// <returns>
        /// True - Creates the Table (or Exists) 
        /// <para>False - Fails.</para>
        /// </returns>
        public static bool CreateDefaultScanSettingsTable()
        {
            return CreateScanSettingsTable(TableType.DefaultScanSettings);
        }


        /// <summary>
        /// Creates SavedScanSettings table in the DB.
        /// </summary>
        /// <returns>
        /// True - Creates the Table (or Exists) 
        /// <para>False - Fails.</para>
        /// </returns>
        public static bool CreateSavedScanSettingsTable()
        {
            return CreateScanSettingsTable(TableType.SavedScanSettings);
        }

        /// <summary>
        /// Logs, then runs CREATE TABLE IF NOT EXISTS, so an existing table also reports true.
        /// </summary>
        private static bool CreateScanSettingsTable(TableType table)
        {
            Utils.LogInfo("NewScanDB/CreateScanSettingsTableByType creating " + table.ToString());
            return ExecuteQuery(GetSqlCreateQuery(table));
        }

        /// <summary>
        /// The model's key clause is requested with true only for SavedScanSettings.
        /// </summary>
        private static string GetSqlCreateQuery(TableType tableType)
        {
            string query = "CREATE " +
                "TABLE IF NOT EXISTS " + tableType.ToString() +
                ScanSettingsModel.GetSqlCreateWithKeysQuery(tableType == TableType.SavedScanSettings);
            return query;
        }

        /// <param name="readerRes">
        /// SqLiteDataReader object.
        /// <para>Column names must be exact to ScanSettingsModel properties. </para>
        /// </param>
        /// <returns>
        /// If success retruns ScanSettingsModel.
        /// <para>If faild retruns null.</para>
        /// </returns>
        private static ScanSettingsModel GetSelectScanSettingsBySqlReader(SQLiteDataReader readerRes)
        {
            // Reads the reader's current row, so the caller must have called Read first. Several
            // columns feed properties with other names: BrightISO to Iso, CameraAngle to
            // CameraVertical, Led2Side to Led5, Led3Top to Led2, Led4Camera to Led3, Led5Door to
            // Led4, MotorSpin to ArduinoPlateToRotate and Crop to TempCrop. A missing column
            // throws inside the try, which logs and returns null.
            var scanSettingModel = new ScanSettingsModel();
            try
            {
                scanSettingModel.Item = readerRes["Item"].ToString();
                scanSettingModel.Type = readerRes["Type"].ToString();
                scanSettingModel.ScanType = readerRes["ScanType"].ToString();
                scanSettingModel.Background = readerRes["Background"].ToString();
                scanSettingModel.Zoom = readerRes["Zoom"].ToString();
                scanSettingModel.Iso = readerRes["BrightISO"].ToString();
                scanSettingModel.Contrast = readerRes["Contrast"].ToString();
                scanSettingModel.Saturation = readerRes["Saturation"].ToString();
                scanSettingModel.ColorTemp = readerRes["ColorTemp"].ToString();
                scanSettingModel.ColorTone = readerRes["ColorTone"].ToString();
                scanSettingModel.CameraVertical = readerRes["CameraAngle"].ToString();
                scanSettingModel.CameraTilt = readerRes["CameraTilt"].ToString();
                scanSettingModel.CameraZoom = readerRes["CameraZoom"].ToString();
                scanSettingModel.Led1 = readerRes["Led1Spark"].ToString();
                scanSettingModel.Led5 = readerRes["Led2Side"].ToString();
                scanSettingModel.Led2 = readerRes["Led3Top"].ToString();
                scanSettingModel.Led3 = readerRes["Led4Camera"].ToString();
                scanSettingModel.Led4 = readerRes["Led5Door"].ToString();
                scanSettingModel.ArduinoPlateToRotate = readerRes["MotorSpin"].ToString();
                scanSettingModel.TempCrop = readerRes["Crop"].ToString();
                return scanSettingModel;
            }
            catch
            {
                Utils.LogInfo("NewScansDB/GetSelectScanSettingsBySqlReader", "ERROR",
                    "Converting columns name to ScanSettingsModel Data faild to finish. Got: " +
                    scanSettingModel + "\n");
                return null;
            }

        }


    }
}
