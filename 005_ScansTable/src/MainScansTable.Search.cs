using CyreRel;
using CyreRel.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace ScansTable
{
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Filters scans by the search panel's selections: every filled group must match, a
        /// value matches any key of its group by the key's tag ("equl" equal, "like" contains,
        /// "start" starts with). retainCurrenView keeps the grid's current sort; otherwise the
        /// view goes back to "All" with the default sort.
        /// </summary>
        public void NewSearch(WindowSettingsViewModel model, bool retainCurrenView)
        {
            List<NewScan> found = scans;
            if (model != null)
            {
                Dictionary<string, string> shapes = model.ShapesContainsSort.Concat(model.ShapesIsInSort.Where(x => !model.ShapesContainsSort.ContainsKey(x.Key))).ToDictionary(x => x.Key, x => x.Value);
                float from, to;
                bool hasFrom = float.TryParse(model.WeightFrom, NumberStyles.Float, CultureInfo.InvariantCulture, out from);
                bool hasTo = float.TryParse(model.WeightTo, NumberStyles.Float, CultureInfo.InvariantCulture, out to);
                string text = (model.SearchText ?? "").Trim().ToLower();
                found = scans.Where(s =>
                    SearchMatch(s.Item, model.ItemsSort, null)
                    && SearchMatch(s.Lab, model.LabsSort, model.OtherLab)
                    && SearchMatch(s.Shape, shapes, model.OtherShape)
                    && SearchMatch(s.Color, model.ColorContainsSort, model.OtherColor)
                    && SearchMatch(s.Clarity, model.ClaritysSort, model.OtherClarity)
                    && SearchMatch(s.Fluorescence, model.FluorescenceSort, model.OtherFluorescence)
                    && SearchMatch(s.Cut, model.CutSort, model.OtherCut)
                    && SearchMatch(s.Polish, model.PolishSort, model.OtherPolish)
                    && SearchMatch(s.Symmetry, model.SymmetryhSort, model.OtherSymmetry)
                    && (!hasFrom || s.floatWeight >= from)
                    && (!hasTo || s.floatWeight <= to)
                    && (text == "" || (s.Name ?? "").ToLower().Contains(text) || (s.Cert_Number ?? "").ToLower().Contains(text))).ToList();
            }
            Utils.LogInfo("MainScansTable/NewSearch: " + found.Count + " of " + scans.Count + " scans found");

            dgUsers.ItemsSource = found;
            SortedCount = dgUsers.Items.Count.ToString();
            TotalCount = scans.Count.ToString();
            if (!retainCurrenView)
            {
                Type.Text = "All";
                What = "Items";
                if (dgUsers.Items.Count > 0)
                {
                    DataGridColumn Col = dgUsers.Columns[11];
                    dgUsers.Items.SortDescriptions.Clear();
                    dgUsers.Items.SortDescriptions.Add(new SortDescription(Col.SortMemberPath, ListSortDirection.Descending));
                    Col.SortDirection = ListSortDirection.Descending;
                }
            }
            dgUsers.Items.Refresh();
        }

        /// <summary>
        /// True when the group is empty, or the value matches one of its keys or the group's
        /// free "Other" text (contains).
        /// </summary>
        private static bool SearchMatch(string value, Dictionary<string, string> keys, string other)
        {
            bool hasOther = !string.IsNullOrWhiteSpace(other);
            if (keys.Count == 0 && !hasOther)
                return true;
            string v = (value ?? "").Trim().ToLower();
            if (hasOther && v.Contains(other.Trim().ToLower()))
                return true;
            foreach (var key in keys)
            {
                if (key.Value == "like" ? v.Contains(key.Key) : key.Value == "start" ? v.StartsWith(key.Key) : v == key.Key)
                    return true;
            }
            return false;
        }

        private void OnSearchTimerTick(object sender, EventArgs e)
        {
            _searchTimer.Stop();
            NewSearch(Globals.MainModel, true);
        }

        /// <summary>
        /// "Bulk Deletion": selects the scans named in a CSV file and deletes them like "Delete
        /// Selected Scans" does.
        /// </summary>
        private void BulkDeleteBtn_Click()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog() { Filter = "CSV Files|*.csv", CheckFileExists = true, CheckPathExists = true };
            if (openFileDialog.ShowDialog() != true)
                return;
            List<string> names = Utils.csvToList(openFileDialog.FileName).Select(x => x.Trim().ToLower()).ToList();
            Utils.LogInfo("MainScansTable/BulkDeleteBtn_Click: scans (" + names.Count + ") names from CSV: " + string.Join(", ", names));
            NewScansDB.GetScans().ForEach(x => x.IsSelected = names.Contains((x.Name ?? "").Trim().ToLower()));
            Selected = NewScansDB.GetScans(null, true, true).Count;
            DeleteScans_Click();
        }

        /// <summary>
        /// text is already URL-encoded ("%0A" line breaks); null sends the selected scans.
        /// </summary>
        public static void SendWhatsApp(string text)
        {
            if (text == null)
            {
                text = "";
                foreach (var tempscan in NewScansDB.GetScans(null, true, true))
                    text += tempscan.Item + " " + tempscan.Name + "%0A" + tempscan.CompanyName + ", " + tempscan.Color + ", " + tempscan.Weight + ", " + tempscan.Clarity + ", " + tempscan.Lab + "%0A" + tempscan.Link + "%0A%0A";
            }
            Utils.LogInfo("MainScansTable/SendWhatsApp: share scans on WhatsApp");
            Process.Start("https://api.whatsapp.com/send?text=" + text);
        }

        /// <summary>
        /// Shares the link on Facebook; null shares each selected scan's link.
        /// </summary>
        public static void SendFacebook(string link)
        {
            List<string> links = link != null ? new List<string> { link } : NewScansDB.GetScans(null, true, true).Select(x => x.Link).ToList();
            foreach (var l in links)
            {
                Utils.LogInfo("MainScansTable/SendFacebook: share " + l);
                Process.Start("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(l));
            }
        }
    }
}
