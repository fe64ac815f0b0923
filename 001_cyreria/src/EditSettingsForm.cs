/*
 * Lets an admin edit the settings as a two-column grid. Load fills one row for each entry of the
 * Settings object passed in. Save rebuilds a Settings object from the rows, puts it in
 * Globals.settings and writes it out. If any of those steps throws, the form stays open and shows
 * an error message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Admin editor of the stored settings: every settings value as a name/value row; Save makes
    /// the edited settings the current ones and writes them to the settings table.
    /// </summary>
    public partial class EditSettingsForm : Form
    {
        private CyreRel.Settings settings;

        public EditSettingsForm(CyreRel.Settings settings)
        {
            InitializeComponent();
            this.settings = settings;
        }

        private void EditSettingsForm_Load(object sender, EventArgs e)
        {
            gridSettings.Columns.Add("Name", "Name");
            gridSettings.Columns.Add("Value", "Value");
            // Only values can be edited, so each row keeps the key it was loaded with.
            gridSettings.Columns[0].ReadOnly = true;
            foreach (var pair in settings.ToDictionary())
            {
                gridSettings.Rows.Add(pair.Key, pair.Value);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (DataGridViewRow row in gridSettings.Rows)
            {
                // Adding rows is turned off in the designer, so every row has a non-null name. An
                // emptied value cell is stored as "". If two rows share a name, the later row
                // wins.
                values[row.Cells[0].Value.ToString()] = row.Cells[1].Value?.ToString() ?? "";
            }
            try
            {
                // The new object replaces both this form's field and the global before the write.
                // A throw here or in the write skips the close, and DialogResult stays unset.
                settings = new CyreRel.Settings(values, true);
                Globals.settings = settings;
                Utils.WriteUserSettings();
                Utils.LogInfo("EditSettingsForm/btnSave_Click: settings saved");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                Utils.LogInfo("EditSettingsForm/btnSave_Click: *** EXCEPTION *** failed to save settings | Exception details: " + ex);
                Utils.ShowMessage("Error", "Unable to save the settings", this);
            }
        }
    }
}
