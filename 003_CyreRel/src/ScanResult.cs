/*
 * Keeps a scan's storage flags and paths and builds its links from them. ScanLink picks one path
 * by which storage flags are set and turns backslashes into slashes. BuildScanPath and getB2CLink
 * rewrite that path into embed or B2C page links. getVideoLinkByType picks a path by service type
 * instead and points it at the video.
 */
using System;

namespace CyreRel
{
    /// <summary>
    /// The scan record used before NewScan. It keeps the paths a scan was saved under and the
    /// details of its stone; links are built from those paths only.
    /// </summary>
    [Serializable]
    public class ScanResult
    {
        public Guid ScanID { get; set; } = Guid.NewGuid();
        public ScanType scanType { get; set; }
        public DateTime scanDate { get; set; } = DateTime.Now;
        public ScanData scan1 { get; set; } = new ScanData();

        public bool savedAWS { get; set; }
        public bool SavedExternalAws { get; set; }
        public bool savedFTP { get; set; }
        public bool savedLocal { get; set; }

        public string DiaCamServerPath { get; set; }
        public string AWSPath { get; set; }
        public string AwsFolder { get; set; }
        public string FTPPath { get; set; }
        public string CustomFtpPath { get; set; }
        public string localPath { get; set; }
        public bool NoCounter { get; set; }

        public int SydelorDiamondID { get; set; }
        public bool UploadToSydelor { get; set; }
        public string SydelorLogo { get; set; }

        public int pair_scan1No { get; set; }
        public int pair_scan2No { get; set; }
        public int pair_scan1_rapnet_videoID { get; set; }
        public int pair_scan2_rapnet_videoID { get; set; }

        /// <summary>
        /// The page link of the first storage the scan was saved to: the DiaCam server link, then
        /// AWS, FTP and the local copy.
        /// </summary>
        private string ScanLink()
        {
            string url = null;
            // The DiaCam server link is used only when an AWS flag is set; with no flag set at
            // all, url stays null.
            if ((savedAWS || SavedExternalAws) && !String.IsNullOrEmpty(DiaCamServerPath))
                url = DiaCamServerPath;
            else if (savedAWS || SavedExternalAws)
                url = AWSPath;
            else if (savedFTP)
                url = FTPPath;
            else if (savedLocal)
                url = localPath;
            // A null url gives "", so the callers' Replace and EndsWith calls never see null;
            // "C:\scans\a\scanresult.html" becomes "C:/scans/a/scanresult.html".
            return (url ?? "").Replace(@"\", "/");
        }

        /// <summary>
        /// The embed page of the scan, as NewScan.getLinkByType builds it.
        /// </summary>
        public string BuildScanPath()
        {
            // Example: ".../scan/abc" becomes ".../scan/embed/abc"; a link holding neither pattern
            // comes back unchanged.
            return ScanLink().Replace("/scan/", "/scan/embed/").Replace("scanresult.html", "embed.html");
        }

        public string getB2CLink(bool embed = false)
        {
            string url = ScanLink();
            // Only savedAWS, not SavedExternalAws, takes this folder-style branch, and only when
            // the link is not an .html page.
            if (savedAWS && !url.EndsWith(".html"))
            {
                // Example: ".../scan/abc" gives ".../scan/abc/B2C", or ".../scan/embedB2C/abc"
                // when embed is true.
                return embed ? url.Replace("/scan/", "/scan/embedB2C/") : url + "/B2C";
            }
            return url.Replace("scanresult.html", embed ? "embedB2C.html" : "scanresultB2C.html");
        }

        public string getVideoLinkByType(GalrodorAPI.ServiceType type)
        {
            string url;
            switch (type)
            {
                case GalrodorAPI.ServiceType.AWS:
                    // AWS returns early, appending "/video" to the whole link rather than
                    // replacing its last segment.
                    url = String.IsNullOrEmpty(DiaCamServerPath) ? AWSPath : DiaCamServerPath;
                    return String.IsNullOrEmpty(url) ? "" : url + "/video";
                case GalrodorAPI.ServiceType.ExternalAWS:
                    url = AWSPath;
                    break;
                case GalrodorAPI.ServiceType.FTP:
                    url = FTPPath;
                    break;
                case GalrodorAPI.ServiceType.Local:
                    url = localPath;
                    break;
                default:
                    url = ScanLink();
                    break;
            }
            if (String.IsNullOrEmpty(url))
                return "";
            url = url.Replace(@"\", "/");
            // Keeps everything up to the last slash: "x/y/scanresult.html" gives "x/y/video.mp4";
            // with no slash, LastIndexOf gives -1, so the result is just "video.mp4".
            return url.Substring(0, url.LastIndexOf("/") + 1) + "video.mp4";
        }
    }
}
