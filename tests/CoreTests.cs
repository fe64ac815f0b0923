/*
 * Tests the core types without Globals: each test builds objects of them directly, calls the
 * public methods and checks the values or SQL results they give back. The settings and lab-reply
 * tests round-trip data through dictionaries. The preset tests use the header and SQL helpers of
 * ScanSettingsModel, the last one against a throwaway SQLite file. No test shares state with
 * another.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using CyreRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The core's rules that load without Globals: settings and their dictionary, the scan record's
    /// lab details and comparison, Utils' text helpers and the scan-settings presets.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void SettingsReadBackTheirOwnDictionary()
        {
            var settings = new Settings
            {
                company_name = "Stone & Co",
                token = "abc",
                ftp_Port = 2121,
                ftp_address = "127.0.0.1",
                front = false,
                default_External_Storage = ScanStorage.Ftp,
                ExternalCloudRegion = AwsRegion.EUWest2,
                scan360ViewSize = Scan360ViewSize.scale75,
                ProxyEnable = true,
                ProxyIP = "10.0.0.8",
                HTTPProxy = 3128,
                sslFingerprint = "a1:b2:c3"
            };

            // The copy is built only from the dictionary, so every field asserted below must
            // survive ToDictionary and the dictionary constructor.
            var copy = new Settings(settings.ToDictionary(), true);

            Assert.Equal("Stone & Co", copy.company_name);
            Assert.Equal("abc", copy.token);
            Assert.Equal(2121, copy.ftp_Port);
            Assert.Equal("127.0.0.1", copy.ftp_address);
            Assert.False(copy.front);
            Assert.Equal(ScanStorage.Ftp, copy.default_External_Storage);
            Assert.Equal(AwsRegion.EUWest2, copy.ExternalCloudRegion);
            Assert.Equal(Scan360ViewSize.scale75, copy.scan360ViewSize);
            Assert.True(copy.ProxyEnable);
            Assert.Equal("10.0.0.8", copy.ProxyIP);
            Assert.Equal(3128, copy.HTTPProxy);
            Assert.Equal("a1:b2:c3", copy.sslFingerprint);
            // A fully filled copy counts as a valid setup, while a default Settings does not.
            Assert.True(copy.IsValidSetup());
            Assert.False(new Settings().IsValidSetup());

            var reply = settings.ToDictionary();
            // The flag arrives as the text "1", as in a reply, and must read back as true.
            reply["b2c"] = "1";
            Assert.True(new Settings(reply, true).b2c);
        }

        [Fact]
        public void LabReplyFillsScanAndScansCompareByDetails()
        {
            var reply = new Dictionary<string, string>
            {
                { "certUrl", "https://lab/cert.pdf" }, { "cut", "EX" }, { "color", "D" }, { "clarity", "VS1" },
                { "weight", "1.01" }, { "girdle", "MED" }, { "shape", "Round" }, { "polish", "EX" },
                { "symmetry", "VG" }, { "measurements", "6.4x6.4x3.9" }, { "fluorescence", "None" },
                { "depth", "61.2" }, { "table", "57" }, { "culet", "None" }, { "comments", "" }
            };
            var scan = new NewScan { Name = "R1" };
            // The lab reply's "certUrl" key lands in certFile, and the other keys land in the
            // like-named detail properties.
            scan.UpdateFromDictionary(reply);

            Assert.Equal("https://lab/cert.pdf", scan.certFile);
            Assert.Equal("VS1", scan.Clarity);
            Assert.Equal("6.4x6.4x3.9", scan.Measurements);

            var same = new NewScan { Name = "R1" };
            same.UpdateFromDictionary(reply);
            // Two scans filled from the same reply are equal under ==, and changing Cut alone
            // makes them differ.
            Assert.True(scan == same);
            same.Cut = "VG";
            Assert.False(scan == same);
            // Comparing with null must give false rather than throw.
            Assert.False(scan == null);
        }

        [Fact]
        public void UtilsTextHelpers()
        {
            Assert.True(Utils.IsValidEmail("sales.desk@stone-co.com"));
            Assert.False(Utils.IsValidEmail("sales@desk"));

            // Both the space and the '#' become '_', so "My stone #1.jpg" turns into
            // "My_stone__1.jpg".
            Assert.Equal("My_stone__1.jpg", Utils.WebSafeFileName("My stone #1.jpg"));
            // Outer spaces are trimmed and '+' becomes '_', while '-' is kept.
            Assert.Equal("Pair-R1_R2", Utils.FixSpecialChars(" Pair-R1+R2 "));
            // '&' is escaped to "&amp;" and "\r\n" becomes "<br>".
            Assert.Equal("a &amp; b<br>c", Utils.TextToHtml("a & b\r\nc"));

            var data = new Dictionary<string, string> { { "status", "ok" }, { "count", "3" }, { "link", "https://stone-co.com/scan/1,2" } };
            // The link holds ':', '/' and ',', and the round trip through JSON must still give
            // back an equal dictionary.
            Assert.Equal(data, Utils.FromJsonToDictionary(Utils.FromDictionaryToJson(data)));
        }

        [Fact]
        public void ScanSettingsHeadersFollowTheirRules()
        {
            var preset = new ScanSettingsModel();
            Assert.True(preset.SetValueByHeader("Scan Type", "Single On"));
            Assert.True(preset.SetValueByHeader("Zoom", "250"));
            // An unreadable number is still accepted, and the value falls to 0 (asserted below).
            Assert.True(preset.SetValueByHeader("Contrast", "x"));
            Assert.True(preset.SetValueByHeader("Led 2 - Side", "on"));
            Assert.True(preset.SetValueByHeader("Led 3 - Top", "1"));
            Assert.True(preset.SetValueByHeader("Motor Spin", "TOP"));
            // This header is refused, so the call returns false.
            Assert.False(preset.SetValueByHeader("Exposure", "5"));

            Assert.Equal("single", preset.ScanType);
            // A zoom of 250 is expected to be capped at MAX_CAMERA_ZOOM.
            Assert.Equal(preset.MAX_CAMERA_ZOOM, preset.ZoomValue);
            Assert.Equal(0, preset.ContrastValue);
            Assert.True(preset.Led5Value);
            Assert.True(preset.Led2Value);
            // "on" turns Led2Value on, but "1" leaves Led3Value off, so only the word counts as
            // on.
            Assert.False(preset.Led3Value);
            Assert.Equal(ArduinoPlateType.Top, preset.ArduinoPlateToRotateValue);
        }

        [Fact]
        public void ScanSettingsPresetIsStoredAndFoundInSqlite()
        {
            // The apostrophe in the name checks that the generated SQL quotes text.
            var preset = new ScanSettingsModel("O'val", "All", "Single", "White") { ZoomValue = 40, Led1Value = true };
            string file = Path.Combine(Path.GetTempPath(), "presets_" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var con = new SQLiteConnection("Data Source=" + file))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "CREATE TABLE Presets " + ScanSettingsModel.GetSqlCreateWithKeysQuery(false);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "INSERT INTO Presets " + preset.GetSqlInsertQuery();
                        cmd.ExecuteNonQuery();
                        // The lookup model differs from the stored one only in letter case, yet
                        // the SELECT must still find the stored row.
                        cmd.CommandText = "SELECT Zoom, Led1Spark FROM Presets WHERE " + new ScanSettingsModel("O'val", "all", "single", "white").GetSqlSelectQuery();
                        using (var reader = cmd.ExecuteReader())
                        {
                            Assert.True(reader.Read());
                            Assert.Equal(40, Convert.ToInt32(reader["Zoom"]));
                            Assert.True(Convert.ToBoolean(reader["Led1Spark"]));
                            Assert.Equal(0, preset.ColorToneValue);
                        }
                        // This variant with keys is used for the table that takes INSERT OR
                        // REPLACE.
                        cmd.CommandText = "CREATE TABLE Saved " + ScanSettingsModel.GetSqlCreateWithKeysQuery(true);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "INSERT OR REPLACE INTO Saved " + preset.GetSqlInsertOrUpdateQuery();
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "SELECT Zoom FROM Saved";
                        Assert.Equal(40, Convert.ToInt32(cmd.ExecuteScalar()));
                    }
                }
            }
            finally
            {
                // Pooled SQLite connections can keep the file open, so the pools are cleared
                // before the file is deleted.
                SQLiteConnection.ClearAllPools();
                File.Delete(file);
            }
        }
    }
}
