/*
 * Holds one scan's descriptive fields and builds two space-separated display strings from them.
 */
using System;

namespace CyreRel
{
    /// <summary>
    /// Binary serialization includes all public fields and the VideoID backing field.
    /// </summary>
    [Serializable()]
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
        public int scanImages;
        public int spinIterval;
        public int fps;
        public int VideoID { get; set; }


        public ScanData() 
        { }

        /// <summary>
        /// Starts with scanName and appends each non-empty field untrimmed, with "ct" attached
        /// directly to the size. For example, name "S1", shape "Round", size "1.02", color "D",
        /// clarity "VS1" and lab "GIA" give "S1 Round 1.02ct D VS1 GIA".
        /// </summary>
        public string getSummary
        {
            get
            {
                string summary = scanName;
                if (shape != "")
                {
                    summary += " " + shape;
                }
                if (size != "")
                {
                    summary += " " + size + "ct";
                }
                if (color != "")
                {
                    summary += " " + color;
                }
                if (clarity != "")
                {
                    summary += " " + clarity;
                }
                if (lab != "")
                {
                    summary += " " + lab;
                }
                return summary;
            }
        }

        /// <summary>
        /// Leaves out scanName, skips null or empty fields and trims every field except shape,
        /// putting a space before "ct". The same values as above give "Round 1.02 ct D VS1 GIA",
        /// and only color "D" gives "D" with no leading space.
        /// </summary>
        public string getDetails
        {
            get 
            {
                string details = "";

                if (!string.IsNullOrEmpty(this.shape))
                    details = this.shape;
                
                if (!string.IsNullOrEmpty(this.size))
                {
                    // A separator is added only once something is already in details, so the first
                    // present field never gets a leading space.
                    if (details != "")
                    {
                        details += " " + this.size.Trim() + " ct";
                    }
                    else
                    {
                        details = this.size.Trim() + " ct";
                    }
                }
                
                if (!string.IsNullOrEmpty(this.color))
                {
                    if (details != "")
                    {
                        details += " " + this.color.Trim();
                    }
                    else
                    {
                        details = this.color.Trim();
                    }
                }

                if (!string.IsNullOrEmpty(this.clarity))
                {
                    if (details != "")
                    {
                        details += " " + this.clarity.Trim();
                    }
                    else
                    {
                        details = this.clarity.Trim();
                    }
                }

                if (!string.IsNullOrEmpty(this.lab))
                {
                    if (details != "")
                    {
                        details += " " + this.lab.Trim();
                    }
                    else
                    {
                        details = this.lab.Trim();
                    }
                }
                return details; 
            }
        }
    }
}
