/*
 * Builds the HTML viewer pages for one saved scan or for a pair of scans, and writes them into
 * that scan's folder under the local data path. Each builder starts from two embedded templates, a
 * full page (Resources.Scan) and an embed snippet. It fills their placeholders with URLs and with
 * script and stylesheet names chosen from the global storage settings. It gathers the scan's
 * display fields into a string dictionary and writes that as JSON into the page's {{scanParams}}
 * placeholder. Copies taken just before the front-view step form a B2C variant that differs only
 * in frontView and the {frontViewOption} markers. In local or show mode a stylesheet and script
 * are then written beside the pages, once per folder.
 */
using CyreRel.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Hosting;

namespace CyreRel
{
    /// <summary>
    /// Holds only static methods and no state of its own; every choice comes from Globals.settings,
    /// Globals.TorberioAPI and the scan records. Placeholders are filled with
    /// StringBuilder.Replace, which swaps every occurrence and silently does nothing when a
    /// placeholder is absent, so a branch that sets no value leaves the literal placeholder in the
    /// output.
    /// </summary>
    public class HtmlBuilder
    {
        /// <summary>
        /// Returns the full path of scanresult.html in local_path\data\scans\&lt;ScanID&gt;, after
        /// also writing embed.html there and, when B2C applies, the two B2C files. Existing files
        /// of the same name are overwritten.
        /// </summary>
        public static string BuildSingleScan(NewScan scanResult, HTMLtype htmlType)
        {
            Utils.LogInfo($@"HtmlBuilder/BuildCanonSingleScan: building HTML files for new Canon camera Scan: {scanResult.Name}");
            var templateHtml = new StringBuilder(Resources.Scan);
            var result = new StringBuilder(Resources.SingleEmbedTemplate100);
            var paramsPairs = new Dictionary<string, string>();

            // application_build is set to "1" in both builders, whatever the settings.
            paramsPairs["application_build"] = "1";

            if (!Globals.settings.loading_bar)
            {
                // Each occurrence of loaderBar in the full page gets a // prefix; this method
                // leaves the embed snippet unchanged, while BuildPair changes both templates.
                templateHtml.Replace("loaderBar", "//loaderBar");
            }

            // Cloud and external cloud both take the page URL from the scan's server path; when
            // neither those nor FTP is set, {metaUrl} stays in the page as is.
            if (Globals.settings.cloud_storage || Globals.settings.ExternalCloud)
            {
                templateHtml.Replace("{metaUrl}", WebUtility.HtmlEncode(scanResult.TorbeRioServerPath));
            }

            else if (Globals.settings.external_ftp)
            {
                // A non-blank public URL is preferred over the raw FTP address for links that
                // browsers will open.
                var ftpAddress = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;
                var metaUrl = string.Format(@"{0}/{1}{2}/{3}", ftpAddress, Globals.settings.ftp_Path.TrimStart('/'), Utils.FixSpecialChars(scanResult.Name).Trim(), "scanresult.html");

                templateHtml.Replace("{metaUrl}", WebUtility.HtmlEncode(metaUrl));
            }



            // Local and show modes point the page at relative file names, which CreateResources
            // writes into the same folder under the same condition; every other mode points at the
            // hosted source constants. Only the quoted default names match, so a template that
            // writes them another way keeps its original references.
            if (Globals.settings.showMode || Globals.settings.local_storage)
            {
                templateHtml.Replace("\"galrodor.js\"", "\"" + Globals.CANON_LOCAL_JS_NAME + "\"");
                templateHtml.Replace("\"style.css\"", "\"" + Globals.CANON_LOCAL_CSS_NAME + "\"");
            }
            else
            {
                templateHtml.Replace("\"galrodor.js\"", "\"" + Globals.CANON_TORBERIO_360_JS_SRC + "\"");
                templateHtml.Replace("\"style.css\"", "\"" + Globals.CANON_TORBERIO_360_CSS_SRC + "\"");
            }

            // The scan name is HTML-encoded because it goes into page markup rather than into the
            // JSON block.
            templateHtml.Replace("{metaScanName}", WebUtility.HtmlEncode(scanResult.Name));

            // Local and show modes use the relative normal frame of camera 1, while the remote
            // branches use its zoom frame. The cloud URL joins CompanyAWSFolder, the cleaned name,
            // "_" and ScanID. When no storage setting matches, the placeholder is left as it is.
            if (Globals.settings.showMode || Globals.settings.local_storage)
            {
                templateHtml.Replace("{metaFrontStoneImage}", "cam1/cam1_normal_001.jpg");
            }
            else if (Globals.settings.cloud_storage)
            {
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(@"https://scanuploads.example/" + Globals.settings.CompanyAWSFolder + "/" + Utils.FixSpecialChars(scanResult.Name) + "_" + scanResult.ScanID.ToString() + "/cam1/cam1_zoom_001.jpg"));
            }
            else if (Globals.settings.ExternalCloud)
            {
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(Globals.settings.ExternalCloudBasePath + Utils.FixSpecialChars(scanResult.Name) + "/cam1/cam1_zoom_001.jpg"));
            }
            else if (Globals.settings.external_ftp)
            {
                var ftpAddress = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;
                var imageSrc = string.Format(@"{0}/{1}{2}/{3}", ftpAddress, Globals.settings.ftp_Path.TrimStart('/'), Utils.FixSpecialChars(scanResult.Name).Trim(), "cam1/cam1_zoom_001.jpg");
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(imageSrc));
            }


            paramsPairs["showDet"] = (scanResult.CompanyDetalesAndLogo) ? "1" : "0";
            paramsPairs["logo"] = "";
            // Only the file name of the logo goes to the page, and only when the configured path
            // exists on this machine; otherwise logo stays empty.
            if (!string.IsNullOrWhiteSpace(Globals.settings.company_logo))
            {
                if (File.Exists(Globals.settings.company_logo))
                {
                    paramsPairs["logo"] = Path.GetFileName(Globals.settings.company_logo);
                }
            }


            // The value carries a literal &nbsp; entity, so the page has to insert it as markup
            // for it to show as a space.
            paramsPairs["company"] = (String.IsNullOrEmpty(Globals.settings.company_name)) ? "" : Globals.settings.company_name.Replace(" ", "&nbsp;");
            // The name is only checked on first_name, and last_name is appended after a space even
            // when it is empty, so "Ann" with no last name gives "Ann ".
            paramsPairs["contact"] = (String.IsNullOrEmpty(Globals.settings.first_name)) ? "" : Globals.settings.first_name + " " + Globals.settings.last_name;
            paramsPairs["phone"] = (String.IsNullOrEmpty(Globals.settings.phone_number)) ? "" : Globals.settings.phone_number;
            paramsPairs["email"] = (String.IsNullOrEmpty(Globals.settings.email)) ? "" : Globals.settings.email;
            var website = Globals.settings.website;
            if (!string.IsNullOrEmpty(website))
            {
                //add https as default to the full live link openning
                if (!website.StartsWith("http://") && !website.StartsWith("https://"))
                {
                    website = "https://" + website;
                }
                paramsPairs["web"] = website;
            }
            else
                paramsPairs["web"] = "";

            paramsPairs["frames"] = scanResult.NumOfFrames.ToString();
            // The frame rate comes from the global spinInterval setting, not from the scan.
            paramsPairs["fps"] = Globals.settings.spinInterval.ToString();
            // magnify and zoomEnabled are both the inverse of Zoom: a scan with Zoom true gets "0"
            // for each.
            paramsPairs["magnify"] = (scanResult.Zoom) ? "0" : "1";
            paramsPairs["zoomEnabled"] = (scanResult.Zoom) ? "0" : "1";
            // A trailing percent sign is removed, so "85%" gives "85"; a missing size value gives
            // "100".
            paramsPairs["zoomValue"] = (string.IsNullOrEmpty(scanResult.SizeValue)) ? "100" : scanResult.SizeValue.TrimEnd('%');
            // The match is exact and case-sensitive, so only "Jewelry" gives "1".
            paramsPairs["isJewelry"] = (scanResult.Item == "Jewelry") ? "1" : "0";
            paramsPairs["name"] = scanResult.Name;
            paramsPairs["shape"] = (String.IsNullOrEmpty(scanResult.Shape)) ? "" : scanResult.Shape;
            // The weight is trimmed and given a unit, so " 1.02 " gives "1.02 ct".
            paramsPairs["size"] = (String.IsNullOrEmpty(scanResult.Weight)) ? "" : scanResult.Weight.Trim() + " ct";
            paramsPairs["color"] = (String.IsNullOrEmpty(scanResult.Color)) ? "" : scanResult.Color.Trim();
            paramsPairs["clarity"] = (String.IsNullOrEmpty(scanResult.Clarity)) ? "" : scanResult.Clarity.Trim();
            paramsPairs["lab"] = (String.IsNullOrEmpty(scanResult.Lab)) ? "" : scanResult.Lab.Trim();
            paramsPairs["addInfo"] = (String.IsNullOrEmpty(scanResult.Comments)) ? "" : scanResult.Comments;
            paramsPairs["catagory"] = (String.IsNullOrEmpty(scanResult.Catagory)) ? "" : scanResult.Catagory;
            paramsPairs["setting"] = (String.IsNullOrEmpty(scanResult.Setting)) ? "" : scanResult.Setting;
            paramsPairs["metal"] = (String.IsNullOrEmpty(scanResult.Metal)) ? "" : scanResult.Metal;
            paramsPairs["ctw"] = (String.IsNullOrEmpty(scanResult.CTW)) ? "" : scanResult.CTW;
            paramsPairs["numofstones"] = (String.IsNullOrEmpty(scanResult.NumOfStones)) ? "" : scanResult.NumOfStones;
            paramsPairs["brand"] = (String.IsNullOrEmpty(scanResult.Brand)) ? "" : scanResult.Brand;
            paramsPairs["fronstone"] = (scanResult.FrontPic) ? "1" : "0";
            paramsPairs["backstone"] = (scanResult.BackPic) ? "1" : "0";
            paramsPairs["leftImage"] = (scanResult.LeftPic) ? "1" : "0";
            paramsPairs["rightImage"] = (scanResult.RightPic) ? "1" : "0";
            // A certificate shows only when a cert file is set and ShowCert is true. cert then
            // holds the web-safe form of that file's name, without its folder.
            paramsPairs["scert"] = (!String.IsNullOrEmpty(scanResult.certFile) && scanResult.ShowCert) ? "1" : "0";
            paramsPairs["cert"] = (paramsPairs["scert"] == "1") ? Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)) : "";
            paramsPairs["cert_num"] = (String.IsNullOrEmpty(scanResult.Cert_Number)) ? "" : scanResult.Cert_Number;

            // These grading fields are copied without an empty check, so null values reach the
            // JSON as null rather than "".
            paramsPairs["cut"] = scanResult.Cut;
            paramsPairs["polish"] = scanResult.Polish;
            paramsPairs["symmetry"] = scanResult.Symmetry;
            paramsPairs["fluorescence"] = scanResult.Fluorescence;
            paramsPairs["depth"] = scanResult.Depth;
            paramsPairs["table"] = scanResult.Table;
            paramsPairs["measurements"] = scanResult.Measurements;
            paramsPairs["culet"] = scanResult.Culet;
            paramsPairs["girdle"] = scanResult.Girdle;
            paramsPairs["ct"] = scanResult.Ct;
            paramsPairs["rap"] = (String.IsNullOrEmpty(scanResult.RAP)) ? "" : scanResult.RAP;
            paramsPairs["type"] = (String.IsNullOrEmpty(scanResult.Stype)) ? "" : scanResult.Stype;

            // The copies are taken after every shared field is set and before the front-view step,
            // so the normal and B2C outputs differ only in frontView and the frontViewOption
            // markers. The dictionary copy and the new builders are separate from the originals,
            // so later replacements don't cross between them.
            var B2CparamsPairs = new Dictionary<string, string>(paramsPairs);
            var B2Ctemplate = new StringBuilder(templateHtml.ToString());
            var B2Cresult = new StringBuilder(result.ToString());

            // With duplication on, the normal output always hides the front view and the B2C
            // output always shows it, whatever GTG is.
            if (Globals.TorberioAPI.GetFeatures(Features.B2CDuplicate, true))
            {//if Tenant has global B2C Automatic duplication flag, duplicate all scans 
                paramsPairs["frontView"] = "0";
                B2CparamsPairs["frontView"] = "1";
                result.Replace("{frontViewOption}", "//");
                B2Cresult.Replace("{frontViewOption}", "");
            }
            else
            {
                // Without duplication GTG alone decides the front view, for the B2C variant as
                // for the normal one.
                B2CparamsPairs["frontView"] = (scanResult.GTG) ? "1" : "0";
                // An empty replacement keeps the marked line active; "//" turns it into a script
                // comment.
                B2Cresult.Replace("{frontViewOption}", (scanResult.GTG) ? "" : "//");
                if (scanResult.GTG)
                {//if scan is a GTG scan, add front stone 360 view
                    paramsPairs["frontView"] = "1";
                    result.Replace("{frontViewOption}", "");
                }
                else
                {
                    paramsPairs["frontView"] = "0";
                    result.Replace("{frontViewOption}", "//");
                }
            }

            // The JSON goes in last, once frontView is final. Only the full pages get it; the
            // embed snippets only receive the frontViewOption marker.
            templateHtml.Replace("{{scanParams}}", SerializeScanParams(paramsPairs));
            B2Ctemplate.Replace("{{scanParams}}", SerializeScanParams(B2CparamsPairs));

            // composing the files path and save it
            string scanResultFolder = Globals.local_path + "\\data\\scans\\" + scanResult.ScanID.ToString();
            // The folder is keyed by ScanID, so rebuilding the same scan overwrites the same
            // files.
            string scanresultPath = scanResultFolder + "\\scanresult.html";


            //check if scan folder is exist or create one
            if (!Directory.Exists(scanResultFolder))
            {
                // CreateDirectory also creates any missing parent folders such as data\scans.
                Directory.CreateDirectory(scanResultFolder);
            }

            // save the html result on the folder path
            using (var file = new StreamWriter(scanresultPath))
            {
                // StreamWriter on a path creates or truncates the file and writes UTF-8 without a
                // byte-order mark.
                file.Write(templateHtml.ToString());
            }
            using (var file = new StreamWriter(scanResultFolder + "\\embed.html"))
            {
                file.Write(result.ToString());
            }

            // B2C files are written when the tenant duplication feature or the scan's own B2C flag
            // is set; otherwise B2C files left from an earlier build stay unchanged.
            if (Globals.TorberioAPI.GetFeatures(Features.B2CDuplicate, true) || scanResult.B2C)
            {
                Utils.LogInfo($@"HtmlBuilder/BuildSingleScan: this scan is B2C link | creating _b2c htmls");
                var B2CscanresultPath = scanResultFolder + "\\scanresultB2C.html";
                var B2CscanresultEmbedPath = scanResultFolder + "\\embedB2C.html";

                using (var file = new StreamWriter(B2CscanresultPath))
                {
                    file.Write(B2Ctemplate.ToString());
                }
                using (var file = new StreamWriter(B2CscanresultEmbedPath))
                {
                    file.Write(B2Cresult.ToString());
                }

            }

            //create css and js resources
            CreateResources(scanResultFolder);


            Utils.LogInfo($@"HtmlBuilder /BuildSingleScan: scanresultPath={scanresultPath}");
            // The caller gets the full page path, not the folder; embed.html and any B2C files lie
            // beside it.
            return scanresultPath;
        }

        /// <summary>
        /// Looks up the two member scans, builds one page and embed covering both, and writes them
        /// like BuildSingleScan. Returns null before anything is written when either member cannot
        /// be found. The pair record supplies frames, zoom, GTG, B2C and ScanID, and the members
        /// supply the stone details.
        /// </summary>
        public static string BuildPair(NewScan scanResult, HTMLtype htmlType)
        {
            NewScan scan1 = null, scan2 = null;

            //get met details from sqlite db
            if ((htmlType == HTMLtype.FTP || htmlType == HTMLtype.ExternalCloud || htmlType == HTMLtype.local) && scanResult.savedAWS) //for local and FTP SCANS, the pair was bulit using cloud sceans
            {
                // With savedAWS set, local, FTP and external-cloud pairs are looked up by server
                // ID. Unsaved local pairs use local IDs and unsaved FTP pairs use FTP IDs, while
                // every other case falls through to the server ID lookup.
                scan1 = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                scan2 = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
            }
            else if (htmlType == HTMLtype.local)
            {
                scan1 = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan1No.ToString());
                scan2 = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan2No.ToString());
            }
            else if (htmlType == HTMLtype.FTP)  //for LAN2/ Chian server
            {
                scan1 = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan1No.ToString());
                scan2 = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan2No.ToString());
            }
            else //torberio server/ AWS
            {
                //AWS is beingused for the new IDs
                scan1 = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                scan2 = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
            }


            if (scan1 == null || scan2 == null)
            {
                // Callers must handle a null result, which means no files were produced for this
                // pair.
                return null;
            }

            // This changes the caller's object: members named "A" and "B" make it "Pair-A+B", and
            // that cleaned name then goes into the cloud, external-cloud and FTP URLs below.
            scanResult.Name = @"Pair-" + scan1.Name + "+" + scan2.Name;

            Utils.LogInfo($@"HtmlBuilder/BuildPair: building HTML files for {scanResult.Name}");
            var templateHtml = new StringBuilder(Resources.Scan);
            var result = new StringBuilder(Resources.PairEmbedTemplate);

            var paramsPairs = new Dictionary<string, string>();

            // isPair is only added here; single-scan JSON has no such key.
            paramsPairs["isPair"] = "1";
            paramsPairs["application_build"] = "1";

            if (!Globals.settings.loading_bar)
            {
                templateHtml.Replace("loaderBar", "//loaderBar");
                // Unlike the single build, the embed template also has its loader lines commented
                // out.
                result.Replace("loaderBar", "//loaderBar");
            }

            if (Globals.settings.cloud_storage || Globals.settings.ExternalCloud)
            {
                // Both cloud modes build the page URL from ExternalCloudBasePath, the cleaned pair
                // name and "/scanresult.html", rather than from a server path.
                templateHtml.Replace("{metaUrl}", WebUtility.HtmlEncode(Globals.settings.ExternalCloudBasePath + Utils.FixSpecialChars(scanResult.Name) + "/scanresult.html"));
            }
            else if (Globals.settings.external_ftp)
            {
                var ftpAddress = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;
                var metaUrl = string.Format(@"{0}/{1}{2}/{3}", ftpAddress, Globals.settings.ftp_Path.TrimStart('/'), Utils.FixSpecialChars(scanResult.Name).Trim(), "scanresult.html");

                templateHtml.Replace("{metaUrl}", WebUtility.HtmlEncode(metaUrl));
            }

            // The visible title joins the member names with " + ", so "A" and "B" give "A + B"
            // rather than the "Pair-A+B" record name.
            templateHtml.Replace("{metaScanName}", WebUtility.HtmlEncode(scan1.Name + " + " + scan2.Name));

            if (Globals.settings.showMode || Globals.settings.local_storage)
            {
                templateHtml.Replace("\"galrodor.js\"", "\"" + Globals.CANON_LOCAL_JS_NAME + "\"");
                templateHtml.Replace("\"style.css\"", "\"" + Globals.CANON_LOCAL_CSS_NAME + "\"");
            }
            else
            {
                templateHtml.Replace("\"galrodor.js\"", "\"" + Globals.CANON_TORBERIO_360_JS_SRC + "\"");
                templateHtml.Replace("\"style.css\"", "\"" + Globals.CANON_TORBERIO_360_CSS_SRC + "\"");
            }

            if (Globals.settings.showMode || Globals.settings.local_storage)
            {
                templateHtml.Replace("{metaFrontStoneImage}", "cam1/cam1_normal_001.jpg");
            }
            else if (Globals.settings.cloud_storage)
            {
                // The image URL uses the pair's name and ScanID, so it points at camera 1 in the
                // pair's own cloud folder.
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(@"https://scanuploads.example/" + Globals.settings.CompanyAWSFolder + "/" + Utils.FixSpecialChars(scanResult.Name) + "_" + scanResult.ScanID.ToString() + "/cam1/cam1_zoom_001.jpg"));
            }
            else if (Globals.settings.ExternalCloud)
            {
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(Globals.settings.ExternalCloudBasePath + Utils.FixSpecialChars(scanResult.Name) + "/cam1/cam1_zoom_001.jpg"));
            }
            else if (Globals.settings.external_ftp)
            {
                var ftpAddress = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;
                var imageSrc = string.Format(@"{0}/{1}{2}/{3}", ftpAddress, Globals.settings.ftp_Path.TrimStart('/'), Utils.FixSpecialChars(scanResult.Name).Trim(), "cam1/cam1_zoom_001.jpg");
                templateHtml.Replace("{metaFrontStoneImage}", WebUtility.HtmlEncode(imageSrc));
            }


            paramsPairs["showDet"] = (scanResult.CompanyDetalesAndLogo) ? "1" : "0";
            paramsPairs["logo"] = "";
            if (!string.IsNullOrWhiteSpace(Globals.settings.company_logo))
            {
                if (File.Exists(Globals.settings.company_logo))
                {
                    paramsPairs["logo"] = Path.GetFileName(Globals.settings.company_logo);
                }
            }
            paramsPairs["company"] = (String.IsNullOrEmpty(Globals.settings.company_name)) ? "" : Globals.settings.company_name.Replace(" ", "&nbsp;");
            paramsPairs["contact"] = (String.IsNullOrEmpty(Globals.settings.first_name)) ? "" : Globals.settings.first_name + " " + Globals.settings.last_name;
            paramsPairs["phone"] = (String.IsNullOrEmpty(Globals.settings.phone_number)) ? "" : Globals.settings.phone_number;
            paramsPairs["email"] = (String.IsNullOrEmpty(Globals.settings.email)) ? "" : Globals.settings.email;
            var website = Globals.settings.website;
            if (!string.IsNullOrEmpty(website))
            {
                //add https as default to the full live link openning
                if (!website.StartsWith("http://") && !website.StartsWith("https://"))
                {
                    website = "https://" + website;
                }
                paramsPairs["web"] = website;
            }
            else
                paramsPairs["web"] = "";
            // Frames, zoom and jewelry flags come from the pair record, while the stone fields
            // below come from the members.
            paramsPairs["frames"] = scanResult.NumOfFrames.ToString();
            paramsPairs["fps"] = Globals.settings.spinInterval.ToString();
            paramsPairs["magnify"] = (scanResult.Zoom) ? "0" : "1";
            paramsPairs["zoomEnabled"] = (scanResult.Zoom) ? "0" : "1";
            paramsPairs["zoomValue"] = (string.IsNullOrEmpty(scanResult.SizeValue)) ? "100" : scanResult.SizeValue.TrimEnd('%');
            paramsPairs["isJewelry"] = (scanResult.Item == "Jewelry") ? "1" : "0";
            // The first stone uses the same unsuffixed keys as a single scan.
            paramsPairs["name"] = scan1.Name;
            paramsPairs["shape"] = (String.IsNullOrEmpty(scan1.Shape)) ? "" : scan1.Shape;
            paramsPairs["size"] = (String.IsNullOrEmpty(scan1.Weight)) ? "" : scan1.Weight.Trim() + " ct";
            paramsPairs["color"] = (String.IsNullOrEmpty(scan1.Color)) ? "" : scan1.Color.Trim();
            paramsPairs["clarity"] = (String.IsNullOrEmpty(scan1.Clarity)) ? "" : scan1.Clarity.Trim();
            paramsPairs["lab"] = (String.IsNullOrEmpty(scan1.Lab)) ? "" : scan1.Lab.Trim();
            paramsPairs["addInfo"] = (String.IsNullOrEmpty(scan1.Comments)) ? "" : scan1.Comments;
            paramsPairs["catagory"] = (String.IsNullOrEmpty(scan1.Catagory)) ? "" : scan1.Catagory;
            paramsPairs["setting"] = (String.IsNullOrEmpty(scan1.Setting)) ? "" : scan1.Setting;
            paramsPairs["metal"] = (String.IsNullOrEmpty(scan1.Metal)) ? "" : scan1.Metal;
            paramsPairs["ctw"] = (String.IsNullOrEmpty(scan1.CTW)) ? "" : scan1.CTW;
            paramsPairs["numofstones"] = (String.IsNullOrEmpty(scan1.NumOfStones)) ? "" : scan1.NumOfStones;
            paramsPairs["brand"] = (String.IsNullOrEmpty(scan1.Brand)) ? "" : scan1.Brand;
            paramsPairs["fronstone"] = (scan1.FrontPic) ? "1" : "0";
            paramsPairs["backstone"] = (scan1.BackPic) ? "1" : "0";
            paramsPairs["leftImage"] = (scan1.LeftPic) ? "1" : "0";
            paramsPairs["rightImage"] = (scan1.RightPic) ? "1" : "0";
            paramsPairs["scert"] = (!String.IsNullOrEmpty(scan1.certFile) && scan1.ShowCert) ? "1" : "0";
            // Here the certificate value comes from certLink rather than the file name, with
            // doubled forward slashes collapsed and backslashes turned forward; for example
            // "certs\x.pdf" gives "certs/x.pdf".
            paramsPairs["cert"] = (paramsPairs["scert"] == "1") ? scan1.certLink.Replace(@"//", @"/").Replace(@"\", @"/") : "";
            paramsPairs["cert_num"] = (String.IsNullOrEmpty(scan1.Cert_Number)) ? "" : scan1.Cert_Number;
            paramsPairs["cut"] = scan1.Cut;
            paramsPairs["polish"] = scan1.Polish;
            paramsPairs["symmetry"] = scan1.Symmetry;
            paramsPairs["fluorescence"] = scan1.Fluorescence;
            paramsPairs["depth"] = scan1.Depth;
            paramsPairs["table"] = scan1.Table;
            paramsPairs["measurements"] = scan1.Measurements;
            paramsPairs["culet"] = scan1.Culet;
            paramsPairs["girdle"] = scan1.Girdle;
            paramsPairs["ct"] = scan1.Ct;
            paramsPairs["rap"] = (String.IsNullOrEmpty(scan1.RAP)) ? "" : scan1.RAP;
            paramsPairs["type"] = (String.IsNullOrEmpty(scan1.Stype)) ? "" : scan1.Stype;

            // The second stone's fields carry a 2S suffix (its table value goes under Stable2S).
            // scanId2S is the member's Id, and no picture-side flags are sent for this stone.
            paramsPairs["scanId2S"] = scan2.Id.ToString();
            paramsPairs["name2S"] = scan2.Name;
            paramsPairs["shape2S"] = (String.IsNullOrEmpty(scan2.Shape)) ? "" : scan2.Shape;
            paramsPairs["size2S"] = (String.IsNullOrEmpty(scan2.Weight)) ? "" : scan2.Weight.Trim() + " ct";
            paramsPairs["color2S"] = (String.IsNullOrEmpty(scan2.Color)) ? "" : scan2.Color.Trim();
            paramsPairs["clarity2S"] = (String.IsNullOrEmpty(scan2.Clarity)) ? "" : scan2.Clarity.Trim();
            paramsPairs["lab2S"] = (String.IsNullOrEmpty(scan2.Lab)) ? "" : scan2.Lab.Trim();
            paramsPairs["addInfo2S"] = (String.IsNullOrEmpty(scan2.Comments)) ? "" : scan2.Comments;
            paramsPairs["catagory2S"] = (String.IsNullOrEmpty(scan2.Catagory)) ? "" : scan2.Catagory;
            paramsPairs["setting2S"] = (String.IsNullOrEmpty(scan2.Setting)) ? "" : scan2.Setting;
            paramsPairs["metal2S"] = (String.IsNullOrEmpty(scan2.Metal)) ? "" : scan2.Metal;
            paramsPairs["ctw2S"] = (String.IsNullOrEmpty(scan2.CTW)) ? "" : scan2.CTW;
            paramsPairs["numofstones2S"] = (String.IsNullOrEmpty(scan2.NumOfStones)) ? "" : scan2.NumOfStones;
            paramsPairs["brand2S"] = (String.IsNullOrEmpty(scan2.Brand)) ? "" : scan2.Brand;
            paramsPairs["scert2S"] = (!String.IsNullOrEmpty(scan2.certFile) && scan2.ShowCert) ? "1" : "0";
            paramsPairs["cert2S"] = (paramsPairs["scert2S"] == "1") ? scan2.certLink.Replace(@"//", @"/").Replace(@"\", @"/") : "";
            paramsPairs["cert_num2S"] = (String.IsNullOrEmpty(scan2.Cert_Number)) ? "" : scan2.Cert_Number;
            paramsPairs["cut2S"] = scan2.Cut;
            paramsPairs["polish2S"] = scan2.Polish;
            paramsPairs["symmetry2S"] = scan2.Symmetry;
            paramsPairs["fluorescence2S"] = scan2.Fluorescence;
            paramsPairs["depth2S"] = scan2.Depth;
            paramsPairs["Stable2S"] = scan2.Table;
            paramsPairs["measurements2S"] = scan2.Measurements;
            paramsPairs["culet2S"] = scan2.Culet;
            paramsPairs["girdle2S"] = scan2.Girdle;
            paramsPairs["ct2S"] = scan2.Ct;
            paramsPairs["rap2S"] = (String.IsNullOrEmpty(scan2.RAP)) ? "" : scan2.RAP;
            paramsPairs["type2S"] = (String.IsNullOrEmpty(scan2.Stype)) ? "" : scan2.Stype;


            // As in the single build, the copies are taken before the front-view step, so only
            // frontView and the two markers differ between the variants.
            var B2CparamsPairs = new Dictionary<string, string>(paramsPairs);
            var B2Ctemplate = new StringBuilder(templateHtml.ToString());
            var B2Cresult = new StringBuilder(result.ToString());


            // The embed has one marker per stone, and both markers are always switched together.
            if (Globals.TorberioAPI.GetFeatures(Features.B2CDuplicate, true))
            {//if Tenant has global B2C Automatic duplication flag, duplicate all scans 
                paramsPairs["frontView"] = "0";
                B2CparamsPairs["frontView"] = "1";
                result.Replace("{frontViewOption-1}", "//");
                B2Cresult.Replace("{frontViewOption-1}", "");
                result.Replace("{frontViewOption-2}", "//");
                B2Cresult.Replace("{frontViewOption-2}", "");
            }
            else
            {
                // Without duplication the B2C variant follows the GTG flag of the pair record, not
                // the flags of its members.
                B2CparamsPairs["frontView"] = (scanResult.GTG) ? "1" : "0";
                B2Cresult.Replace("{frontViewOption-1}", (scanResult.GTG) ? "" : "//");
                B2Cresult.Replace("{frontViewOption-2}", (scanResult.GTG) ? "" : "//");
                if (scanResult.GTG)
                {//if scan is a GTG scan, add front stone 360 view
                    paramsPairs["frontView"] = "1";
                    result.Replace("{frontViewOption-1}", "");
                    result.Replace("{frontViewOption-2}", "");
                }
                else
                {
                    paramsPairs["frontView"] = "0";
                    result.Replace("{frontViewOption-1}", "//");
                    result.Replace("{frontViewOption-2}", "//");
                }
            }


            templateHtml.Replace("{{scanParams}}", SerializeScanParams(paramsPairs));
            B2Ctemplate.Replace("{{scanParams}}", SerializeScanParams(B2CparamsPairs));

            // composing the files path and save it
            var scanResultFolder = Globals.local_path + "\\data\\scans\\" + scanResult.ScanID.ToString();
            string scanresultPath = scanResultFolder + "\\scanresult.html";
            string scanresultEmbedPath = scanResultFolder + "\\embed.html";


            //check if scan folder is exist or create one.
            if (!Directory.Exists(scanResultFolder))
            {
                Directory.CreateDirectory(scanResultFolder);
            }

            // save the html result on the folder path
            using (var file = new StreamWriter(scanresultPath))
            {
                file.Write(templateHtml.ToString());
            }
            using (var file = new StreamWriter(scanresultEmbedPath))
            {
                file.Write(result.ToString());
            }

            if (Globals.TorberioAPI.GetFeatures(Features.B2CDuplicate, true) || scanResult.B2C)
            {
                Utils.LogInfo($@"HtmlBuilder/BuildPair: B2C automatic duplicate enabled | creating B2C htmls");
                // These paths resolve to the same folder as scanResultFolder, which already exists
                // at this point.
                var B2CscanresultPath = Globals.local_path + "\\data\\scans\\" + scanResult.ScanID.ToString() + "\\scanresultB2C.html";
                var B2CscanresultEmbedPath = Globals.local_path + "\\data\\scans\\" + scanResult.ScanID.ToString() + "\\embedB2C.html";

                using (var file = new StreamWriter(B2CscanresultPath))
                {
                    file.Write(B2Ctemplate.ToString());
                }
                using (var file = new StreamWriter(B2CscanresultEmbedPath))
                {
                    file.Write(B2Cresult.ToString());
                }
            }

            //create css and js resources
            CreateResources(scanResultFolder);

            Utils.LogInfo($@"HtmlBuilder/BuildPair: scanresultPath={scanresultPath} | scanresultEmbedPath={scanresultEmbedPath}");
            return scanresultPath;
        }

        private static string SerializeScanParams(Dictionary<string, string> parameters)
        {
            return JsonConvert.SerializeObject(parameters, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
        }

        /// <summary>
        /// The condition matches the one that put the local script and stylesheet names into the
        /// page, so those names exist beside scanresult.html.
        /// </summary>
        private static void CreateResources(string PathBase)
        {
            if (Globals.settings.local_storage || Globals.settings.showMode)
            {//if local storage selected, copy torberio.js and torberio style.css to scan folder
                CopyLocalCssFile(PathBase);
                CopyLocalJsFile(PathBase);
            }
        }

        /// <summary>
        /// An existing stylesheet is kept, so the embedded resource is written only once per
        /// folder, and later changes to it don't reach folders that already have the file.
        /// </summary>
        private static void CopyLocalCssFile(string PathBase)
        {
            var cssPath = PathBase + "\\" + Globals.CANON_LOCAL_CSS_NAME;
            if (File.Exists(cssPath))
            {
                return;
            }

            using (var file = new StreamWriter(cssPath))
            {
                file.Write(Resources.GalroDor2023Style);
            }
        }

        /// <summary>
        /// Like the stylesheet, an existing script file is never rewritten.
        /// </summary>
        private static void CopyLocalJsFile(string PathBase)
        {
            var jsPath = PathBase + "\\" + Globals.CANON_LOCAL_JS_NAME;
            if (File.Exists(jsPath))
            {
                return;
            }
            using (var file = new StreamWriter(jsPath))
            {
                file.Write(Resources.galrodor_min);
            }
        }
    }
}
