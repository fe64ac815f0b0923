/*
 * Holds an image file extension list and a combo box entry type that pairs display text with an
 * AwsRegion.
 */
namespace cyreria
{
    using System.IO.Compression;
    using System.Windows.Forms;
    using CyreRel;
    using HtmlAgilityPack;
    using log4net;
    using Simplexcel;
    public partial class formsettings : Form
    {
        /// <summary>
        /// Entries are lowercase and include the leading dot.
        /// </summary>
        public static string[] allowedExtensions = {".jpg", ".jpeg", ".bmp", ".png", ".tif", ".tiff"};

        public class ComboboxItem
        {
            public ComboboxItem(string value, AwsRegion key)
            {
                Key = key;
                Value = value;
            }

            public AwsRegion Key { get; set; }
            public string Value { get; set; }

            /// <summary>
            /// A WinForms combo box with no DisplayMember shows ToString, so users see Value while
            /// Key carries the region.
            /// </summary>
            public override string ToString()
            {
                return Value;
            }
        }
    }
}
