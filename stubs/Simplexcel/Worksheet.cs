// Stand-in for the Simplexcel library (namespace Simplexcel): a named sheet of cells addressed by
// zero-based row and column, with column widths in characters.
using System.Collections.Generic;

namespace Simplexcel
{
    public sealed class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public CellCollection Cells { get; } = new CellCollection();
        public ColumnWidthCollection ColumnWidths { get; } = new ColumnWidthCollection();
    }

    public sealed class CellCollection
    {
        internal SortedDictionary<int, SortedDictionary<int, Cell>> Rows { get; } = new SortedDictionary<int, SortedDictionary<int, Cell>>();

        /// <summary>Reading an empty position gives a new empty cell there, so it can be formatted.</summary>
        public Cell this[int row, int column]
        {
            get
            {
                SortedDictionary<int, Cell> cells;
                if (!Rows.TryGetValue(row, out cells))
                {
                    cells = Rows[row] = new SortedDictionary<int, Cell>();
                }
                Cell cell;
                if (!cells.TryGetValue(column, out cell))
                {
                    cell = cells[column] = new Cell();
                }
                return cell;
            }
            set
            {
                SortedDictionary<int, Cell> cells;
                if (!Rows.TryGetValue(row, out cells))
                {
                    cells = Rows[row] = new SortedDictionary<int, Cell>();
                }
                cells[column] = value;
            }
        }
    }

    public sealed class ColumnWidthCollection
    {
        internal SortedDictionary<int, double> Widths { get; } = new SortedDictionary<int, double>();

        /// <summary>A column whose width was never set reads 0 and keeps Excel's default width.</summary>
        public double this[int column]
        {
            get
            {
                double width;
                return Widths.TryGetValue(column, out width) ? width : 0;
            }
            set { Widths[column] = value; }
        }
    }
}
