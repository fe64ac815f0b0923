/*
 * Shows the contacts stored by NewScansDB in a list, copies the selected one into the text boxes,
 * and writes adds, edits and deletes back through NewScansDB. The customers list and
 * lbCustomers.Items are filled in the same order, so a list-box index picks the matching contact.
 * selectedCustomer decides whether Save adds or edits. Every write reloads the list and clears the
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Local users (contacts): list, add, edit and delete.
    /// </summary>
    public partial class formCasualCustomer : Form
    {
        /// <summary>
        /// Index-aligned with lbCustomers.Items; LoadCustomers replaces it as a whole.
        /// </summary>
        private List<CasualCustomer> customers = new List<CasualCustomer>();
        /// <summary>
        /// Null means the fields hold a new contact: Save adds instead of editing, and Delete does
        /// nothing.
        /// </summary>
        private CasualCustomer selectedCustomer;

        public formCasualCustomer(bool manageUsers, List<NewScan> scans)
        {
            InitializeComponent();
        }

        private void formCasualCustomer_Load(object sender, EventArgs e)
        {
            LoadCustomers();
        }

        private void LoadCustomers()
        {
            // The items are rebuilt in the same order as this list, so index i in both refers to
            // the same contact; each is shown as email, two spaces, then first and last name.
            customers = NewScansDB.GetContactsAsCasualCustomer();
            lbCustomers.Items.Clear();
            foreach (CasualCustomer customer in customers)
            {
                lbCustomers.Items.Add(customer.Email + "  " + customer.FirstName + " " + customer.LastName);
            }
            // This also resets selectedCustomer, so after any save or delete the next Save adds a
            // new contact.
            ClearFields();
        }

        private void ClearFields()
        {
            selectedCustomer = null;
            tbFirstName.Text = tbLastName.Text = tbEmail.Text = tbCompany.Text = tbPhone.Text = tbDetails.Text = "";
            lblError.Text = "";
        }

        private void lbCustomers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, as by btnNew or Items.Clear; the
            // fields are then left as they are.
            if (lbCustomers.SelectedIndex < 0)
            {
                return;
            }
            selectedCustomer = customers[lbCustomers.SelectedIndex];
            tbFirstName.Text = selectedCustomer.FirstName;
            tbLastName.Text = selectedCustomer.LastName;
            tbEmail.Text = selectedCustomer.Email;
            tbCompany.Text = selectedCustomer.CompanyName;
            tbPhone.Text = selectedCustomer.Phone;
            tbDetails.Text = selectedCustomer.Details;
            lblError.Text = "";
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // The handler above returns early on the resulting -1, so ClearFields is what empties
            // the boxes and drops the current contact.
            lbCustomers.ClearSelected();
            ClearFields();
        }

        private void btnSaveUser_Click(object sender, EventArgs e)
        {
            // Only the email is checked; every other field may be empty.
            if (!Utils.IsValidEmail(tbEmail.Text))
            {
                lblError.Text = "Email address is incorrect";
                return;
            }
            // Id stays null for a new contact because selectedCustomer is null.
            CasualCustomer customer = new CasualCustomer
            {
                Id = selectedCustomer?.Id,
                FirstName = tbFirstName.Text,
                LastName = tbLastName.Text,
                Email = tbEmail.Text,
                CompanyName = tbCompany.Text,
                Phone = tbPhone.Text,
                Details = tbDetails.Text
            };
            if (selectedCustomer == null)
            {
                NewScansDB.AddCasualCustomer(customer);
                Utils.LogInfo("formCasualCustomer/btnSaveUser_Click: user added: " + customer.Email);
            }
            else
            {
                NewScansDB.EditCasualCustomer(customer);
                Utils.LogInfo("formCasualCustomer/btnSaveUser_Click: user updated: " + customer.Email);
            }
            LoadCustomers();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (selectedCustomer == null)
            {
                return;
            }
            // The reload below clears the selection, so a second Delete click does nothing.
            NewScansDB.DeleteContactById(selectedCustomer.Id);
            Utils.LogInfo("formCasualCustomer/btnDelete_Click: user deleted: " + selectedCustomer.Email);
            LoadCustomers();
        }
    }
}
