using System.Windows.Forms;

namespace cyreria
{
    /// <summary>
    /// Tells the user that a feature is not part of the plan.
    /// </summary>
    public partial class formFeatureDisabled : Form
    {
        public formFeatureDisabled(Form owner)
        {
            InitializeComponent();
            this.Owner = owner;
        }
    }
}
