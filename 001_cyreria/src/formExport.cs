/*
 * Lets the user export a list of scan results to a CSV file or an .xlsx workbook from this
 * borderless dialog. The constructor stores the list and selects the first file type. That
 * selection fires cbFileType_SelectedIndexChanged, which fills the path box with a default file in
 * the Downloads folder; the Change button can replace it through a save dialog. Export reads a
 * feature flag into b2cEnabled, then calls CreateCSVFile or CreateExcle2007File for the chosen
 * type. Both writers lay out their columns from the same global storage settings, b2cEnabled and
 * cbxEmbed, which the designer hides but leaves checked. Message, Header and MessageSize let a
 * caller restyle the dialog text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CyreRel;
using System.IO;

namespace cyreria
{
    public partial class formExport : Form
    {
        /// <summary>
        /// The scans to export, in list order, one output row per item. It stays null when the form
        /// is built without an argument, and then either writer throws at its foreach and the
        /// export reports failure.
        /// </summary>
        private List<ScanResult> _selectedScans;
        /// <summary>
        /// Filled at the start of each export. Both writers read it to add or leave out every b2c
        /// column, so it must be set before either writer runs.
        /// </summary>
        private bool b2cEnabled = false;
        public formExport(List<ScanResult> selected = null)
        {
            // This must run first, because it creates cbFileType and wires its
            // SelectedIndexChanged handler.
            InitializeComponent();
            _selectedScans = selected;
            // Moving the selection from -1 to 0 fires cbFileType_SelectedIndexChanged, so
            // txtFilePath already holds a default .csv path before the form is shown.
            cbFileType.SelectedIndex = 0;
        }

        /// <summary>
        /// Write-only. Each set replaces the message font with bold Arial at the given point size
        /// and repaints. Message measures its text with the label's current font, so set this
        /// before Message if the size should affect the layout.
        /// </summary>
        public float MessageSize { set { lblMessage.Font = new Font("Arial", value, FontStyle.Bold); this.Refresh(); } }
        /// <summary>
        /// These expose the Export and Close buttons and the message label, so callers can change
        /// their text, state or handlers.
        /// </summary>
        public Button btn_Yes { get { return this.btnYes; } }
        public Button btn_No { get { return this.btnNo; } }
        public Label MessageLbl { get { return this.lblMessage; } }
        public string Message
        {
            get { return lblMessage.Text; }
            set
            {
                lblMessage.Text = value;
                // TextRenderer measures the text on one line per "\r\n", with no wrapping, using a
                // copy of the label's current font.
                Size size = TextRenderer.MeasureText(lblMessage.Text, new System.Drawing.Font(lblMessage.Font.FontFamily, lblMessage.Font.Size, lblMessage.Font.Style));
                // This step only grows, never shrinks. The extra height is added to the form and
                // the label, and to the Y of the Export and Close buttons; the path and file type
                // controls stay put. Example: a label 53 high and text 71 high give addH 18, which
                // moves the buttons from Y 206 to 224.
                if (lblMessage.Size.Height < size.Height)
                {
                    int addH = size.Height - lblMessage.Size.Height;
                    this.Height += addH;
                    lblMessage.Height = size.Height;
                    btnYes.Location = new Point(btnYes.Location.X, btnYes.Location.Y + addH);
                    btnNo.Location = new Point(btnNo.Location.X, btnNo.Location.Y + addH);
                }
                // When the text is too wide, a line break replaces the first space after the
                // midpoint of its longest line and the setter runs again until the text fits.
                // Each pass uses up a space, so it ends; with no space left after that midpoint,
                // IndexOf returns -1 and Remove throws.
                if (lblMessage.Size.Width < size.Width)
                {
                    // Jump to New Line 
                    string line = value.Split('\n').OrderBy(l => l.Length).Last();
                    // The longest line comes from OrderBy followed by Last, so among lines of
                    // equal length the last one wins; IndexOf(line) finds its first occurrence in
                    // the text. Example: for "Export failed now please" the midpoint is 12, the
                    // next space is at 13, and the text becomes "Export failed\r\nnow please".
                    int k = value.IndexOf(" ", value.IndexOf(line) + line.Length / 2);
                    // The recursive set measures the new text again, so it may grow the height or
                    // split once more before the final repaint.
                    Message = value.Remove(k, 1).Insert(k, "\r\n");
                }
                // Update paints pending invalid regions at once, then Refresh repaints the whole
                // form. This shows the new layout even when the UI thread is about to stay busy.
                this.Update();
                this.Refresh();
            }
        }
        /// <summary>
        /// Sets the text of the coloured title label and repaints; nothing is resized.
        /// </summary>
        public string Header
        {
            get { return lblHeader.Text; }
            set
            { lblHeader.Text = value; this.Refresh(); }
        }

        /// <summary>
        /// Moves the message label to X 10 and keeps its Y. The label keeps its width and its
        /// centred text alignment.
        /// </summary>
        public void TextFromRight()
        {
            Point l = this.lblMessage.Location; l.X = 10;
            this.lblMessage.Location = l;
        }

        /// <summary>
        /// Each paint of the panel brings it above the form's other child controls.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            var rect = panel1.ClientRectangle;
            panel1.BringToFront();
        }

        /// <summary>
        /// Invalidates both the panel and the form, so the single border and the docked content
        /// redraw at the new size.
        /// </summary>
        private void panel1_Resize(object sender, EventArgs e)
        {
            panel1.Invalidate();
            this.Invalidate();
        }

        /// <summary>
        /// Close button: shuts the dialog without writing anything.
        /// </summary>
        private void btnNo_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The default name has no folder and no extension. "hh" gives the hour on a 12-hour
            // clock with no AM/PM marker.
            saveFileDialog1.FileName = "GalroDor_MyScans_" + DateTime.Now.ToString("dd-MMM-yyyy_hh-mm-ss");
            saveFileDialog1.ValidateNames = true;

            // The filter follows the current file type, so the dialog offers only the matching
            // extension. With the dialog's default AddExtension setting, that extension is
            // appended to a bare name.
            if (cbFileType.SelectedItem.ToString() == "CSV")
            {
                saveFileDialog1.Filter = "CSV (comma delimited) (.csv)|*.csv";
            }
            else
            {
                saveFileDialog1.Filter = "Office Excel 2007 (.xlsx)|*.xlsx";
            }

            saveFileDialog1.CheckFileExists = false;
            // The DialogResult is not read; the check below tells a save from a cancel instead.
            saveFileDialog1.ShowDialog();

            // A chosen file comes back as a full path with backslashes. After Cancel, FileName
            // keeps the bare default name set above, which has none, so only a real choice
            // replaces the text box.
            if (saveFileDialog1.FileName.Contains("\\"))
            {
                txtFilePath.Text = saveFileDialog1.FileName;

            }
        }

        /// <summary>
        /// Exactly "CSV" maps to ".csv"; any other item, which here can only be "Excel 2007+", maps
        /// to ".xlsx". The export switch and the default path both use this. SelectedItem must not
        /// be null: the constructor selects an item, and the DropDownList style offers no empty
        /// entry.
        /// </summary>
        private string getSelectedTypeExtension()
        {
            if (cbFileType.SelectedItem.ToString() == "CSV")
            {
                return ".csv";
            }
            return ".xlsx";
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            // The path is used as typed. An empty, malformed or unwritable path makes the writer
            // throw, and control lands in the catch below.
            string filePath = txtFilePath.Text;
            string yesText = btn_Yes.Text;
            // The caption is saved so a failure can restore it. Both buttons are disabled so
            // Export can't be clicked twice and the form can't be closed while the synchronous
            // write runs on the UI thread. Update paints "Exporting..." before the work blocks.
            btn_Yes.Text = "Exporting...";
            btn_Yes.Enabled = false;
            btn_No.Enabled = false;
            this.Update();
            // Queried on every export, just before a writer is called, so both the header and the
            // rows use one value fetched for this export.
            b2cEnabled = Globals.DiacamAPI.GetFeatures(Features.DCS_B2C_ENABLED, false);
            try
            {
                // The writer is picked from the combo box, not from the path's extension. A typed
                // "report.csv" with "Excel 2007+" selected therefore gets xlsx content.
                switch (getSelectedTypeExtension())
                {
                    case ".xlsx":
                        CreateExcle2007File(filePath);
                        break;
                    case ".csv":
                        CreateCSVFile(filePath);
                        break;
                    default: MessageBox.Show("iligal file type");
                        break;
                }


                // The success dialog appears only after the writer returns without throwing. The
                // export form closes once that modal dialog is dismissed.
                formError_Info fe = new formError_Info()
                {
                    Header = "Export",
                    Message = "Export saved successfully!",
                    MessageSize = 12
                };
                fe.ShowDialog();

                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception from either writer ends here, such as a bad or locked path, a null
                // list or a null field. The full exception text is logged under ex.Source before
                // the error dialog shows.
                formError_Info fe = new formError_Info() { Header = "Export - Error", Message = "Export failed! " + Environment.NewLine + "Check the Saveing path"};

                Utils.LogInfo(ex.Source, "Error", ex.ToString());
                fe.MessageSize = 12;
                fe.ShowDialog();

                // Restores the saved caption and re-enables both buttons, so the user can change
                // the path and try again without reopening the form.
                btn_Yes.Text = yesText;
                btn_Yes.Enabled = true;
                btn_No.Enabled = true;
                this.Update();
            }



        }

        /// <summary>
        /// Builds the whole CSV in memory: a header row shaped by the global settings, then one
        /// line per scan. It writes the file in one call at the end. Each cell is wrapped in double
        /// quotes, with the value inserted as it is.
        /// </summary>
        private void CreateCSVFile(string filePath)
        {
            StringBuilder sb = new StringBuilder();

            // Nine fixed quoted columns, used both for the header and for the first part of every
            // scan line.
            string formatString = "\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\",\"{8}\"";
            string lineString = "";
            lineString =
                string.Format(formatString, "Scan Name", "Scan Date", "Shape", "Size", "Color", "Clarity", "Lab",
                    "Certificate Number", "Additional Info");
            // Each enabled storage setting adds a header group in this order. First comes Link,
            // then a B2C Link when b2cEnabled, then Video Link. When cbxEmbed is checked, an Embed
            // Code and a b2c-only B2C Embed Code follow. Example: cloud_storage alone, with b2c
            // off and embed on, adds Cloud Link, Cloud Video Link and Cloud Embed Code, giving 12
            // columns before the images.
            if (Globals.settings.cloud_storage)
            {
                lineString += ",\"Cloud Link\"";

                if (b2cEnabled)
                    lineString += ",\"Cloud B2C Link\"";

                lineString += ",\"Cloud Video Link\"";

                if (cbxEmbed.Checked)
                {
                    lineString += ",\"Cloud Embed Code\"";

                    if (b2cEnabled)
                        lineString += ",\"Cloud B2C Embed Code\"";
                }
            }

            if (Globals.settings.ExternalCloud)
            {
                lineString += ",\"AWS Link\"";


                if (b2cEnabled)
                    lineString += ",\"AWS B2C Link\"";

                lineString += ",\"AWS Video Link\"";

                if (cbxEmbed.Checked)
                {
                    lineString += ",\"AWS Embed Code\"";

                    if (b2cEnabled)
                        lineString += ",\"AWS B2C Embed Code\"";
                }
            }

            if (Globals.settings.external_ftp)
            {
                lineString += ",\"FTP Link\"";

                if (b2cEnabled)
                    lineString += ",\"FTP B2C Link\"";

                lineString += ",\"FTP Video Link\"";

                if (cbxEmbed.Checked)
                {
                    lineString += ",\"FTP Embed Code\"";
                    if (b2cEnabled)
                        lineString += ",\"FTP B2C Embed Code\"";
                }
            }

            // In this writer the local group ends at Local Embed Code and has no B2C embed column.
            if (Globals.settings.local_storage)
            {
                lineString += ",\"Local Link\"";

                if (b2cEnabled)
                    lineString += ",\"Local B2C Link\"";

                lineString += ",\"Local Video Link\"";

                if (cbxEmbed.Checked)
                {
                    lineString += ",\"Local Embed Code\"";
                }
            }

            // Three image columns always close the header, whatever the settings.
            lineString += ",\"Front Image\"";
            lineString += ",\"Back Image\"";
            lineString += ",\"Side Image\"";

            sb.AppendLine(lineString);

            // Cells after the nine fixed ones come from each scan's own saved flags, not from the
            // settings behind the header. One AWS group is written when either savedAWS or
            // SavedExternalAws is set, and nothing is written for a group the scan was not saved
            // to.
            foreach (ScanResult scanRes in _selectedScans)
            {
                // The date is written as day, abbreviated month name, year and 12-hour time with
                // AM/PM; the size gets a " ct" suffix.
                lineString = string.Format(formatString, scanRes.scan1.scanName, scanRes.scanDate.ToString("dd-MMM-yyyy hh:mm:ss tt"), scanRes.scan1.shape, scanRes.scan1.size + " ct",
                    scanRes.scan1.color, scanRes.scan1.clarity, scanRes.scan1.lab, scanRes.scan1.certificateNum, scanRes.scan1.addInfo);
                string linkValue = "";
                string embedValue = "";
                if (Utils.countCloudStorage() == 0)
                {
                    linkValue = "No link";
                    embedValue = "No Embed";
                }
                if (scanRes.savedAWS || scanRes.SavedExternalAws)
                {
                    string b2c = "";
                    string vid = "";
                    string sp = "";
                    string b2cEmb = "";
                    // The link cell uses DiaCamServerPath when it is set and AWSPath otherwise.
                    // The scan path and both b2c values are computed the same way in either
                    // branch.
                    if (scanRes.DiaCamServerPath != null)
                    {
                        linkValue = scanRes.DiaCamServerPath;
                        lineString = lineString + ",\"" + linkValue + "\"";
                        sp = scanRes.BuildScanPath();
                        b2c = scanRes.getB2CLink();
                        // At this point b2cEmb holds the raw b2c link; further down it is replaced
                        // by the embed string built around that link.
                        b2cEmb = scanRes.getB2CLink(true);
                    }
                    else
                    {
                        linkValue = scanRes.AWSPath;
                        sp = scanRes.BuildScanPath();
                        lineString = lineString + ",\"" + linkValue + "\"";

                        b2c = scanRes.getB2CLink();
                        b2cEmb = scanRes.getB2CLink(true);
                    }
                    // savedAWS picks the AWS video link; a scan saved only to external AWS gets
                    // the external-storage link.
                    if (scanRes.savedAWS)
                    {
                        vid = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.AWS);
                    }
                    else
                    {
                        vid = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.AWSExternalStorage);
                    }

                    // Single scans get a 400 by 370 embed, every other scan type 850 by 370.
                    if (scanRes.scanType == ScanType.Single)
                    {
                        embedValue = formEmbed.GetEmbedString(sp, (decimal)400, (decimal)370);
                        b2cEmb = formEmbed.GetEmbedString(b2cEmb, (decimal)400, (decimal)370);
                    }
                    else
                    {
                        embedValue = formEmbed.GetEmbedString(sp, (decimal)850, (decimal)370);
                        b2cEmb = formEmbed.GetEmbedString(b2cEmb, (decimal)850, (decimal)370);
                    }


                    // Cells are appended in the header's group order: b2c link, video link, then
                    // the embed and b2c embed when the box is checked.
                    if (b2cEnabled)
                    {
                        lineString = lineString + ",\"" + b2c + "\"";
                    }
                    lineString = lineString + ",\"" + vid + "\"";

                    if (cbxEmbed.Checked)
                    {
                        lineString = lineString + ",\"" + embedValue + "\"";

                        if (b2cEnabled)
                        {
                            lineString = lineString + ",\"" + b2cEmb + "\"";
                        }
                    }
                }
                // The FTP group links to FTPPath and builds its embeds from BuildScanPath and
                // getB2CLink(true), with the same size rule as above.
                if (scanRes.savedFTP)
                {
                    linkValue = scanRes.FTPPath;
                    lineString = lineString + ",\"" + linkValue + "\"";
                    string embedb2c = "";
                    if (scanRes.scanType == ScanType.Single)
                    {
                        embedValue = formEmbed.GetEmbedString(scanRes.BuildScanPath(), (decimal)400, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(scanRes.getB2CLink(true), (decimal)400, (decimal)370);
                    }
                    else
                    {
                        embedValue = formEmbed.GetEmbedString(scanRes.BuildScanPath(), (decimal)850, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(scanRes.getB2CLink(true), (decimal)850, (decimal)370);
                    }

                    if (b2cEnabled)
                    {
                        lineString = lineString + ",\"" + scanRes.getB2CLink() + "\"";
                    }
                    lineString = lineString + ",\"" + scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.FTP) + "\"";
                    if (cbxEmbed.Checked)
                    {
                        lineString = lineString + ",\"" + embedValue + "\"";

                        if (b2cEnabled)
                        {
                            lineString = lineString + ",\"" + embedb2c + "\"";
                        }
                    }
                }
                // The local group appends the local path, the b2c link when enabled, and the local
                // video link.
                if (scanRes.savedLocal)
                {
                    linkValue = scanRes.localPath;
                    lineString = lineString + ",\"" + linkValue + "\"";
                    if (b2cEnabled)
                    {
                        lineString = lineString + ",\"" + scanRes.getB2CLink() + "\"";
                    }
                    lineString = lineString + ",\"" + scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.Local) + "\"";
                    // A local scan has no embed code; its header column gets an empty cell.
                    if (cbxEmbed.Checked)
                        lineString = lineString + @","" """;
                }

                // The back and side frames come from integer division of scanImages. Example: 200
                // images give frame1 101 and frame2 51, so the files are 001, 101 and 051.
                string frame1 = (scanRes.scan1.scanImages / 2 + 1).ToString();
                string frame2 = (scanRes.scan1.scanImages / 4 + 1).ToString();

                string imgString = scanRes.BuildScanPath();


                // For savedAWS, the scan path gets "/hdimg/" appended and "scan/embed/" shortened
                // to "scan/". Otherwise "embed.html" is replaced by "cam1/cam1_zoom_". Either way,
                // a frame number and ".jpg" can then be appended directly.
                if (scanRes.savedAWS)
                {
                    imgString = imgString + "/hdimg/";
                    imgString = imgString.Replace("scan/embed/", "scan/");
                }
                else
                {
                    imgString = imgString.Replace("embed.html", "cam1/cam1_zoom_");


                }

                // For a non-negative image count, the two frames are equal only at 0 or 1, where
                // both give 1. The three image cells are then written as a single space each.
                if (int.Parse(frame1) == int.Parse(frame2))
                {
                    lineString = lineString + ",\" \"";
                    lineString = lineString + ",\" \"";
                    lineString = lineString + ",\" \"";
                }
                else
                {
                    // A set localPath overrides the base built above. Example:
                    // "C:/s/a/scanresult.html" first becomes
                    // "C:/s/a/scanresult.html/cam1/cam1_zoom_", and removing "/scanresult.html"
                    // leaves "C:/s/a/cam1/cam1_zoom_".
                    if (scanRes.localPath != null)
                    {
                        imgString = scanRes.localPath + "/cam1/cam1_zoom_";
                        imgString = imgString.Replace("/scanresult.html", "");
                    }

                    // Front is frame 001, back is frame1 and side is frame2. PadLeft gives at
                    // least three digits, so 51 becomes "051" while 1001 stays four digits.
                    lineString = lineString + ",\"" + imgString + "001.jpg\"";
                    lineString = lineString + ",\"" + imgString + frame1.PadLeft(3, '0') + ".jpg\"";
                    lineString = lineString + ",\"" + imgString + frame2.PadLeft(3, '0') + ".jpg\"";
                }

                sb.AppendLine(lineString);
            }

            // WriteAllText creates or overwrites the file as UTF-8 with no byte order mark. A
            // missing folder or a locked file throws to the catch in btnYes_Click.
            System.IO.File.WriteAllText(filePath, sb.ToString());


        }

        private void CreateExcleFile(string filePath)
        {
        }

        /// <summary>
        /// Fills one Simplexcel worksheet: headers in row 0, then one row per scan from row 1. It
        /// then sets column widths and saves the sheet through a Workbook. The column groups follow
        /// the CSV writer, except that the local group may also end with a B2C embed column.
        /// </summary>
        private void CreateExcle2007File(string filePath)
        {
            Simplexcel.Worksheet sheet1 = new Simplexcel.Worksheet("Galrodor Scans");

            sheet1.Cells[0, 0] = "Scan Name";
            sheet1.Cells[0, 1] = "Scan Date";
            sheet1.Cells[0, 2] = "Shape";
            sheet1.Cells[0, 3] = "Size";
            sheet1.Cells[0, 4] = "Color";
            sheet1.Cells[0, 5] = "Clarity";
            sheet1.Cells[0, 6] = "Lab";
            sheet1.Cells[0, 7] = "Certificate Number";
            sheet1.Cells[0, 8] = "Additional Info";

            // rc holds the index of the last header cell written. Each group step increments it
            // before writing, so the first group starts at column 9.
            int rc = 8;
            if (Globals.settings.cloud_storage)
            {
                rc++;
                sheet1.Cells[0, rc] = "Cloud Link";

                if (b2cEnabled)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "Cloud B2C Link";
                }

                rc++;
                sheet1.Cells[0, rc] = "Cloud Video Link";

                if (cbxEmbed.Checked)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "Cloud Embed Code";

                    if (b2cEnabled)
                    {
                        rc++;
                        sheet1.Cells[0, rc] = "Cloud B2C Embed Code";
                    }
                }
            }

            if (Globals.settings.ExternalCloud)
            {
                rc++;
                sheet1.Cells[0, rc] = "AWS Link";

                    if (b2cEnabled)
                    {
                        rc++;
                        sheet1.Cells[0, rc] = "AWS B2C Link";
                    }

                rc++;
                sheet1.Cells[0, rc] = "AWS Video Link";
                if (cbxEmbed.Checked)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "AWS Embed Code";

                    if (b2cEnabled)
                    {
                        rc++;
                        sheet1.Cells[0, rc] = "AWS B2C Embed Code";
                    }
                }
            }

            if (Globals.settings.external_ftp)
            {
                rc++;
                sheet1.Cells[0, rc] = "FTP Link";

                if (b2cEnabled)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "FTP B2C Link";
                }

                rc++;
                sheet1.Cells[0, rc] = "FTP Video Link";

                if (cbxEmbed.Checked)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "FTP Embed Code";
                    if (b2cEnabled)
                    {
                        rc++;
                        sheet1.Cells[0, rc] = "FTP B2C Embed Code";
                    }
                }
            }

            // Unlike the CSV header, the local group here ends with a Local B2C Embed Code column
            // when b2c and embed are both on.
            if (Globals.settings.local_storage)
            {
                rc++;
                sheet1.Cells[0, rc] = "Local Link";

                if (b2cEnabled)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "Local B2C Link";
                }
                rc++;
                sheet1.Cells[0, rc] = "Local Video Link";

                if (cbxEmbed.Checked)
                {
                    rc++;
                    sheet1.Cells[0, rc] = "Local Embed Code";

                    if (b2cEnabled)
                    {
                        rc++;
                        sheet1.Cells[0, rc] = "Local B2C Embed Code";
                    }
                }
            }

            // imgColIndex is the column right after the last group. The three image headers fill
            // it and the next two, which leaves rc one past the side image column. Example:
            // cloud_storage alone, with b2c off and embed on, puts the last group cell at 11, the
            // images at 12 to 14, and rc at 15.
            int imgColIndex = ++rc;
            sheet1.Cells[0, rc++] = "Front image";
            sheet1.Cells[0, rc++] = "Back image";
            sheet1.Cells[0, rc++] = "Side image";

            // Every header cell from column 0 through rc gets bold text and a full border.
            for (int i = 0; i <= rc; i++)
            {
                sheet1.Cells[0, i].Bold = true;

                sheet1.Cells[0, i].Border = Simplexcel.CellBorder.All;
            }


            int i2 = 1;
            // Each width tracker starts at its header's length plus 2 and grows to the longest
            // value seen in that column.
            int colMaxsceanName = sheet1.Cells[0, 0].Value.ToString().Length + 2;
            int colMaxLab = sheet1.Cells[0, 6].Value.ToString().Length + 2;
            int colMaxCertNum = sheet1.Cells[0, 7].Value.ToString().Length + 2;
            int colMaxAddInfo = sheet1.Cells[0, 9].Value.ToString().Length + 2;
            // maxColumn starts at 12, so the final width loop covers at least columns 9 to 12.
            int maxColumn = 12;
            foreach (ScanResult scanRes in _selectedScans)
            {
                sheet1.Cells[i2, 0] = scanRes.scan1.scanName;
                // The name's Length is read, so a null scanName throws and fails the export.
                if (scanRes.scan1.scanName.Length > colMaxsceanName) colMaxsceanName = scanRes.scan1.scanName.Length;
                sheet1.Cells[i2, 1] = scanRes.scanDate.ToString("dd-MMM-yyyy hh:mm:ss tt");

                // Shape, size, colour, clarity, lab, certificate and info are filled only for
                // Single scans; other scan types leave columns 2 to 8 blank. Lab and certificate
                // are checked for null before their lengths are read.
                if (scanRes.scanType == ScanType.Single)
                {
                    sheet1.Cells[i2, 2] = scanRes.scan1.shape;
                    sheet1.Cells[i2, 3] = scanRes.scan1.size + " ct";
                    sheet1.Cells[i2, 4] = scanRes.scan1.color;
                    sheet1.Cells[i2, 5] = scanRes.scan1.clarity;
                    sheet1.Cells[i2, 6] = scanRes.scan1.lab;
                    if ((scanRes.scan1.lab != null) && (scanRes.scan1.lab.Length > colMaxLab)) colMaxLab = scanRes.scan1.lab.Length;
                    sheet1.Cells[i2, 7] = scanRes.scan1.certificateNum;
                    if ((scanRes.scan1.certificateNum != null) && (scanRes.scan1.certificateNum.Length > colMaxCertNum)) colMaxCertNum = scanRes.scan1.certificateNum.Length;
                    sheet1.Cells[i2, 8] = scanRes.scan1.addInfo;
                }
                string linkValue = "";
                string embedValue = "";
                int cloudCount = Utils.countCloudStorage();
                if (cloudCount == 0)
                {
                    linkValue = "No link";
                    embedValue = "No Embed";
                }
                // As in the CSV rows, cells from column 9 on are placed by currentColumn, which
                // advances only for the groups this scan was saved to. They line up with the
                // header groups only when the scan's flags match the enabled settings.
                int currentColumn = 9;
                if (scanRes.savedAWS || scanRes.SavedExternalAws)
                {
                    string b2c = "";
                    string vidLink = "";
                    string embedBZ = "";
                    string embedb2c = "";
                    // Link, b2c link and video cells go through SetCellDataAndStyle and become
                    // hyperlinks. The two branches differ only in whether DiaCamServerPath or
                    // AWSPath fills the link cell.
                    if (scanRes.DiaCamServerPath != null)
                    {
                        linkValue = scanRes.DiaCamServerPath;
                        embedBZ = scanRes.BuildScanPath();
                        embedb2c = scanRes.getB2CLink(true);
                        SetCellDataAndStyle(sheet1, i2, currentColumn, linkValue);
                        currentColumn++;

                        if (b2cEnabled)
                        {
                            b2c = scanRes.getB2CLink();
                            SetCellDataAndStyle(sheet1, i2, currentColumn, b2c);
                            currentColumn++;
                        }


                        if (scanRes.savedAWS)
                        {
                            vidLink = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.AWS);
                        }
                        else
                        {
                            vidLink = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.AWSExternalStorage);
                        }

                        SetCellDataAndStyle(sheet1, i2, currentColumn, vidLink);
                        currentColumn++;
                    }
                    else
                    {
                        linkValue = scanRes.AWSPath;
                        embedBZ = scanRes.BuildScanPath();
                        embedb2c = scanRes.getB2CLink(true);

                        SetCellDataAndStyle(sheet1, i2, currentColumn, linkValue);
                        currentColumn++;

                        if (b2cEnabled)
                        {
                            string b2clink = scanRes.getB2CLink();
                            SetCellDataAndStyle(sheet1, i2, currentColumn, b2clink);
                            currentColumn++;
                        }

                        // Same service choice as the branch above: AWS when savedAWS is set,
                        // external storage otherwise.
                        vidLink = scanRes.getVideoLinkByType(scanRes.savedAWS ? GalrodorAPI.ServiceType.AWS : GalrodorAPI.ServiceType.AWSExternalStorage);

                        SetCellDataAndStyle(sheet1, i2, currentColumn, vidLink);
                        currentColumn++;
                    }

                    if (scanRes.scanType == ScanType.Single)
                    {
                        embedValue = formEmbed.GetEmbedString(embedBZ, (decimal)400, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(embedb2c, (decimal)400, (decimal)370);
                    }
                    else
                    {
                        embedValue = formEmbed.GetEmbedString(embedBZ, (decimal)850, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(embedb2c, (decimal)850, (decimal)370);
                    }

                    // Embed cells are plain text, not hyperlinks, and their column width grows to
                    // the embed's length.
                    if (cbxEmbed.Checked)
                    {
                        sheet1.Cells[i2, currentColumn] = embedValue;
                        if (embedValue.Length > sheet1.ColumnWidths[currentColumn])
                            sheet1.ColumnWidths[currentColumn] = embedValue.Length;

                        currentColumn++;

                        if (b2cEnabled)
                        {
                            sheet1.Cells[i2, currentColumn] = embedb2c;
                            if (embedb2c.Length > sheet1.ColumnWidths[currentColumn])
                                sheet1.ColumnWidths[currentColumn] = embedb2c.Length;
                            currentColumn++;
                        }
                    }

                }
                if (scanRes.savedFTP)
                {
                    linkValue = scanRes.FTPPath;
                    SetCellDataAndStyle(sheet1, i2, currentColumn, linkValue);
                    currentColumn++;
                    string embed = "";
                    string embedb2c = "";
                    if (scanRes.scanType == ScanType.Single)
                    {
                        // Here the FTP embed is built from FTPPath itself rather than from
                        // BuildScanPath.
                        embed = formEmbed.GetEmbedString(linkValue, (decimal)400, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(scanRes.getB2CLink(true), (decimal)400, (decimal)370);
                    }
                    else
                    {
                        embed = formEmbed.GetEmbedString(linkValue, (decimal)850, (decimal)370);
                        embedb2c = formEmbed.GetEmbedString(scanRes.getB2CLink(true), (decimal)850, (decimal)370);
                    }

                    if (b2cEnabled)
                    {
                        string b2clink = scanRes.getB2CLink();
                        SetCellDataAndStyle(sheet1, i2, currentColumn, b2clink);
                        currentColumn++;
                    }
                    string vidLink = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.FTP);

                    SetCellDataAndStyle(sheet1, i2, currentColumn, vidLink);
                    currentColumn++;

                    if (cbxEmbed.Checked)
                    {
                        sheet1.Cells[i2, currentColumn] = embed;
                        if (embed.Length > sheet1.ColumnWidths[currentColumn])
                            sheet1.ColumnWidths[currentColumn] = embed.Length;
                        currentColumn++;
                        if (b2cEnabled)
                        {
                            sheet1.Cells[i2, currentColumn] = embedb2c;
                            if (embedb2c.Length > sheet1.ColumnWidths[currentColumn])
                                sheet1.ColumnWidths[currentColumn] = embedb2c.Length;
                            currentColumn++;
                        }
                    }
                }
                // The local group writes link, b2c link and video only; no embed cells are written
                // for it.
                if (scanRes.savedLocal)
                {
                    linkValue = scanRes.localPath;
                    SetCellDataAndStyle(sheet1, i2, currentColumn, linkValue);
                    currentColumn++;

                    if (b2cEnabled)
                    {
                        string b2c = scanRes.getB2CLink();
                        SetCellDataAndStyle(sheet1, i2, currentColumn, b2c);
                        currentColumn++;
                    }

                    string vidLink = scanRes.getVideoLinkByType(GalrodorAPI.ServiceType.Local);

                    SetCellDataAndStyle(sheet1, i2, currentColumn, vidLink);
                    currentColumn++;
                }

                // Same frame arithmetic as the CSV writer: scanImages halved and quartered, plus
                // 1.
                string frame1 = (scanRes.scan1.scanImages / 2 + 1).ToString();
                string frame2 = (scanRes.scan1.scanImages / 4 + 1).ToString();

                string imgString = scanRes.BuildScanPath();

                if (scanRes.savedAWS)
                {
                    imgString = imgString + "/hdimg/";
                    imgString = imgString.Replace("scan/embed/", "scan/");
                }
                else
                {
                    imgString = imgString.Replace("embed.html", "cam1/cam1_zoom_");
                }

                // Image cells always go into the three fixed columns starting at imgColIndex,
                // whatever currentColumn is, so they stay under their headers. currentColumn still
                // advances by 3 so that maxColumn covers them. Blank cells also pass through
                // SetCellDataAndStyle, which gives them an empty hyperlink.
                if (int.Parse(frame1) == int.Parse(frame2))
                {
                    SetCellDataAndStyle(sheet1, i2, imgColIndex, "");
                    currentColumn++;
                    SetCellDataAndStyle(sheet1, i2, imgColIndex + 1, "");
                    currentColumn++;
                    SetCellDataAndStyle(sheet1, i2, imgColIndex + 2, "");
                    currentColumn++;
                }
                else
                {
                    if (scanRes.localPath != null)
                    {
                        imgString = scanRes.localPath + "/cam1/cam1_zoom_";
                        imgString = imgString.Replace("/scanresult.html", "");
                    }

                    SetCellDataAndStyle(sheet1, i2, imgColIndex, imgString + "001.jpg");
                    currentColumn++;
                    SetCellDataAndStyle(sheet1, i2, imgColIndex + 1, imgString + frame1.PadLeft(3, '0') + ".jpg");
                    currentColumn++;
                    SetCellDataAndStyle(sheet1, i2, imgColIndex + 2, imgString + frame2.PadLeft(3, '0') + ".jpg");
                    currentColumn++;
                }
                // maxColumn keeps the largest currentColumn reached by any row.
                if (currentColumn > maxColumn)
                {
                    maxColumn = currentColumn;
                }
                i2++;
            }
            //Adjust size of columns 
            sheet1.ColumnWidths[0] = colMaxsceanName;
            // The date column is fixed at 24, and columns 8 and 9 at 50.
            sheet1.ColumnWidths[1] = 24;
            sheet1.ColumnWidths[6] = colMaxLab;
            sheet1.ColumnWidths[7] = colMaxCertNum;
            sheet1.ColumnWidths[8] = 50;
            sheet1.ColumnWidths[9] = 50;
            // Every column from 9 through maxColumn is set to 50, which replaces any width grown
            // earlier by SetCellDataAndStyle or the embed cells. Columns 2 to 5 are never set and
            // keep whatever width the library gives them.
            for (int i = 9; i <= maxColumn; i++)
            {
                sheet1.ColumnWidths[i] = 50;
            }

            // Adds title and author metadata and the single sheet, then Save writes the xlsx to
            // filePath. Any failure propagates to btnYes_Click.
            Simplexcel.Workbook workbook = new Simplexcel.Workbook();
            workbook.Title = "Galrodor Scans";
            workbook.Author = "Galrodor";
            workbook.Add(sheet1);

            workbook.Save(filePath);
        }

        /// <summary>
        /// Writes data into the cell at row rowNum and column count, then makes it a blue
        /// underlined hyperlink whose target is the same text. The column widens to data's length
        /// if it is narrower. data must not be null, because its Length is read after the cell is
        /// set.
        /// </summary>
        private static void SetCellDataAndStyle(Simplexcel.Worksheet sheet, int rowNum, int count, string data)
        {
            sheet.Cells[rowNum, count] = data;
            sheet.Cells[rowNum, count].Hyperlink = data;
            sheet.Cells[rowNum, count].TextColor = System.Drawing.Color.Blue;
            sheet.Cells[rowNum, count].Underline = true;
            if (sheet.ColumnWidths[count] < data.Length)
                sheet.ColumnWidths[count] = data.Length;
        }

        /// <summary>
        /// Each type change rebuilds the path in Downloads with a fresh timestamp and the new
        /// extension, discarding any path picked with Change or typed in. The constructor's first
        /// selection also runs this.
        /// </summary>
        private void cbFileType_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFilePath.Text = Path.Combine(KnownFolders.GetPath(KnownFolder.Downloads), "GalroDor_MyScans_" + DateTime.Now.ToString("dd-MMM-yyyy_hh-mm-ss")+getSelectedTypeExtension());
        }

    }

}
