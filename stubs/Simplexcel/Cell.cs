// Stand-in for the Simplexcel library (namespace Simplexcel): a worksheet cell with the value and
// the formatting that the Excel exports of 001, 003 and 005 set. Written out by Workbook.Save.
using System.Drawing;

namespace Simplexcel
{
    public enum CellBorder
    {
        All = 15
    }

    public sealed class Cell
    {
        public object Value { get; set; }
        public bool Bold { get; set; }
        public bool Underline { get; set; }
        public CellBorder Border { get; set; }
        public string Hyperlink { get; set; }
        public Color TextColor { get; set; } = Color.Black;

        public static implicit operator Cell(string value)
        {
            return new Cell { Value = value };
        }
    }
}
