/*
 * Holds a text Total, an integer Selected count and a text What, with no logic.
 */
using System.Windows;
using System.Windows.Controls;
using CyreRel;

namespace ScansTable
{
    public class bottom_bar_data
    {
        public string Total { get; set; }
        public int Selected { get; set; }
        public string What { get; set; }
    }
}
