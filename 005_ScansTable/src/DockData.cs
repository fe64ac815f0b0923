/*
 * Groups display flags, stone settings and diamond details into one record, filled either from
 * three given parts or from a category string. The properties have no access modifier, so they are
 * private and only the constructors set them.
 */
using CyreRel;

namespace ScansTable
{
    public class DockData
    {
        ShowOnScan showonscan { get; set; }
        StoneSettings stonesettings { get; set; }
        DiamondDetails diamonddetails { get; set; }
        
        public DockData()
        {
            
        }

        public DockData(ShowOnScan _showOnScan, StoneSettings _stoneSettings , DiamondDetails _diamondDetails)
        {
            this.showonscan = _showOnScan;
            this.stonesettings = _stoneSettings;
            this.diamonddetails = _diamondDetails;
        }
        /// <summary>
        /// A single string argument picks this constructor over the optional-parameter ones in
        /// StoneSettings and ShowOnScan as well. So the category lands in Catagory, every
        /// ShowOnScan flag starts true, and all diamond fields stay null.
        /// </summary>
        public DockData(string temp)
        {
            this.stonesettings = new StoneSettings(temp);
            this.showonscan = new ShowOnScan();
            this.diamonddetails = new DiamondDetails();
        }
    }
}
