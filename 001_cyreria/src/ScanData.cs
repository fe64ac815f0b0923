/*
 * Holds the descriptive fields of one scan and builds two display strings from them. getSummary
 * starts with scanName and appends each field that differs from "". getDetails trims each field,
 * skips null or empty ones and puts " ct" after the size.
 */
using System;
namespace cyreria
{
    /// <summary>
    /// Binary serialization covers every field, including the backing field behind the VideoID
    /// auto-property.
    /// </summary>
    [Serializable]
    public class ScanData
    {

        public string scanName;
        public string shape;
        public string size;
        public string color;
        public string clarity;
        public string lab;
        public string addInfo;
        public string certFile;
        public string certificateNum;
        public int VideoID { get; set; }
        public int scanImages;
        public int spinIterval;
        public int fps;

        public ScanData()
        {

        }
        public string getSummary
        {
            get
            {
                // Only "" is skipped, so a null field still appends a lone space. Example:
                // scanName "A1", shape "Round", size "1.2" and the rest "" gives "A1 Round 1.2ct".
                string summary = scanName;
                if (shape != "") summary += " " + shape;
                if (size != "") summary += " " + size + "ct";
                if (color != "") summary += " " + color;
                if (clarity != "") summary += " " + clarity;
                if (lab != "") summary += " " + lab;
                return summary;
            }

        }

        public string getDetails
        {
            get
            {
                // Example: shape "", size " 1.2 ", color "G" and the others null gives "1.2 ct G";
                // size is trimmed, but shape is used as is.
                string details = "";
                if (!string.IsNullOrEmpty(shape)) details = shape;
                if (!string.IsNullOrEmpty(size))
                {
                    if (details != "") details += " " + size.Trim() + " ct";
                    else details = size.Trim() + " ct";
                }
                if (!string.IsNullOrEmpty(color))
                {
                    if (details != "") details += " " + color.Trim();
                    else details = color.Trim();
                }
                if (!string.IsNullOrEmpty(clarity))
                {
                    if (details != "") details += " " + clarity.Trim();
                    else details = clarity.Trim();
                }
                if (!string.IsNullOrEmpty(lab))
                {
                    if (details != "") details += " " + lab.Trim();
                    else details = lab.Trim();
                }
                return details;
            }
        }
    }
}
