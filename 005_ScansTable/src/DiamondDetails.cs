/*
 * Holds a stone's grading and certificate values, all kept as plain strings with no parsing or
 * checks. DockData creates an empty instance when it is built from a category string alone.
 */
using CyreRel;

namespace ScansTable
{
    public class DiamondDetails
    {
        public string Cut { get; set; }
        public string Polish { get; set; }
        public string Symmetry { get; set; }
        public string Fluorescence { get; set; }
        public string Depth { get; set; }
        public string Table { get; set; }
        public string Measurements { get; set; }
        public string Culet { get; set; }
        public string Girdle { get; set; }
        public string Cert_Number { get; set; }
        public string Comments { get; set; }
        public string RAP { get; set; }
        public string Ct { get; set; }
    } 
}
