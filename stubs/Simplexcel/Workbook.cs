// Stand-in for the Simplexcel library (namespace Simplexcel): a workbook of worksheets that Save
// writes as a real .xlsx file (cells, values, bold, underline, borders, hyperlinks, text colours,
// column widths, title and author) by handing on to DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Simplexcel
{
    public sealed class Workbook
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public string Title { get; set; }
        public string Author { get; set; }

        public void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }

        public void Save(string filename)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filename, SpreadsheetDocumentType.Workbook))
            {
                document.PackageProperties.Title = Title;
                document.PackageProperties.Creator = Author;
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new X.Workbook(new X.Sheets());
                StyleTable styles = new StyleTable();

                uint sheetId = 1;
                foreach (Worksheet sheet in _sheets)
                {
                    WorksheetPart sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = BuildSheet(sheet, sheetPart, styles);
                    workbookPart.Workbook.Sheets.AppendChild(new X.Sheet
                    {
                        Id = workbookPart.GetIdOfPart(sheetPart),
                        SheetId = sheetId++,
                        Name = sheet.Name
                    });
                }

                WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = styles.ToStylesheet();
                workbookPart.Workbook.Save();
            }
        }

        private static X.Worksheet BuildSheet(Worksheet sheet, WorksheetPart sheetPart, StyleTable styles)
        {
            X.Worksheet result = new X.Worksheet();
            if (sheet.ColumnWidths.Widths.Count > 0)
            {
                result.AppendChild(new X.Columns(sheet.ColumnWidths.Widths.Select(w => new X.Column
                {
                    Min = (uint)w.Key + 1,
                    Max = (uint)w.Key + 1,
                    Width = w.Value,
                    CustomWidth = true
                })));
            }

            X.SheetData data = result.AppendChild(new X.SheetData());
            X.Hyperlinks links = new X.Hyperlinks();
            foreach (KeyValuePair<int, SortedDictionary<int, Cell>> row in sheet.Cells.Rows)
            {
                X.Row xRow = data.AppendChild(new X.Row { RowIndex = (uint)row.Key + 1 });
                foreach (KeyValuePair<int, Cell> entry in row.Value.Where(c => c.Value != null))
                {
                    Cell cell = entry.Value;
                    string reference = ColumnName(entry.Key) + (row.Key + 1);
                    X.Cell xCell = new X.Cell { CellReference = reference, StyleIndex = styles.IndexOf(cell) };
                    if (cell.Value != null)
                    {
                        // Every value, numbers included, is written through Convert.ToString as an
                        // inline string, so Excel shows it as text; Simplexcel writes numeric
                        // values as number cells.
                        xCell.DataType = X.CellValues.InlineString;
                        xCell.InlineString = new X.InlineString(new X.Text(Convert.ToString(cell.Value)) { Space = SpaceProcessingModeValues.Preserve });
                    }
                    xRow.AppendChild(xCell);

                    Uri uri;
                    if (!string.IsNullOrEmpty(cell.Hyperlink) && Uri.TryCreate(cell.Hyperlink, UriKind.Absolute, out uri))
                    {
                        HyperlinkRelationship rel = sheetPart.AddHyperlinkRelationship(uri, true);
                        links.AppendChild(new X.Hyperlink { Reference = reference, Id = rel.Id });
                    }
                }
            }
            if (links.HasChildren)
            {
                result.AppendChild(links);
            }
            return result;
        }

        private static string ColumnName(int column)
        {
            string name = "";
            for (int n = column + 1; n > 0; n = (n - 1) / 26)
            {
                name = (char)('A' + (n - 1) % 26) + name;
            }
            return name;
        }

        /// <summary>Collects one font per bold/underline/colour mix and one cell format per font and border.</summary>
        private sealed class StyleTable
        {
            private readonly List<Tuple<bool, bool, int>> _fonts = new List<Tuple<bool, bool, int>> { Tuple.Create(false, false, Color.Black.ToArgb()) };
            private readonly List<Tuple<int, bool>> _formats = new List<Tuple<int, bool>> { Tuple.Create(0, false) };

            public uint IndexOf(Cell cell)
            {
                Tuple<bool, bool, int> font = Tuple.Create(cell.Bold, cell.Underline, cell.TextColor.ToArgb());
                if (!_fonts.Contains(font))
                {
                    _fonts.Add(font);
                }
                Tuple<int, bool> format = Tuple.Create(_fonts.IndexOf(font), cell.Border == CellBorder.All);
                if (!_formats.Contains(format))
                {
                    _formats.Add(format);
                }
                return (uint)_formats.IndexOf(format);
            }

            public X.Stylesheet ToStylesheet()
            {
                X.Fonts fonts = new X.Fonts(_fonts.Select(f =>
                {
                    X.Font font = new X.Font();
                    if (f.Item1) font.AppendChild(new X.Bold());
                    if (f.Item2) font.AppendChild(new X.Underline());
                    font.AppendChild(new X.FontSize { Val = 11 });
                    font.AppendChild(new X.Color { Rgb = f.Item3.ToString("X8") });
                    font.AppendChild(new X.FontName { Val = "Calibri" });
                    return font;
                }));
                X.Fills fills = new X.Fills(
                    new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None }),
                    new X.Fill(new X.PatternFill { PatternType = X.PatternValues.Gray125 }));
                X.Borders borders = new X.Borders(
                    new X.Border(new X.LeftBorder(), new X.RightBorder(), new X.TopBorder(), new X.BottomBorder(), new X.DiagonalBorder()),
                    new X.Border(
                        new X.LeftBorder { Style = X.BorderStyleValues.Thin },
                        new X.RightBorder { Style = X.BorderStyleValues.Thin },
                        new X.TopBorder { Style = X.BorderStyleValues.Thin },
                        new X.BottomBorder { Style = X.BorderStyleValues.Thin },
                        new X.DiagonalBorder()));
                X.CellFormats formats = new X.CellFormats(_formats.Select(f => new X.CellFormat
                {
                    FontId = (uint)f.Item1,
                    FillId = 0,
                    BorderId = f.Item2 ? 1u : 0u,
                    FormatId = 0,
                    ApplyFont = f.Item1 != 0,
                    ApplyBorder = f.Item2
                }));
                return new X.Stylesheet(fonts, fills, borders,
                    new X.CellStyleFormats(new X.CellFormat { FontId = 0, FillId = 0, BorderId = 0 }), formats);
            }
        }
    }
}
