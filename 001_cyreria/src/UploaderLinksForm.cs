using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Admin view of the scans in the uploader's queues and the links they get.
    /// </summary>
    public partial class UploaderLinksForm : Form
    {
        public UploaderLinksForm()
        {
            InitializeComponent();
        }

        private void UploaderLinksForm_Load(object sender, EventArgs e)
        {
            // The uploader is only read when it was started; opening this view does not start it.
            if (Globals._formUploading == null)
            {
                return;
            }
            AddScans(Globals._formUploading.scansToProcess, "Processing");
            AddScans(Globals._formUploading.scansToUpload, "Uploading");
        }

        private void AddScans(List<NewScan> scans, string status)
        {
            foreach (NewScan scan in scans.ToArray())
            {
                lvLinks.Items.Add(new ListViewItem(new string[] { scan.Name, status, scan.DiaCamServerPath }));
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (lvLinks.SelectedItems.Count > 0 && !string.IsNullOrEmpty(lvLinks.SelectedItems[0].SubItems[2].Text))
            {
                Clipboard.SetText(lvLinks.SelectedItems[0].SubItems[2].Text);
            }
        }
    }
}
