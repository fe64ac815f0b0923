/*
 * Holds the on/off choices for what a scan shows, plus a pair link and a background string. One
 * constructor turns every flag on. The other takes all values as optional arguments that default
 * to off. B2C sets the GTG and Zoom flags together.
 */
using CyreRel;

namespace ScansTable
{
    public class ShowOnScan
    {
        public bool CompanyDetalesAndLogo { get; set; }
        public bool FrontPic { get; set; }
        public bool BackPic { get; set; }
        public bool Cert { get; set; }
        public bool Rapnet { get; set; }
        public bool VDB { get; set; }
        public bool Lucy { get; set; }
        public bool GTG { get; set; }
        public bool Zoom { get; set; }
        public void B2C(bool G, bool Z)
        {
            GTG = G;
            Zoom = Z;
        }
        public string PairLink { get; set; }
        public bool Size { get; set; }
        public string SBackground { get; set; }

        /// <summary>
        /// A call with no arguments picks this constructor, not the optional-parameter one, so new
        /// ShowOnScan() always turns every flag on. The B2C call repeats true for GTG and Zoom.
        /// </summary>
        public ShowOnScan()
        {
            CompanyDetalesAndLogo = FrontPic = BackPic = Cert = Rapnet = VDB = Lucy = GTG = Zoom = Size = true;
            PairLink = "";
            SBackground = "";
            this.B2C(true, true);
        }


        /// <summary>
        /// G and Z are applied through B2C after GTG and Zoom are assigned, so they win. For
        /// example, GTG: true with G left out ends with GTG false. The all-off defaults apply only
        /// when at least one argument is passed.
        /// </summary>
        public ShowOnScan(bool CompanyDetalesAndLogo = false,
                          bool FrontPic = false,
                          bool BackPic = false,
                          bool Cert = false,
                          bool Rapnet = false,
                          bool VDB = false,
                          bool Lucy = false,
                          bool GTG = false,
                          bool Zoom = false,
                          bool G = false,
                          bool Z = false,
                          bool Size = false,
                          string PairLink = "",
                          string SBackground = "")
        {
            this.CompanyDetalesAndLogo = CompanyDetalesAndLogo;
            this.FrontPic = FrontPic;
            this.BackPic = BackPic;
            this.Cert = Cert;
            this.Rapnet = Rapnet;
            this.VDB = VDB;
            this.Lucy = Lucy;
            this.GTG = GTG;
            this.Zoom = Zoom;
            this.PairLink = PairLink;
            this.Size = Size;
            this.SBackground = SBackground;
            this.B2C(G, Z);
        }
    }
}
