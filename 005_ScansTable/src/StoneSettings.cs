/*
 * Holds a piece's category, setting, metal, total carat weight, stone count and brand as strings.
 * Any subset can be given through the optional-parameter constructor.
 */
using CyreRel;


namespace ScansTable
{
    public class StoneSettings
    {
        public string Catagory { get; set; }
        public string Setting { get; set; }
        public string Metal { get; set; }
        public string CTW { get; set; }
        public string NumOfStones { get; set; }
        public string Brand { get; set; }
        public StoneSettings()
        {

        }

        /// <summary>
        /// A single string argument picks this constructor over the optional-parameter one, though
        /// both leave the other five values null.
        /// </summary>
        public StoneSettings(string temp)
        {
            this.Catagory = temp;
        }

        public StoneSettings(string Catagory = null, string Setting = null, string Metal = null, string CTW = null, string NumOfStones = null, string Brand = null)
        {
            this.Catagory = Catagory;
            this.Setting = Setting;
            this.Metal = Metal;
            this.CTW = CTW;
            this.NumOfStones = NumOfStones;
            this.Brand = Brand;
        }
    }
}
