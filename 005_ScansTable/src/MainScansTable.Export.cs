/*
 * Exports and shares scans from the table. It fetches lab certificate data for one scan, writes
 * QR-code label PDFs, builds xlsx and CSV sheets of scan details and derived media links, sends
 * scan links, and builds the video context menu. Handlers read the scan from the clicked button's
 * DataContext or pull lists from NewScansDB, either through GetScans or the IsSelected entries of
 * OldScans. Several handlers first pass a feature check on Globals and otherwise show the enable
 * prompt. The xlsx and CSV writers derive the same video and image URLs from each scan's BaseLink,
 * adding a slash only when BaseLink lacks a trailing one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using CyreRel;
using log4net;
using iTextSharp;
using iTextSharp.text;
using System.Collections.Generic;
using System.Windows.Threading;
using iTextSharp.text.pdf;
using System.Diagnostics;
using Simplexcel;
using Cell = Simplexcel.Cell;
using System.Windows.Input;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;

namespace ScansTable
{
    /// <summary>
    /// Interaction logic for MainScansTable.xaml
    /// </summary>
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Looks up certificate data for the scan bound to the clicked button. A non-modal wait
        /// window is shown first and closed on every exit path. GetCertificate runs on a worker
        /// thread so the UI stays responsive while waiting. A null result is reported as a lost
        /// connection. One known errMsg text is reported as wrong entries, and any other errMsg not
        /// equal to "OK" is shown as is. Only "OK" lets UpdateFromDictionary copy the data into the
        /// scan.
        /// </summary>
        private async void GetCertButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button's DataContext must be a NewScan; any other type throws
            // InvalidCastException before the wait window is shown.
            var TempNewScan = (NewScan)((System.Windows.Controls.Button)sender).DataContext;
            var LabConnect = new Confirm(ConfirmMessageType.Message) { Header = "Connecting to " + TempNewScan.Lab, TopMessage = "Searching certificate... Please wait." };
            LabConnect.Show();
            // When the Labs feature check fails nothing is fetched: the user gets the enable
            // prompt and the wait window is closed.
            if (Globals.TorberioAPI.GetFeatures(Features.Labs, true))
            {
                try
                {
                    // The empty dictionary is replaced inside the Task.Run lambda by whatever
                    // GetCertificate returns, and that value may be null.
                    System.Collections.Generic.Dictionary<string, string> ItemDictionary_Out = new System.Collections.Generic.Dictionary<string, string>();
                    // certButton stays hidden during the lookup. The early-return failure branches
                    // show it again, while the success path and the catch block leave it hidden.
                    certButton.Visibility = Visibility.Hidden;
                    await Task.Run(() =>
                    {
                        ItemDictionary_Out = TempNewScan.GetCertificate();
                    });
                    // One OK-button dialog is prepared here and reused by the three failure
                    // branches, each with its own TopMessage text.
                    var x = new Confirm(ConfirmMessageType.OkButton) { Header = "Connecting to " + TempNewScan.Lab };
                    // GetCertificate returning null is treated as a network failure. Only this
                    // branch sets certPopUp closed and then open again after the dialog.
                    if (ItemDictionary_Out == null)
                    {
                        LabConnect.Close();
                        x.TopMessage = "Internet connection is unavailable.\r\nPlease check your internet settings";
                        x.ShowDialog();
                        this.certPopUp.IsOpen = false;
                        this.certPopUp.IsOpen = true;
                        certButton.Visibility = Visibility.Visible;
                        // Each failure branch blocks the calling thread for a fixed pause after
                        // its dialog closes: 1000 ms here and in the wrong-entries branch, and
                        // 3000 ms for other error messages.
                        Thread.Sleep(1000);
                        return;
                    }
                    // Indexing "errMsg" expects that key in every non-null result. A missing key
                    // throws KeyNotFoundException, which the catch block below reports as a
                    // generic retry message.
                    if (ItemDictionary_Out["errMsg"] == "Please check your entries and try again.")
                    {
                        LabConnect.Close();
                        x.TopMessage = "Certificate number or size are wrong.\r\nPlease check your entries and try again.";
                        x.ShowDialog();
                        certButton.Visibility = Visibility.Visible;
                        Thread.Sleep(1000);
                        return;
                    }
                    // Any errMsg other than the exact string "OK" is shown to the user verbatim.
                    if (ItemDictionary_Out["errMsg"] != "OK")
                    {
                        LabConnect.Close();
                        x.TopMessage = ItemDictionary_Out["errMsg"].ToString();
                        x.ShowDialog();
                        certButton.Visibility = Visibility.Visible;
                        Thread.Sleep(3000);
                        return;
                    }
                    LabConnect.Close();
                    // Only a result whose errMsg is exactly "OK" reaches this point.
                    TempNewScan.UpdateFromDictionary(ItemDictionary_Out);
                }
                catch (Exception er)
                {
                    // Any exception from the lookup or the checks above is written to the console
                    // and reported with a generic retry dialog. certPopUp is not reopened in this
                    // path.
                    Console.WriteLine(" Exexeption: \n\n\n\n" + er);
                    LabConnect.Close();
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Connecting to " + TempNewScan.Lab, TopMessage = "Please Try agin later" }.ShowDialog();
                }
            }
            else
            {
                contactTorbeRioToEnable();
                LabConnect.Close();
            }
        }

        /// <summary>
        /// Simulates a click on the static AllBtn by raising ButtonBase.ClickEvent on it, so every
        /// handler attached to that button runs as if the user had clicked it. It logs the managed
        /// thread id before raising the event.
        /// </summary>
        public static void AllbuttonClick()
        {
            Console.WriteLine("refrashTable Task on thread {0} started.",
                   Thread.CurrentThread.ManagedThreadId);
            AllBtn.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Event-handler overload that ignores its arguments and calls the string overload with
        /// null as the location.
        /// </summary>
        public static void MakeQR(object sender, EventArgs e)
        {
            MakeQR(null);
        }

        /// <summary>
        /// Writes a PDF with one small page per scan from GetScans(null, true, true), each page
        /// holding a QR code of the scan's Link above its Name, then opens the file. Nothing
        /// happens when the list is empty. Any exception while building the file, including one
        /// caused by a null loc, is swallowed and the method returns, so callers see no error. The
        /// finally block closes the document in every case.
        /// </summary>
        public static void MakeQR(string loc = null)
        {
            List<NewScan> Scans = NewScansDB.GetScans(null, true, true);
            if (Scans.Count >= 1)
            {
                // Each page is 80 by 60 points with all margins zero, so the content fills a
                // label-sized page.
                Document doc = new Document(new iTextSharp.text.Rectangle(80, 60), 0, 0, 0, 0);

                FileStream fs;
                PdfWriter writer;
                try
                {
                    // i counts the pages written. A new page is started before every scan except
                    // the first, because Open already provides the first page.
                    int i = 0;
                    // FileMode.Create overwrites any existing file at loc.
                    fs = new FileStream(loc, FileMode.Create);
                    iTextSharp.text.Font titlefont = FontFactory.GetFont("Arial", 8, Font.BOLD, BaseColor.Black);
                    // The name under each QR code is 3-point bold Helvetica, small enough to fit
                    // under the image on a 60-point-high page.
                    iTextSharp.text.Font normalfont = FontFactory.GetFont(FontFactory.HELVETICA, 3, Font.BOLD, BaseColor.Black);
                    writer = PdfWriter.GetInstance(doc, fs);

                    // we add content
                    doc.Open();

                    foreach (var s in Scans)
                    {
                        if (i != 0)
                            doc.NewPage();
                        i++;

                        // The QR code encodes s.Link with error correction level Q. It is rendered
                        // as PNG bytes at 20 pixels per module and then scaled to fit within 50 by
                        // 50 points.
                        var barcode = new QRCoder.PngByteQRCode(new QRCoder.QRCodeGenerator().CreateQrCode(s.Link, QRCoder.QRCodeGenerator.ECCLevel.Q));
                        iTextSharp.text.Image pdfImage = iTextSharp.text.Image.GetInstance(barcode.GetGraphic(20));
                        pdfImage.ScaleToFit(50f, 50f);
                        // A one-column table 70 points wide, centred, stacks the image cell over
                        // the name cell. On the 80-point page this leaves 5 points on each side.
                        PdfPTable table = new PdfPTable(1);
                        table.TotalWidth = 70f;
                        table.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.SpacingAfter = 0f;

                        PdfPCell cell = new PdfPCell(pdfImage);
                        cell.Rotation = 0;
                        cell.Rowspan = 1;
                        cell.VerticalAlignment = Element.ALIGN_BOTTOM;
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                        table.AddCell(cell);

                        PdfPCell cell2 = new PdfPCell(new Phrase(s.Name, normalfont));
                        cell2.Rotation = 0;
                        cell2.Rowspan = 2;
                        cell2.Border = iTextSharp.text.Rectangle.NO_BORDER;
                        cell2.VerticalAlignment = Element.ALIGN_TOP;
                        cell2.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.AddCell(cell2);

                        doc.Add(table);
                    }
                    // we close the document
                    doc.Close();
                    // Reached only after a successful build. The shell opens the PDF with the
                    // program associated with .pdf files.
                    System.Diagnostics.Process.Start(loc);
                }
                catch
                {
                    // Any failure, such as a null path or a file that cannot be created, ends the
                    // method silently; the finally block still runs.
                    return;
                }
                finally
                {
                    doc.Close();
                }
            }
        }

        /// <summary>
        /// Builds a share text from the scan. Item and name go on the first line, then company,
        /// colour, weight, clarity and lab, then the link, followed by a blank line. %0A is a
        /// URL-encoded line break. For example, Item "A1" and Name "Oval" start the text as "A1
        /// Oval%0A".
        /// </summary>
        private void Whatsapp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var tempscan = (NewScan)((System.Windows.Controls.Button)sender).DataContext;
            var link = tempscan.Item + " " + tempscan.Name + "%0A" + tempscan.CompanyName + ", " + tempscan.Color + ", " + tempscan.Weight + ", " + tempscan.Clarity + ", " + tempscan.Lab + "%0A" + tempscan.Link + "%0A%0A";
            SendWhatsApp(link);
        }

        /// <summary>
        /// Shares only the scan's Link through SendFacebook; no other scan fields are sent.
        /// </summary>
        private void FB_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var tempscan = (NewScan)((System.Windows.Controls.Button)sender).DataContext;
            SendFacebook(tempscan.Link);
        }

        private void Qr_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Writes an xlsx workbook with one sheet: a bold, bordered header row, then one row per
        /// scan. Each row holds the scan details and hyperlinks to the scan page, video and three
        /// images, plus an embed code and, when b2c is on, a B2C link. Name, lab and certificate
        /// widths start from the header text length plus 2 and grow to the longest value. Link
        /// columns grow inside SetCellDataAndStyle. Workbook.Save writes the file to filePath.
        /// </summary>
        public static void CreateExcle2007File(string filePath, NewScan tempscan = null)
        {
            // The header is built only when this call returns at least one scan. The rows below
            // come from a separate GetScans() call with no arguments, or from tempscan if given.
            if (NewScansDB.GetScans(null, true, true).Count >= 1)
            {
                Worksheet sheet = new Worksheet("Galrodor Scans");

                // count is the next header column and ends as the number of header columns: 15, or
                // 16 when b2c is on. The styling loop below therefore covers exactly the filled
                // header cells.
                int count = 0;
                sheet.Cells[0, count++] = (Cell)"Scan Name";
                sheet.Cells[0, count++] = (Cell)"Scan Date";
                sheet.Cells[0, count++] = (Cell)"Shape";
                sheet.Cells[0, count++] = (Cell)"Size";
                sheet.Cells[0, count++] = (Cell)"Color";
                sheet.Cells[0, count++] = (Cell)"Clarity";
                sheet.Cells[0, count++] = (Cell)"Lab";
                sheet.Cells[0, count++] = (Cell)"Certificate Number";
                sheet.Cells[0, count++] = (Cell)"Additional Info";
                sheet.Cells[0, count++] = (Cell)"Link";
                sheet.Cells[0, count++] = (Cell)"MP4 Video Link";

                sheet.Cells[0, count++] = (Cell)"Front image";
                sheet.Cells[0, count++] = (Cell)"Back image";
                sheet.Cells[0, count++] = (Cell)"Side image";
                sheet.Cells[0, count++] = (Cell)"Embed code";
                if(Globals.settings.b2c)
                    sheet.Cells[0, count++] = (Cell)"B2C Link";

                for (int i = 0; i < count; i++)
                {
                    sheet.Cells[0, i].Bold = true;
                    sheet.Cells[0, i].Border = CellBorder.All;
                }
                int rowNum = 1;
                // The width trackers start at the header length plus 2. "Scan Name" gives 11,
                // "Lab" in column 6 gives 5, and "Certificate Number" in column 7 gives 20. Each
                // tracker grows to the length of any longer value in the rows.
                int NameMaxLength = sheet.Cells[0, 0].Value.ToString().Length + 2;
                int LabMaxLength = sheet.Cells[0, 6].Value.ToString().Length + 2;
                int CertMaxLength = sheet.Cells[0, 7].Value.ToString().Length + 2;
                // colNum bounds the width loop at the end, which covers columns 9 to 13: Link, MP4
                // Video Link and the three image columns.
                int colNum = 13;

                // Rows come from GetScans() when tempscan is null. With a scan passed in, the file
                // holds the header row and that scan.
                List<NewScan> rowScans = tempscan == null ? NewScansDB.GetScans() : new List<NewScan> { tempscan };
                {
                    if (rowScans.Count >= 1)
                    {
                        foreach (var scan in rowScans)
                        {
                            int i = 0;
                            sheet.Cells[rowNum, i++] = (Cell)scan.Name;
                            if (scan.Name.Length > NameMaxLength)
                                NameMaxLength = scan.Name.Length;
                            // The pattern gives day, abbreviated month name, four-digit year and a
                            // 12-hour time with an AM/PM designator. Column 1 is later fixed at
                            // width 24 for it.
                            sheet.Cells[rowNum, i++] = (Cell)scan.ScanDate.ToString("dd-MMM-yyyy hh:mm:ss tt");
                            sheet.Cells[rowNum, i++] = (Cell)scan.Shape;
                            // Weight gets a " ct" suffix unless it is empty, so "1.02" becomes
                            // "1.02 ct". An empty weight leaves the cell empty.
                            sheet.Cells[rowNum, i++] = (Cell)(scan.Weight != "" ? (scan.Weight.ToString() + " ct") : "");
                            sheet.Cells[rowNum, i++] = (Cell)scan.Color;
                            sheet.Cells[rowNum, i++] = (Cell)scan.Clarity;
                            sheet.Cells[rowNum, i++] = (Cell)scan.Lab;
                            // Lab and certificate lengths are measured only when the value is
                            // non-null, so a null value leaves the tracked width unchanged.
                            if (scan.Lab != null && scan.Lab.Length > LabMaxLength)
                                LabMaxLength = scan.Lab.Length;
                            sheet.Cells[rowNum, i++] = (Cell)scan.Cert_Number;
                            if (scan.Cert_Number != null && scan.Cert_Number.Length > CertMaxLength)
                                CertMaxLength = scan.Cert_Number.Length;
                            sheet.Cells[rowNum, i++] = (Cell)scan.Comments;
                            ////Insert Link///////////
                            SetCellDataAndStyle(sheet, rowNum, i++, scan.Link);
                            ////VideoLink///////////
                            if (!scan.PairScan)
                            {
                                if (scan.BaseLink[scan.BaseLink.Length - 1] != '/')
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "/video");
                                else
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "video");
                            }
                            else
                            {
                                SetCellDataAndStyle(sheet, rowNum, i++, "");
                            }

                            // PadLeft(3, '0') turns these fixed numbers into "076" and "038".
                            // Together with 001 they give the image names written in the Front,
                            // Back and Side columns, in that order.
                            var tempMaxNumber = (76).ToString();
                            var tempMinNumber = (38).ToString();

                            /////////Insert Image FrontView////////
                            if (!scan.PairScan)
                            {
                                // This follows the same trailing-slash rule as the video link:
                                // "hdimg/..." is appended directly or after an added '/'. Pair
                                // scans get three empty link cells so that later columns stay
                                // aligned with the header.
                                if (scan.BaseLink[scan.BaseLink.Length - 1] == '/')
                                {
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "hdimg/001.jpg");
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "hdimg/" + ((tempMaxNumber).PadLeft(3, '0')) + ".jpg");
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "hdimg/" + ((tempMinNumber).PadLeft(3, '0')) + ".jpg");
                                }
                                else
                                {
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "/hdimg/001.jpg");
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "/hdimg/" + ((tempMaxNumber).PadLeft(3, '0')) + ".jpg");
                                    SetCellDataAndStyle(sheet, rowNum, i++, scan.BaseLink + "/hdimg/" + ((tempMinNumber).PadLeft(3, '0')) + ".jpg");
                                }
                            }
                            else
                            {
                                SetCellDataAndStyle(sheet, rowNum, i++, "");
                                SetCellDataAndStyle(sheet, rowNum, i++, "");
                                SetCellDataAndStyle(sheet, rowNum, i++, "");
                            }

                            ///////// Insert Embed Code/////////
                            sheet.Cells[rowNum, i++] = (Cell)scan.GetEmbedLink;

                            // The B2C cell is written only when b2c is on, which matches the
                            // optional last header column.
                            if (Globals.settings.b2c)
                                sheet.Cells[rowNum, i++] = (Cell)scan.B2CLink;
                            rowNum++;
                        }
                    }
                }
                // Widths are applied after all rows are written. The date column is fixed at 24,
                // the tracked maxima go to name, lab and certificate, and CertMaxLength is also
                // used for Additional Info. Setting columns 9 to 13 to 50 replaces any width
                // SetCellDataAndStyle gave the link, video and image columns.
                sheet.ColumnWidths[0] = NameMaxLength;
                sheet.ColumnWidths[1] = 24;
                sheet.ColumnWidths[6] = LabMaxLength;
                sheet.ColumnWidths[7] = CertMaxLength;
                sheet.ColumnWidths[8] = CertMaxLength;
                sheet.ColumnWidths[9] = 50;
                for (int i = 9; i <= colNum; i++)
                {
                    sheet.ColumnWidths[i] = 50;
                }
                Workbook book = new Workbook();
                book.Title = "Galrodor Scans";
                book.Author = "Galrodor";
                book.Add(sheet);
                book.Save(filePath);
            }
        }

        /// <summary>
        /// Writes a CSV to filePath with a header line and one line per scan marked IsSelected in
        /// OldScans, each field wrapped in double quotes. Scans with a non-empty Pairs list keep
        /// only name, date and comments in the first nine fields. The media links follow the same
        /// slash rules as the xlsx export.
        /// </summary>
        private void CreateCSVFile(string filePath)
        {
            StringBuilder sb = new StringBuilder();
            // The format quotes nine fields and separates them with commas. The header and each
            // row start from it, and further quoted columns are appended by string concatenation.
            var format = "\"{0}\"," +
                        "\"{1}\"," +
                        "\"{2}\"," +
                        "\"{3}\"," +
                        "\"{4}\"," +
                        "\"{5}\"," +
                        "\"{6}\"," +
                        "\"{7}\"," +
                        "\"{8}\"";
            string header = "";
            header = string.Format(format,
                    "Scan Name",
                    "Scan Date",
                    "Shape",
                    "Size",
                    "Color",
                    "Clarity",
                    "Lab",
                    "Certificate Number",
                    "Additional Info");
            header += "," + "\"Link\"";
            header += "," + "\"MP4 Video Link\"";
            // With b2c on, a "B2C Link" column appears twice: after the video column and at the
            // end. Each row below writes scan.B2CLink in both places, so headers and values stay
            // aligned.
            if (Globals.settings.b2c)
                header += "," + "\"B2C Link\"";
            header += "," + "\"Front Image\"";
            header += "," + "\"Back Image\"";
            header += "," + "\"Side Image\"";
            header += "," + "\"Embed Code\"";
            if (Globals.settings.b2c)
                header += "," + "\"B2C Link\"";
            sb.AppendLine(header);

            // With no selected scans the file is still written, holding only the header line.
            if (NewScansDB.OldScans.Where(x => x.IsSelected).ToList().Count >= 1)
            {
                foreach (var scan in NewScansDB.OldScans.Where(x => x.IsSelected))
                {
                    // The header variable is reused as the line buffer for each scan. For scans
                    // without pairs, the ternaries keep a non-empty value and give "" for an empty
                    // one.
                    if (scan.Pairs.Count == 0)
                    {
                        header = string.Format(format,
                              scan.Name,
                              scan.ScanDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                scan.Shape != "" ? scan.Shape : "",
                                scan.Weight != "" ? (scan.Weight.ToString() + " ct") : "",
                                scan.Color != "" ? scan.Color : "",
                                scan.Clarity != "" ? scan.Clarity : "",
                                scan.Lab != "" ? scan.Lab : "",
                                scan.Cert_Number != "" ? scan.Cert_Number : "",
                                scan.Comments != "" ? scan.Comments : "");
                    }
                    else
                    {
                        // Paired scans write the six fields from Shape to Certificate Number as
                        // empty quoted fields.
                        header = string.Format(format,
                          scan.Name,
                          scan.ScanDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            scan.Comments != "" ? scan.Comments : "");
                    }
                    ////Insert Link///////////
                    header += ",\"" + scan.Link + "\"";
                    // Pair scans get a quoted single space where the video link would go, whereas
                    // the xlsx export uses an empty cell.
                    if (!scan.PairScan)
                    {
                        if (scan.BaseLink[scan.BaseLink.Length - 1] != '/')
                            header += ",\"" + scan.BaseLink + "/video\"";
                        else
                            header += ",\"" + scan.BaseLink + "video\"";
                    }
                    else
                    {
                        header += ",\" \"";
                    }

                    if (Globals.settings.b2c)
                        header += ",\"" + scan.B2CLink + "\"";

                    // With the fixed values 76 and 38 the equality test below is never true. Only
                    // PairScan therefore decides whether the three image fields become quoted
                    // spaces.
                    var tempMaxNumber = (76).ToString();
                    var tempMinNumber = (38).ToString();

                    /////////Insert Image FrontView////////
                    if (int.Parse(tempMaxNumber) == int.Parse(tempMinNumber) || scan.PairScan)
                    {
                        header += ",\" \"";
                        header += ",\" \"";
                        header += ",\" \"";
                    }
                    else if (scan.BaseLink[scan.BaseLink.Length - 1] == '/')
                    {
                        header += ",\"" + scan.BaseLink + "hdimg/001.jpg\"";
                        header += ",\"" + scan.BaseLink + "hdimg/" + ((tempMaxNumber).PadLeft(3, '0')) + ".jpg\"";
                        header += ",\"" + scan.BaseLink + "hdimg/" + ((tempMinNumber).PadLeft(3, '0')) + ".jpg\"";
                    }
                    else
                    {
                        header += ",\"" + scan.BaseLink + "/hdimg/001.jpg\"";
                        header += ",\"" + scan.BaseLink + "/hdimg/" + ((tempMaxNumber).PadLeft(3, '0')) + ".jpg\"";
                        header += ",\"" + scan.BaseLink + "/hdimg/" + ((tempMinNumber).PadLeft(3, '0')) + ".jpg\"";
                    }

                    header += ",\"" + scan.GetEmbedLink + "\"";
                    if (Globals.settings.b2c)
                        header += ",\"" + scan.B2CLink + "\"";
                    sb.AppendLine(header);
                }
            }
            // File.WriteAllText replaces any existing file and writes UTF-8 without a byte-order
            // mark.
            File.WriteAllText(filePath, sb.ToString());
        }

        /// <summary>
        /// Add link info to sheet. If cell width is smaller then link it is increased
        /// </summary>
        private static void SetCellDataAndStyle(Worksheet sheet, int rowNum, int count, string data)
        {
            // The cell gets the string both as its text and as its hyperlink, underlined. The
            // widest link written so far therefore sets the column width. An empty string still
            // produces an underlined empty cell.
            sheet.Cells[rowNum, count] = (Cell)data;
            sheet.Cells[rowNum, count].Hyperlink = data;
            sheet.Cells[rowNum, count].Underline = true;
            if (sheet.ColumnWidths[count] < data.Length)
                sheet.ColumnWidths[count] = data.Length;
        }

        /// <summary>
        /// Exports only the clicked row's scan to a fixed file name on the desktop.
        /// CreateExcle2007File still writes nothing unless GetScans(null, true, true) returns at
        /// least one scan.
        /// </summary>
        private void Exel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CreateExcle2007File(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Galrodor Scans.xlsx", (NewScan)((System.Windows.Controls.Button)sender).DataContext);
        }

        /// <summary>
        /// Toggles the row details on double-click: Collapsed becomes Visible, and any other state
        /// becomes Collapsed. Senders that are not a DataGridRow are ignored.
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.DataGridRow DT)
            {
                if (((System.Windows.Controls.DataGridRow)sender).DetailsVisibility == Visibility.Collapsed)
                {
                    ((System.Windows.Controls.DataGridRow)sender).DetailsVisibility = Visibility.Visible;
                }
                else
                {
                    ((System.Windows.Controls.DataGridRow)sender).DetailsVisibility = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// After the manual_cert feature check, calls SendWhatsApp with null instead of a built
        /// text. A failed check shows the enable prompt and stops.
        /// </summary>
        private void Whatsapp_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Globals.TorberioAPI.GetFeatures(Features.manual_cert, true))
            {
                contactTorbeRioToEnable();
                return;
            }
            SendWhatsApp(null);
        }

        /// <summary>
        /// Exports every scan from GetScans() once the user picks a path. The list is fetched
        /// before the dialog opens. The writer is chosen only by whether the chosen name contains
        /// ".csv", so "a.csv.xlsx" would be written as CSV.
        /// </summary>
        private void Exel_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            List<NewScan> allScans = NewScansDB.GetScans();
            // The default name carries the current time in dd.MM.yyyy_HH.mm form with a .csv
            // extension, and CSV is the first filter.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog() { Filter = "CSV file (*.csv)|*.csv|xlsx file (*.xlsx)|*.xlsx", InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop), FileName = "GalroDor_Scans_" + DateTime.Now.ToString("dd.MM.yyyy_HH.mm") + ".csv", DefaultExt = ".csv" };
            var diag = saveFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true, meaning the user
            // confirmed a path, goes on.
            if (diag == true)
            {
                if (saveFileDialog.FileName.Contains(".csv"))
                    Utils.CreateCSVFile(saveFileDialog.FileName, allScans);
                else
                    Utils.CreateExcle2007File(saveFileDialog.FileName, allScans);
            }
        }

        /// <summary>
        /// Instance overload bound to the button. It asks for a PDF path and passes it to the
        /// static MakeQR; a cancelled dialog writes nothing.
        /// </summary>
        private void MakeQR(object sender, System.Windows.RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog() { Filter = "PDF file (*.pdf)|*.pdf", InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop), FileName = "GalroDor Scans QR.pdf" };
            var diag = saveFileDialog.ShowDialog();
            if (diag == true)
            {
                MakeQR(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// After the manual_cert check, calls SendFacebook once for each selected scan in OldScans,
        /// in list order.
        /// </summary>
        private void SendFacebook(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Globals.TorberioAPI.GetFeatures(Features.manual_cert, true))
            {
                contactTorbeRioToEnable();
                return;
            }
            foreach (var scan in NewScansDB.OldScans.Where(x => x.IsSelected))
            {
                SendFacebook(scan.Link);
            }
        }

        /// <summary>
        /// Builds a fresh context menu, stores it in m and opens it. Its six video actions are
        /// open, download, create and recreate, with normal and HQ variants of open and download.
        /// Their enabled state comes from the scans returned by GetScans(null, true, true). The
        /// item lambdas capture this list, so each click acts on the scans as they were when the
        /// menu was built.
        /// </summary>
        private void video_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            List<NewScan> Scans = NewScansDB.GetScans(null, true, true);
            m = new System.Windows.Controls.ContextMenu();
            m.StaysOpen = true; //  Make it stay open till we explicitly close it from our code.

            var OpenMP4 = new System.Windows.Controls.MenuItem();
            OpenMP4.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                try
                {
                    // The open actions use only the first scan, which is why they are disabled
                    // unless exactly one scan is listed.
                    Process.Start(Scans[0].SpacialLink(ScanStorage.thumbnails, "video", false));
                }
                catch (Exception ex)
                {
                    // The error dialog calls SpacialLink again to show the path that could not be
                    // opened.
                    new Confirm(ConfirmMessageType.OkButton) { Header = "ERROR", TopMessage = "cant find " +  Scans[0].SpacialLink(ScanStorage.thumbnails, "video", false)}.ShowDialog();
                }
            };
            OpenMP4.Header = "Open MP4 Video";

            var OpenMP4High = new System.Windows.Controls.MenuItem();
            OpenMP4High.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                try
                {
                    Process.Start(Scans[0].SpacialLink(ScanStorage.thumbnails, "video_high", false));
                }
                catch (Exception ex)
                {
                    new Confirm(ConfirmMessageType.OkButton) { Header = "ERROR", TopMessage = "cant find " + Scans[0].SpacialLink(ScanStorage.thumbnails, "video_high", false) }.ShowDialog();
                }
            };
            OpenMP4High.Header = "Open HQ MP4 Video";

            var DownloadMP4 = new System.Windows.Controls.MenuItem();
            DownloadMP4.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                // The normal and HQ download items differ only in the file name passed to
                // DownloadVideo_Click.
                DownloadVideo_Click("video.mp4");
            };
            DownloadMP4.Header = "Download MP4 Video";

            var DownloadMP4High = new System.Windows.Controls.MenuItem();
            DownloadMP4High.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                DownloadVideo_Click("video_high.mp4");
            };
            DownloadMP4High.Header = "Download HQ MP4 Video";

            var CreateMP4 = new System.Windows.Controls.MenuItem();
            CreateMP4.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                // The menu is hidden and closed first, because StaysOpen keeps it open after an
                // item click. Without local storage a network check must pass, and then the
                // create_mp4 feature check. CreateVideo then runs on a thread-pool task that is
                // not awaited.
                m.Visibility = Visibility.Hidden;
                m.IsOpen = false;
                if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
                {
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "No Intenet Connection" }.ShowDialog();
                    return;
                }
                if (Globals.TorberioAPI.GetFeatures(Features.create_mp4, true) == false)
                {
                    contactTorbeRioToEnable();
                    Utils.LogInfo("formmyscans/btnCreateVideo_Click: video feature disabled");
                    return;
                }
                Task.Run(() => CreateVideo());
            };
            CreateMP4.Header = "Create MP4 Video";

            var ReCreateMP4 = new System.Windows.Controls.MenuItem();
            ReCreateMP4.Header = "Recreate MP4 Video";
            ReCreateMP4.Click += (object senderObject, RoutedEventArgs eventArgs) =>
            {
                // Performs the same closing and checks as the create item, then starts
                // ReCreateVideo on a task that is not awaited.
                m.Visibility = Visibility.Hidden;
                m.IsOpen = false;
                if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
                {
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "No Intenet Connection" }.ShowDialog();
                    return;
                }
                if (Globals.TorberioAPI.GetFeatures(Features.create_mp4, true) == false)
                {
                    contactTorbeRioToEnable();
                    Utils.LogInfo("formmyscans/btnCreateVideo_Click: video feature disabled");
                    return;
                }
                Task.Run(() => ReCreateVideo());
            };

            // With one scan that has no video, only Create is enabled. With one scan that has a
            // video, Open, Download and Recreate are on and Create is off. With several scans Open
            // is off, Download and Recreate are on if any scan has a video, and Create is on if
            // any scan lacks one. With no scans every item is disabled.
            if ((Scans.Count == 1 && Scans[0].IsVideoCreated == false))
            {
                OpenMP4.IsEnabled = OpenMP4High.IsEnabled = false;
                DownloadMP4.IsEnabled = DownloadMP4High.IsEnabled = false;
            }
            else
            {
                if (Scans.Count != 1)
                    OpenMP4.IsEnabled = OpenMP4High.IsEnabled = false;
                else
                    OpenMP4.IsEnabled = OpenMP4High.IsEnabled = true;

                if (Scans.Count > 0 && Scans.Where(x => x.IsVideoCreated == true).ToList().Count > 0)
                    DownloadMP4.IsEnabled = DownloadMP4High.IsEnabled = true;
                else
                    DownloadMP4.IsEnabled = DownloadMP4High.IsEnabled = false;
            }

            if (Scans.Where(x => x.IsVideoCreated == false).ToList().Count > 0)
            {
                CreateMP4.IsEnabled = true;
            }
            else
            {
                CreateMP4.IsEnabled = false;
            }
            if (Scans.Where(x => x.IsVideoCreated == true).ToList().Count > 0)
            {
                ReCreateMP4.IsEnabled = true;
            }
            else
            {
                ReCreateMP4.IsEnabled = false;
            }

            // Items are added in the order open, open HQ, download, download HQ, create, recreate,
            // and the menu is opened immediately.
            m.Items.Add(OpenMP4);
            m.Items.Add(OpenMP4High);
            m.Items.Add(DownloadMP4);
            m.Items.Add(DownloadMP4High);
            m.Items.Add(CreateMP4);
            m.Items.Add(ReCreateMP4);
            m.IsOpen = true;
        }
    }
}
