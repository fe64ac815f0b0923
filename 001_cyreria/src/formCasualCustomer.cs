using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Local users (contacts): list, add, edit and delete. With manageUsers false the list is
    /// only picked from; OK makes the chosen user the owner of the given scans.
    /// </summary>
    public partial class formCasualCustomer : Form
    {
        private bool manageUsers;
        private List<NewScan> scans;
        private List<CasualCustomer> customers = new List<CasualCustomer>();

        public CasualCustomer SelectedCustomer { get; private set; }

        public formCasualCustomer(bool manageUsers, List<NewScan> scans)
        {
            InitializeComponent();
            this.manageUsers = manageUsers;
            this.scans = scans ?? new List<NewScan>();
            btnNew.Visible = manageUsers;
            btnSaveUser.Visible = manageUsers;
            btnDelete.Visible = manageUsers;
        }

        private void formCasualCustomer_Load(object sender, EventArgs e)
        {
            LoadCustomers();
        }

        private void LoadCustomers()
        {
            customers = NewScansDB.GetContactsAsCasualCustomer();
            CasualCustomersList.CasualCustomers = customers;
            lbCustomers.Items.Clear();
            foreach (CasualCustomer customer in customers)
            {
                lbCustomers.Items.Add(customer.Email + "  " + customer.FirstName + " " + customer.LastName);
            }
            ClearFields();
        }

        private void ClearFields()
        {
            SelectedCustomer = null;
            tbFirstName.Text = tbLastName.Text = tbEmail.Text = tbCompany.Text = tbPhone.Text = tbDetails.Text = "";
            lblError.Text = "";
        }

        private void lbCustomers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbCustomers.SelectedIndex < 0)
            {
                return;
            }
            SelectedCustomer = customers[lbCustomers.SelectedIndex];
            tbFirstName.Text = SelectedCustomer.FirstName;
            tbLastName.Text = SelectedCustomer.LastName;
            tbEmail.Text = SelectedCustomer.Email;
            tbCompany.Text = SelectedCustomer.CompanyName;
            tbPhone.Text = SelectedCustomer.Phone;
            tbDetails.Text = SelectedCustomer.Details;
            lblError.Text = "";
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            lbCustomers.ClearSelected();
            ClearFields();
        }

        private void btnSaveUser_Click(object sender, EventArgs e)
        {
            if (!Utils.IsValidEmail(tbEmail.Text))
            {
                lblError.Text = "Email address is incorrect";
                return;
            }
            CasualCustomer customer = new CasualCustomer
            {
                Id = SelectedCustomer?.Id,
                FirstName = tbFirstName.Text,
                LastName = tbLastName.Text,
                Email = tbEmail.Text,
                CompanyName = tbCompany.Text,
                Phone = tbPhone.Text,
                Details = tbDetails.Text
            };
            if (SelectedCustomer == null)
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
            if (SelectedCustomer == null)
            {
                return;
            }
            NewScansDB.DeleteContactById(SelectedCustomer.Id);
            Utils.LogInfo("formCasualCustomer/btnDelete_Click: user deleted: " + SelectedCustomer.Email);
            LoadCustomers();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!manageUsers && SelectedCustomer != null)
            {
                foreach (NewScan scan in scans)
                {
                    scan.Owner = SelectedCustomer.Id;
                }
            }
        }
    }
}
