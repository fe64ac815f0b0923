using System.Windows.Forms;

namespace cyreria
{
    /// <summary>
    /// Asked before unsaved settings are dropped: Cancel keeps editing, OK discards.
    /// </summary>
    public partial class formCancleChanges : Form
    {
        public formCancleChanges()
        {
            InitializeComponent();
        }
    }
}
