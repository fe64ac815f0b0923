using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net.Mail;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CyreRel;
using ScansTable.ViewModels;
using System.Collections;
using System.Windows.Navigation;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for EmailScans.xaml
    /// </summary>
    public partial class EmailScans : Window
    {
        #region Properties
        /// <summary>
        /// Set to true only for the duration of each body regeneration and reset to false right
        /// after it.
        /// </summary>
        private bool CanNav = false;
        string To { get; set; }
        string ReplyTo { get; set; }
        List<ScanResult> ScanList { get; set; }

        /// <summary>
        /// Recipient addresses in the order they were added; nothing here stops the same address
        /// from being added twice. RemoveEmail takes out the first match only.
        /// </summary>
        List<string> emails { get; set; }
        /// <summary>
        /// Read-only pass-through to the view model's list, so bindings and AutoGenerateEmailBody
        /// see the same scans.
        /// </summary>
        public List<NewScan> NewScanList
        {
            get { return model.NewScanList; }
        }
        private string _Text;
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                this._Text = value;
            }
        }
        /// <summary>
        /// Replaced on every regeneration by a new list that nothing fills, and handed to
        /// Mail.SendScan when sending.
        /// </summary>
        public List<string> AttachmentList { get; set; }
        public static Paragraph paragraph = new Paragraph();
        /// <summary>
        /// Holds the most recently generated body. btnSend_Click reads it directly, so the email
        /// carries whatever the last regeneration produced, not a fresh build.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        public EmailScansViewModel model = new EmailScansViewModel();
        /// <summary>
        /// Cache of image metadata keyed by link, kept for the life of the window, so regenerating
        /// the body after each checkbox change does not fetch the same URL again. The ContainsKey
        /// guard keeps Hashtable.Add from throwing on a repeated key.
        /// </summary>
        Hashtable ScanMetaHash = new Hashtable();
        #endregion


        /// <summary>
        /// DataContext is the window itself, so the XAML binds to this class's properties. emails
        /// is created here, before any key or click handler can add to it.
        /// </summary>
        public EmailScans()
        {
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            DataContext = this;
            emails = new List<string>();
            tbTo.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Rebuilds the whole body from scratch on each call: sb is replaced first, then one block
        /// is appended per scan, with separators between scans. Callers are Window_Loaded and the
        /// checkbox and selection handlers. The result is pushed to the browser control and to
        /// model.HtmlToDisplay.
        /// </summary>
        public void AutoGenerateEmailBody()
        {
            sb = new StringBuilder();
            NewScan lastscan = null;
            List<string> attachmentList = new List<string>();
            // One-based position of the current scan, used at the end of the loop to put a
            // separator after every scan except the last. With 3 scans, separators follow scans 1
            // and 2.
            int count = 0;


            foreach (var scanResult in model.NewScanList)
            {
                count++;
                // Counts the checked options among interactive link, MP4 and embed. The B2C box is
                // not counted, so with only B2C checked the count is 0 and the scan takes the
                // compact layout in the else branch.
                int atLeast = 0;

                
                if (interactiveLinkCb.IsChecked == true) { atLeast++; }
                if (mp4Cb.IsChecked == true) { atLeast++; }
                if (embedCb.IsChecked == true) { atLeast++; }
                if (atLeast >= 1)
                {
                    // Declared inside the loop, so it is 0 again for each scan, and the title test
                    // below is true for every scan.
                    int ScanCount = 0;
                    // The storage flags are tried in the order AWS, external AWS, FTP, local, and
                    // only the first set flag produces output. A scan with none of these flags
                    // adds nothing to the body in this arm.
                    if (scanResult.savedAWS)
                    {
                        // Overwritten with the AWS embed link before the embed check reads it.
                        string embedLocation = "asdasd";
                        string b2cEmbedLocation = scanResult.SpacialLink(ScanStorage.Aws, "embedb2c", false); ;
                        // Only '<' and '>' are escaped, so the embed snippet appears in the mail
                        // as readable text instead of being rendered as an iframe.
                        string b2cEmbedCode = scanResult.SpacialLink(ScanStorage.Aws, "embedb2cCode", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        string scanLocation = null;
                        string baseURL = "";
                        scanLocation = scanResult.Link;


                        baseURL = scanResult.thumbnailLink();
                        // Each scan block is two columns: a 40x30 thumbnail floated left, and a
                        // text column with a 48px left margin so its lines sit beside the image.
                        // The block's two divs are closed after its link lines.
                        string imageMeta = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", baseURL);
                        string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + imageMeta + "</div><div style=\"margin-left: 48px;\">";
                        sb.AppendLine(divTable);
                        sb.Append(WrapText("", "#000000"));
                        embedLocation = scanResult.SpacialLink(ScanStorage.Aws, "embed", false);

                        string embedCode = scanResult.SpacialLink(ScanStorage.Aws, "embedCode", false).Replace("<", "&lt;").Replace(">", "&gt;");

                        if (ScanCount == 0)
                        {
                            sb.Append(WrapText("", "#000000"));
                            // Passing an empty color selects WrapText's branch without a color
                            // attribute, so the title keeps the default text color.
                            sb.AppendLine(WrapText(scanResult.Name + " - " + scanResult.getDetails, "", true));
                        }
                        if (interactiveLinkCb.IsChecked == true)
                        {
                            // Every link line starts with a line break and a bold green label,
                            // followed by the URL as both the href and the visible text.
                            sb.AppendLine("<br/>" + WrapText("360 View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanLocation)));
                        }
                        // The side-to-side link needs both the checkbox and the scan's own B2C
                        // flag.
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            sb.AppendLine("<br/>" + WrapText("Side-to-Side View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Aws, "b2c", false))));
                        }
                        if (mp4Cb.IsChecked == true && scanResult.IsVideoCreated)
                        {
                            sb.AppendLine("<br/>" + WrapText("MP4 Video - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Aws, "video", false))));
                        }
                        // The embed line is written only when an embed link exists for this
                        // storage.
                        if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedLocation))
                        {
                            sb.AppendLine("<br/>" + WrapText("Embed code - ", "#008040", true) + WrapText(embedCode, "#000000"));
                        }
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(b2cEmbedLocation))
                            {
                                sb.AppendLine("<br/>" + WrapText("Side-to-Side Embed code - ", "#008040", true) + WrapText(b2cEmbedCode, "#000000"));
                            }
                        }
                        sb.AppendLine("</div></div>");
                        ScanCount += 1;
                    }
                    else if (scanResult.SavedExternalAws)
                    {

                        string embedLocation = "";
                        string link = null;
                        string b2cLink = null;
                        string baseURL = "";

                        // With a null kind, this returns the plain scan link for external AWS
                        // storage. That link is also used below as the 360 View URL.
                        link = scanResult.SpacialLink(ScanStorage.ExternalAws, null, false);

                        baseURL = scanResult.thumbnailLink();
                        string imageMeta = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", baseURL);
                        string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + imageMeta + "</div><div style=\"margin-left: 48px;\">";
                        sb.AppendLine(divTable);
                        sb.Append(WrapText("", "#000000"));
                        // b2cLink starts as null, and string concatenation treats null as empty,
                        // so this leaves b2cLink equal to link.
                        b2cLink += link;

                        embedLocation = scanResult.SpacialLink(ScanStorage.ExternalAws, "embed", false);
                        if (string.IsNullOrEmpty(embedLocation))
                        {
                            // Fallback derived from the scan page's address, for example
                            // ".../scanresult.html" becomes ".../embed.html". It only decides
                            // whether the embed line is shown.
                            embedLocation = scanResult.Link.Replace("scanresult.html", "embed.html");
                        }
                        string embedCode = scanResult.SpacialLink(ScanStorage.ExternalAws, "embedCode", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        if (ScanCount == 0)
                        {
                            sb.Append(WrapText("", "#000000"));
                            sb.AppendLine(WrapText("<b>" + scanResult.Name + " - " + scanResult.getDetails + "</b>"));
                        }
                        if (interactiveLinkCb.IsChecked == true)
                        {
                            sb.AppendLine("<br/>" + WrapText(" 360 View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", b2cLink)));
                        }
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            sb.AppendLine("<br/>" + WrapText(" Side-to-Side View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.ExternalAws, "b2c", false))));
                        }
                        if (mp4Cb.IsChecked == true && scanResult.IsVideoCreated)
                        {
                            sb.AppendLine("<br/>" + WrapText(" MP4 Video - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.ExternalAws, "video", false))));
                        }
                        if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedLocation))
                        {
                            // Unlike the AWS branch, the escaped embed code is wrapped in literal
                            // quote characters here.
                            sb.AppendLine("<br/>" + WrapText(" Embed code - ", "#008040", true) + WrapText("\"" + embedCode + "\"", "#000000"));
                        }
                        // The non-empty check below reads this "embedCode" link, while the text
                        // written out is the "embedb2ccode" link.
                        string embedB2CCode = scanResult.SpacialLink(ScanStorage.ExternalAws, "embedCode", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        string b2cEmbedCode = scanResult.SpacialLink(ScanStorage.ExternalAws, "embedb2ccode", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedB2CCode))
                            {
                                sb.AppendLine("<br/>" + WrapText(" Side-to-Side Embed code - ", "#008040", true) + WrapText(b2cEmbedCode, "#000000"));
                            }
                        }
                        sb.AppendLine("</div></div>");
                        ScanCount += 1;
                    }
                    else if (scanResult.savedFTP)
                    {
                        string b2cLink = null;
                        string embedLocation = null;
                        string baseURL = "";

                        // Plain FTP link; it is reused as the 360 View URL below.
                        string link = scanResult.SpacialLink(ScanStorage.Ftp, null, false);

                        baseURL = scanResult.thumbnailLink();
                        string imageMeta = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", baseURL);
                        string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + imageMeta + "</div><div style=\"margin-left: 48px;\">";
                        sb.AppendLine(divTable);
                        sb.Append(WrapText("", "#000000"));

                        b2cLink = link;
                        embedLocation = scanResult.SpacialLink(ScanStorage.Ftp, "embed", false);
                        string embedCode = scanResult.SpacialLink(ScanStorage.Ftp, "embedCode", false).Replace("<", "&lt;").Replace(">", "&gt;");

                        if (ScanCount == 0)
                        {
                            sb.Append(WrapText("", "#000000"));
                            sb.AppendLine(WrapText("<b>" + scanResult.Name + " - " + scanResult.getDetails + "</b>"));
                        }
                        if (interactiveLinkCb.IsChecked == true)
                        {
                            sb.AppendLine("<br/>" + WrapText(" 360 View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", b2cLink)));
                        }
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            sb.AppendLine("<br/>" + WrapText(" Side-to-Side View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Ftp, "b2c", false))));
                        }
                        if (mp4Cb.IsChecked == true && scanResult.IsVideoCreated)
                        {

                            sb.AppendLine("<br/>" + WrapText(" MP4 Video - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Ftp, "video", false))));
                        }
                        if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedLocation))
                        {
                            sb.AppendLine("<br/>" + WrapText(" Embed code - ", "#008040", true) + WrapText("\"" + embedCode + "\"", "#000000"));
                        }
                        // Here the side-to-side embed line is gated on the "embedb2c" link and
                        // displays the "embedb2ccode" link.
                        string embedB2CCode = scanResult.SpacialLink(ScanStorage.Ftp, "embedb2c", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        string b2cEmbedCode = scanResult.SpacialLink(ScanStorage.Ftp, "embedb2ccode", false).Replace("<", "&lt;").Replace(">", "&gt;"); ;
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {

                            if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedB2CCode))
                            {
                                sb.AppendLine("<br/>" + WrapText(" Side-to-Side Embed code - ", "#008040", true) + WrapText(b2cEmbedCode, "#000000"));
                            }
                        }
                        sb.AppendLine("</div></div>");
                        ScanCount += 1;
                    }
                    else if (scanResult.savedLocal)
                    {

                        string b2cLink = "";
                        string link = null;
                        // relativeLink prefixes every label in this branch with "Local", so
                        // readers can tell these links point to local storage.
                        string relativeLink = "Local";

                        b2cLink = scanResult.SpacialLink(ScanStorage.Local, null, false);


                        string baseURL = "";
                        baseURL = scanResult.thumbnailLink();
                        string imageMeta = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", baseURL);
                        string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + imageMeta + "</div><div style=\"margin-left: 48px;\">";
                        sb.AppendLine(divTable);
                        sb.Append(WrapText("", "#000000"));

                        // Only used to decide whether the embed line appears; the text written is
                        // embedCodePath.
                        link = scanResult.GetEmbedLink;

                        string embedCodePath = scanResult.SpacialLink(ScanStorage.Local, "embedCode", false).Replace("<", "&lt;").Replace(">", "&gt;");

                        if (ScanCount == 0)
                        {
                            sb.Append(WrapText("", "#000000"));
                            sb.AppendLine(WrapText("<b>" + scanResult.Name + " - " + scanResult.getDetails + "</b>"));

                        }
                        if (interactiveLinkCb.IsChecked == true)
                        {
                            // The local 360 View line links the scan's own Link rather than the
                            // storage link computed above.
                            sb.AppendLine("<br/>" + WrapText(relativeLink + " 360 View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.Link)));
                        }
                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            sb.AppendLine("<br/>" + WrapText(relativeLink + " Side-to-Side View - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Local, "b2c", false))));
                        }

                        if (mp4Cb.IsChecked == true && scanResult.IsVideoCreated)
                        {
                            sb.AppendLine("<br/>" + WrapText(relativeLink + " MP4 Video - ", "#008040", true) + WrapText(string.Format("<a href='{0}'>{0}</a>", scanResult.SpacialLink(ScanStorage.Local, "video", false))));
                        }
                        if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(link))
                        {
                            sb.AppendLine("<br/>" + WrapText(relativeLink + " Embed code - ", "#008040", true) + WrapText("\"" + embedCodePath + "\"", "#000000"));
                        }
                        string embedB2CCode = scanResult.SpacialLink(ScanStorage.Local, "embedb2c", false).Replace("<", "&lt;").Replace(">", "&gt;");
                        string b2cEmbedCode = scanResult.SpacialLink(ScanStorage.Local, "embedb2ccode", false).Replace("<", "&lt;").Replace(">", "&gt;"); ;

                        if (b2cCb.IsChecked == true && scanResult.B2C)
                        {
                            if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(embedB2CCode))
                            {
                                sb.AppendLine("<br/>" + WrapText(relativeLink + " Side-to-Side Embed code - ", "#008040", true) + WrapText(b2cEmbedCode, "#000000"));
                            }
                        }
                        sb.AppendLine("</div></div>");
                        ScanCount += 1;
                    }
                }
                else
                {
                    // Compact layout, used when none of interactive, MP4 or embed is checked. The
                    // storage tests below are separate ifs, not else-ifs, so with several flags
                    // set the later one wins (AWS over external AWS over FTP). Local storage only
                    // sets b2cEmbedCodePath.
                    sb.AppendLine("");
                    string b2cLink = "";
                    string link = null;
                    string b2cEmbedCodePath = null;
                    string b2cEmbedCode = null;
                    if (scanResult.savedFTP)
                    {
                        b2cLink = scanResult.SpacialLink(ScanStorage.Ftp);
                        link = scanResult.GetEmbedLink;
                        b2cEmbedCodePath = scanResult.SpacialLink(ScanStorage.Ftp, "EmbedB2C", false);
                    }
                    if (scanResult.SavedExternalAws)
                    {
                        string path = "";
                        path = scanResult.SpacialLink(ScanStorage.ExternalAws);


                        // A non-empty TorbeRioServerPath takes precedence over the link built for
                        // external AWS storage.
                        if (!string.IsNullOrEmpty(scanResult.TorbeRioServerPath))
                        {

                            // A non-empty server path replaces the computed external AWS link.
                            path = scanResult.TorbeRioServerPath;
                        }

                        b2cLink = path;
                        link = scanResult.GetEmbedLink;
                        b2cEmbedCodePath = scanResult.SpacialLink(ScanStorage.ExternalAws, "EmbedB2C", false);
                    }
                    if (scanResult.savedAWS)
                    {
                        b2cLink = scanResult.SpacialLink(ScanStorage.Aws);
                        link = scanResult.SpacialLink(ScanStorage.Aws, "embed", false);

                        b2cEmbedCodePath = scanResult.SpacialLink(ScanStorage.Aws, "EmbedB2C", false);
                    }
                    if (scanResult.savedLocal)
                    {
                        if (scanResult.PairScan)
                        {
                            lastscan = NewScansDB.GetScan(scanResult.pair_scan1No);
                            NewScan lastscan2 = NewScansDB.GetScan(scanResult.pair_scan2No);

                            string cert = lastscan.certFileName;
                            string cert2 = lastscan2.certFileName;


                            // Directory.GetFiles throws if the cam1 folder next to the scan's
                            // localPath is missing, which aborts the whole regeneration. For
                            // paired scans, each of the two scans is looked up by its number and
                            // checked the same way.
                            string path = Path.GetDirectoryName(lastscan.localPath) + @"\cam1";
                            int allScanCount = Directory.GetFiles(path, @"cam1_zoom_*").Length;
                            string imgPath1 = path + @"\cam1_zoom_001.jpg";
                            // Picks the middle zoom frame: with 7 files, 7 / 2 = 3 gives
                            // cam1_zoom_003.jpg.
                            string imgPath = path + string.Format(@"\cam1_zoom_{0:D3}.jpg", allScanCount / 2);

                            string path2 = Path.GetDirectoryName(lastscan2.localPath) + @"\cam1";
                            allScanCount = Directory.GetFiles(path2, @"cam1_zoom_*").Length;
                            imgPath1 = path2 + @"\cam1_zoom_001.jpg";
                            imgPath = path2 + string.Format(@"\cam1_zoom_{0:D3}.jpg", allScanCount / 2);
                        }
                        else
                        {

                            string cert = scanResult.certFile;


                            // Same folder lookup for a single scan; a missing cam1 folder throws
                            // here too.
                            string path = Path.GetDirectoryName(scanResult.localPath) + @"\cam1";
                            int allScanCount = Directory.GetFiles(path, @"cam1_zoom_*").Length;
                            string imgPath1 = path + @"\cam1_zoom_001.jpg";
                            string imgPath = path + string.Format(@"\cam1_zoom_{0:D3}.jpg", allScanCount / 2);


                        }



                        b2cEmbedCodePath = scanResult.SpacialLink(ScanStorage.Local, "EmbedB2C", false);
                    }

                    decimal ww;
                    decimal wh;

                    // Embed frame size: 850x370 for a paired scan, 400x370 otherwise.
                    if (scanResult.PairScan)
                    {
                        ww = 850;
                        wh = 370;
                    }
                    else
                    {
                        ww = 400;
                        wh = 370;
                    }

                    // Written already escaped, so the iframe appears in the body as text.
                    string embedCode = string.Format("&lt;iframe width=\"{0}\" height=\"{1}\" src=\"{2}\" frameborder=\"0\" scrolling=\"no\"&gt;&lt;/iframe&gt;", ww, wh, "\"" + link + "\"");
                    b2cEmbedCode = scanResult.SpacialLink(ScanStorage.None, "embedb2ccode", false);

                    string imageMeta = "";

                    // The image metadata for the link is fetched once and then served from the
                    // cache. The cached value becomes the thumbnail src.
                    if (!ScanMetaHash.ContainsKey(b2cLink))
                    {
                        imageMeta = Utils.GetImageMetaDataFromUrl(b2cLink);
                        ScanMetaHash.Add(b2cLink, imageMeta);
                    }
                    else
                    {

                        imageMeta = ScanMetaHash[b2cLink].ToString();
                    }

                    string pic = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", imageMeta);
                    string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + pic + "</div><div style=\"margin-left: 48px;\">";
                    sb.AppendLine(divTable);
                    sb.Append(WrapText("", "#000000"));




                    // In this layout the title is written bold without WrapText's font settings.
                    sb.AppendLine("<b>" + scanResult.Name + " - " + scanResult.getDetails + "</b></br>");

                    if (interactiveLinkCb.IsChecked == true)
                    {
                        sb.AppendLine("<br/>" + WrapText("360 Interactive - ", "#008040", true) + string.Format("<a href='{0}'>{0}</a>", scanResult.Link));
                    }

                    if (b2cCb.IsChecked == true && scanResult.B2C)
                    {
                        string b2cLinkpath = b2cLink;
                        string b2c = "";
                        // A B2C link is built only when the path looks like a URL ("://") or a
                        // drive path (":\"). AWS appends "/B2C"; others swap the page name, so
                        // ".../scanresult.html" becomes ".../scanresultB2C.html". Otherwise an
                        // error is logged and b2c stays empty, yet the line is still written with
                        // an empty link.
                        if (b2cLinkpath.Contains("://") || b2cLinkpath.Contains(@":\"))
                        {
                            if (scanResult.savedAWS)
                            {
                                b2c = b2cLinkpath + @"/B2C";
                            }
                            else
                            {
                                b2c = b2cLinkpath.Replace("scanresult.html", "scanresultB2C.html");
                            }

                        }
                        else
                        {
                            Utils.LogInfo("formmyscans/getB2CLink: *** ERROR! *** invalid link or file path");
                        }

                        sb.AppendLine("<br/>" + WrapText("B2C Interactive- ", "#008040", true) + string.Format("<a href='{0}'>{0}</a>", b2c));
                    }

                    if (mp4Cb.IsChecked == true && scanResult.IsVideoCreated)
                    {
                        string resultLink = "";
                        if (scanResult.savedAWS)
                        {
                            resultLink = scanResult.TorbeRioServerPath + "/video";

                        }
                        else if (scanResult.savedFTP)
                        {
                            resultLink = scanResult.FTPPath.Substring(0, scanResult.FTPPath.LastIndexOf("/")) + "/video.mp4";
                        }
                        else if (scanResult.SavedExternalAws)
                        {
                            resultLink = scanResult.TorbeRioServerPath.Substring(0, scanResult.TorbeRioServerPath.LastIndexOf("/")) + "/video.mp4";
                        }

                        else
                        {
                            resultLink = scanResult.localPath.Substring(0, scanResult.localPath.LastIndexOf("/")) + "/video.mp4";
                        }


                        sb.AppendLine("<br/>" + WrapText("MP4 Video - ", "#008040", true) + string.Format("<a href='{0}'>{0}</a>", resultLink));
                    }

                    if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(link))
                    {

                        sb.AppendLine("<br/>" + WrapText("Embed code - ", "#008040", true) + WrapText("\"" + embedCode + "\"", "#000000"));
                    }



                    if (b2cCb.IsChecked == true && scanResult.B2C)
                    {

                        // Gated on the B2C embed path, while the text written is the
                        // "embedb2ccode" link from ScanStorage.None.
                        if (embedCb.IsChecked == true && !string.IsNullOrWhiteSpace(b2cEmbedCodePath))
                        {
                            sb.AppendLine("<br/>" + WrapText("B2C Embed code - ", "#008040", true) + WrapText(b2cEmbedCode, "#000000"));
                        }
                    }

                    sb.AppendLine("</div></div>");
                }
                // Separator between scans: a hidden underscore paragraph plus a horizontal rule.
                // It is skipped after the last scan.
                if (count < model.NewScanList.Count)
                {
                    sb.AppendLine(WrapText("<p style=\" display: none; \">_____________________________________________________________________</p>", "#000000") + "<hr></div>");
                }
            }
            // The browser control is updated only when there is content, so an empty list leaves
            // the previous display unchanged. CanNav is true while NavigateToString runs.
            if (!string.IsNullOrWhiteSpace(sb.ToString()))
            {
                CanNav = true;
                this.autoGeneratedBodyRtb.NavigateToString(sb.ToString());
                CanNav = false;
            }
            // Stored wrapped in a full HTML document even when sb is empty.
            model.HtmlToDisplay = "<meta http-equiv=\"Content - Type\" content=\"text / html; charset = UTF - 8\" /><html><body>" + sb.ToString() + "</body></html>";

            AttachmentList = attachmentList;
        }
        /// <summary>
        /// Wraps text from the inside out: bold, then underline, then a font element in Bahnschrift
        /// size 2 with an optional color. For example, ("360 View - ", "#008040", true) gives a
        /// green font element around &lt;b&gt;360 View - &lt;/b&gt;. The italic argument is
        /// accepted but does not change the output.
        /// </summary>
        public static string WrapText(string text, string color = "", bool bold = false, bool underline = false, bool italic = false)
        {
            if (bold)
            {
                text = "<b>" + text + "</b>";
            }
            if (underline)
            {
                text = "<u>" + text + "</u>";
            }
            if (!string.IsNullOrWhiteSpace(color))
            {
                text = string.Format("<font face=\"Bahnschrift\" color=\"{0}\" line-height:10px;letter-spacing: 2px; size=2>{1}</font>", color, text);
            }
            else
            {
                text = string.Format("<font face=\"Bahnschrift\" line-height:10px;letter-spacing: 2px; size=2>{0}</font>", text);
            }
            return text;
        }

        /// <summary>
        /// Uses the same metadata cache and two-column layout as the compact branch. It returns
        /// only the opening markup, so the caller must append the text column and then
        /// "&lt;/div&gt;&lt;/div&gt;" to close both divs.
        /// </summary>
        public string GenerateImageMeta(string baseURL)
        {

            string imageMeta = "";
            if (!ScanMetaHash.ContainsKey(baseURL))
            {

                imageMeta = Utils.GetImageMetaDataFromUrl(baseURL);
                ScanMetaHash.Add(baseURL, imageMeta);
            }
            else
            {
                imageMeta = ScanMetaHash[baseURL].ToString();
            }

            string pic = string.Format("<img src='{0}'  width=\"40\" height=\"30\" align=\"left\"/>", imageMeta);

            string divTable = "<div style=\" overflow: auto;\"><div style=\"float: left;\">" + pic + "</div><div style=\"margin-left: 48px;\">";

            return divTable;
        }

        #region Form Events
        /// <summary>
        /// Fills the sender address from settings and loads the contact addresses used for
        /// suggestions. The B2C option is shown only when the DialPanel feature is enabled. The
        /// interactive link is checked by default, and the first body is built before the user
        /// changes anything.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbFrom.Text = CyreRel.Globals.settings.email;
            model.Contacts = NewScansDB.GetContactsEmails();
            b2cCbPanel.Visibility = (CyreRel.Globals.TorberioAPI.GetFeatures(CyreRel.Features.DialPanel, true)) ? Visibility.Visible : Visibility.Hidden;
            interactiveLinkCb.IsChecked = true;
            this.AutoGenerateEmailBody();
        }
        /// <summary>
        /// Walks the document's tree and routes every Hyperlink's navigation to HyperlinkNavigate.
        /// ToList collects all links before any handler is attached. A null document is ignored.
        /// </summary>
        private static void HyperlinksSubscriptions(FlowDocument flowDocument)
        {
            if (flowDocument == null)
            {
                return;
            }

            GetVisualChildren(flowDocument).OfType<Hyperlink>()
                .ToList()
                .ForEach(i => { i.RequestNavigate += HyperlinkNavigate; });
        }
        /// <summary>
        /// Depth-first, parent-before-children walk of the logical tree. OfType drops logical
        /// children that are not DependencyObjects, such as plain strings.
        /// </summary>
        private static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;

                foreach (var descendants in GetVisualChildren(child))
                {
                    yield return descendants;
                }
            }
        }
        /// <summary>
        /// Opens the link's absolute URI with an external process. Marking the event handled stops
        /// the Hyperlink from navigating on its own.
        /// </summary>
        private static void HyperlinkNavigate(object sender, RequestNavigateEventArgs e)
        {
            var psi = new ProcessStartInfo
            {
                FileName = e.Uri.AbsoluteUri
            };
            Process.Start(psi);

            e.Handled = true;
        }
        private void cbLinksCheck_Click(object sender, RoutedEventArgs e)
        {
            CanNav = true;
            this.AutoGenerateEmailBody();
            CanNav = false;
        }

        /// <summary>
        /// Keeps at least one of the four options (B2C included) checked. If the user unchecks the
        /// last one, the sender is checked again and the body is not rebuilt. For example, with
        /// only MP4 checked, unchecking MP4 re-checks it. The cast requires the sender to be a
        /// ToggleButton, which CheckBox is.
        /// </summary>
        private void cbLinksUncheck_Click(object sender, RoutedEventArgs e)
        {
            int atLeast = 0;

            if (interactiveLinkCb.IsChecked == true) { atLeast++; }
            if (mp4Cb.IsChecked == true) { atLeast++; }
            if (embedCb.IsChecked == true) { atLeast++; }
            if (b2cCb.IsChecked == true) { atLeast++; }

            if (atLeast == 0)
            {
                ((ToggleButton)sender).IsChecked = true;
            }
            else
            {
                CanNav = true;
                this.AutoGenerateEmailBody();
                CanNav = false;
            }
        }

        #endregion

        #region Ui Events


        /// <summary>
        /// Text still in tbTo is added as a recipient if it is valid; invalid text shows the error
        /// and stops. With no recipients at all, the error is shown and nothing is sent. One mail
        /// goes to each address, with tbFrom as both sender and reply-to, and with the body made of
        /// the typed text as HTML, two line breaks and the last generated scan body.
        /// </summary>
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbTo.Text))
            {
                if (Utils.IsValidEmail(tbTo.Text))
                {
                    emails.Add(tbTo.Text);
                }
                else
                {
                    tbToError.Visibility = Visibility.Visible;
                    return;
                }
            }
            if (emails.Count == 0)
            {
                tbToError.Visibility = Visibility.Visible;
                return;
            }
            string newString = Utils.TextToHtml(tbBody.Text);

            ReplyTo = tbFrom.Text;

            List<string> contactEmails = NewScansDB.GetContactsEmails();

            foreach (string email in emails)
            {
                Mail.SendScan(tbFrom.Text, email, tbFrom.Text, tbSubject.Text, newString + "<br /><br />" + sb.ToString(), AttachmentList);

                // Adding to the local contact list keeps a repeated address from being inserted
                // twice in one send. The database insert happens only when the lookup returns -1,
                // and int.Parse throws if that lookup returns text that is not a number.
                if (!contactEmails.Contains(email))
                {
                    contactEmails.Add(email);
                    CasualCustomer c = new CasualCustomer();
                    c.FirstName = "";
                    c.LastName = "";
                    // Apostrophes are stored as backticks in the saved contact address.
                    c.Email = email.Replace("'", "`");
                    c.CompanyName = "";
                    c.Phone = "";
                    c.Details = "";
                    if (int.Parse(NewScansDB.GetIdOfContactsByEmail(email)) == -1)
                    {
                        //Add as a casual company.
                        NewScansDB.AddCasualCustomer(c);
                    }
                }
            }

            Confirm d = new Confirm(ConfirmMessageType.OkButton);
            d.Header = "Email Sent";
            d.TopMessage = "An email has been sent";
            // With several recipients, only the header becomes plural; the message text is the
            // same.
            if (emails.Count > 1)
            {
                d.Header = "Emails Sent";
                d.TopMessage = "An email has been sent";
            }
            d.Topmost = true;
            // ShowDialog blocks until the confirmation is closed, and only then does this window
            // close.
            d.ShowDialog();
            this.Close();
        }
        private void CbService_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CanNav = true;
            this.AutoGenerateEmailBody();
            CanNav = false;
        }

        /// <summary>
        /// Every browser navigation is handed to an external process and cancelled in the control.
        /// If starting the process throws, the exception is swallowed and Cancel stays false, so
        /// the control navigates itself.
        /// </summary>
        private void wbNavigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = e.Uri.ToString() });
                e.Cancel = true;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        /// <summary>
        /// Enter, the Oem1 key or comma commits the typed address; any other key refreshes the
        /// contact suggestions. Because KeyDown runs before the new character reaches the TextBox,
        /// the query is the text as it was before this keystroke.
        /// </summary>
        private void tbTo_KeyDown(object sender, KeyEventArgs e)
        {
            tbToError.Visibility = Visibility.Hidden;
            if (e.Key == Key.Return || e.Key == Key.Oem1 || e.Key == Key.OemComma)
            {
                if (Utils.IsValidEmail(tbTo.Text))
                {
                    lvEmails.Items.Add(Item(tbTo.Text));
                    emails.Add(tbTo.Text);
                    tbTo.Text = "";
                    tbTo.Focus();
                    // Marking the key handled keeps the comma or semicolon out of the cleared box.
                    // An invalid address leaves the key unhandled, so the character is typed into
                    // the box.
                    e.Handled = true;
                }
                else
                {
                    tbToError.Visibility = Visibility.Visible;
                }
            }
            else
            {
                try
                {
                    bool found = false;
                    // The suggestion popup is the Border two levels above resultStack; any change
                    // to that nesting makes this cast fail, and the catch below hides the error.
                    Border b = ((resultStack.Parent as ScrollViewer).Parent as Border);
                    List<string> collection = model.Contacts;
                    string query = (sender as TextBox).Text;
                    // With an empty query the popup is collapsed, but the loop still matches every
                    // contact (every string starts with ""), so the list is filled while staying
                    // hidden.
                    if (query.Length == 0)
                    {
                        resultStack.Children.Clear();
                        b.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        b.Visibility = Visibility.Visible;
                    }
                    resultStack.Children.Clear();
                    foreach (string item in collection)
                    {
                        // Case-insensitive prefix match; if no contact matches, the popup is
                        // collapsed.
                        if (item.ToLower().StartsWith(query.ToLower()))
                        {
                            addItem(item);
                            found = true;
                        }
                    }
                    if (found == false)
                    {
                        b.Visibility = Visibility.Collapsed;
                    }
                }
                catch (Exception exc)
                {

                }
            }
        }
        private void tbTo_KeyUp(object sender, KeyEventArgs e)
        {

        }
        private ListViewItem Item(string email)
        {
            ListViewItem emailItem = new ListViewItem();
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
            Border border = new Border() { BorderBrush = Brushes.Black, BorderThickness = new System.Windows.Thickness(0.6), CornerRadius = new CornerRadius(5) };

            TextBlock emailText = new TextBlock()
            {
                Margin = new System.Windows.Thickness(5, 0, 5, 5),
                FontWeight = FontWeights.Normal,
                Foreground = Brushes.Black,
                FontSize = 12,
                FontFamily = new FontFamily("Bahnschrift"),
                Text = email,
            };
            Button deleteEmail = new Button()
            {
                HorizontalContentAlignment = HorizontalAlignment.Right,
                VerticalContentAlignment = VerticalAlignment.Top,
                FontSize = 12,
                Margin = new System.Windows.Thickness(0, 0, 5, 3),
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                Content = "X",
                Uid = email.Replace("@", "[at]").Replace(".", "[dot]"),
            };
            deleteEmail.Click += RemoveEmail;
            panel.Children.Add(emailText);
            panel.Children.Add(deleteEmail);
            border.Child = panel;
            emailItem.Content = border;
            return emailItem;
        }
        /// <summary>
        /// Decodes the Uid back to the address and removes its first occurrence from emails. The
        /// chip is found by walking Button, Panel, Border, ListViewItem, which matches the
        /// structure built by Item. The item is collapsed rather than removed, so it stays in
        /// lvEmails.Items. Any failure in the walk is swallowed.
        /// </summary>
        private void RemoveEmail(object sender, RoutedEventArgs e)
        {
            try
            {
                emails.Remove((sender as Button).Uid.Replace("[at]", "@").Replace("[dot]", "."));
                (((((sender as Button).Parent as Panel).Parent as Border).Parent) as ListViewItem).Visibility = Visibility.Collapsed;
            }
            catch (Exception e1)
            {

            }
        }
        /// <summary>
        /// Adds one suggestion row to resultStack. Clicking it adds the address as a chip and a
        /// recipient, clears the box and hides the popup. Hovering highlights the row, and leaving
        /// clears the highlight.
        /// </summary>
        private void addItem(string text)
        {
            TextBlock txt = new TextBlock();
            txt.Foreground = Brushes.Black;
            txt.FontWeight = FontWeights.Normal;
            txt.FontSize = 12;
            txt.Text = text;
            txt.Margin = new Thickness(2, 3, 2, 3);
            txt.Cursor = Cursors.Hand;
            txt.MouseLeftButtonUp += (object sender, MouseButtonEventArgs e) =>
            {
                try
                {
                    Border b = ((resultStack.Parent as ScrollViewer).Parent as Border);
                    lvEmails.Items.Add(Item((sender as TextBlock).Text));
                    emails.Add((sender as TextBlock).Text);
                    tbTo.Text = "";
                    tbTo.Focus();
                    b.Visibility = Visibility.Collapsed;
                }
                catch (Exception e1)
                {

                }
            };
            txt.MouseEnter += (object sender, MouseEventArgs e) =>
            {
                try
                {
                    (sender as TextBlock).Background = Brushes.PeachPuff;
                }
                catch (Exception e1)
                {

                }
            };
            txt.MouseLeave += (object sender, MouseEventArgs e) =>
            {
                try
                {
                    (sender as TextBlock).Background = Brushes.Transparent;
                }
                catch (Exception e1)
                {

                }
            };
            resultStack.Children.Add(txt);
        }
    }
}
