/*
 * Most handlers here track unsaved edits on the settings screen by comparing a control's value
 * with the saved value in Globals.settings and adding or removing a key named after the control in
 * the shared Globals.changes collection. They then call enableSaveCancelBtn, which lists the keys
 * in ChangesComboBox and enables Save and Cancel only while keys are pending;
 * btnCancel_EnabledChanged copies that state into NewMainWindow.NotYet. Licensed options are
 * checked through Globals.DiacamAPI.GetFeatures, and a refusal shows a message and resets the
 * control, which runs its handler again. A few handlers write Globals directly instead (JPEG
 * quality, frame size). Others validate input: the account ID, the proxy and the mandatory profile
 * fields.
 */
using CyreRel;
using HtmlAgilityPack;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using ScansTable;
using Simplexcel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace cyreria
{
	public partial class formsettings : Form
	{
		/// <summary>
		/// Enables the link-naming choices only when the feature is licensed. Unchecking the box
		/// comes back into this handler through its else path.
		/// </summary>
		private void cbModifyScanLink_CheckedChanged(object sender, EventArgs e)
		{
			if (cbModifyScanLink.Checked)
			{
				// If the feature is refused, the dialog is shown and the box is unchecked below,
				// which re-enters this handler and disables all choices.
				if (Globals.DiacamAPI.GetFeatures(Features.ModifyScanLink, false))
				{
					rbScanName.Enabled = true;
					lblScanName.Enabled = true;
					rbCompanyName.Enabled = true;
					lblCompanyName.Enabled = true;
					rbFreeText.Enabled = true;
					lblFreeText.Enabled = true;
					// Free text with an empty box cannot be saved, so Save stays off until text is
					// typed.
					if (rbFreeText.Checked)
					{
						tbFreeText.Enabled = true;
						base.ActiveControl = tbFreeText;
						if (tbFreeText.Text == "")
						{
							btnSave.Enabled = false;
							btnCancel.Enabled = true;
						}
					}
					// When the saved option was off, checking the box is itself a change, so Save
					// is offered unless the free-text choice is still empty.
					if (!Globals.settings.ModifyScanLinkOption)
					{
						if (rbFreeText.Checked && tbFreeText.Text == "")
						{
							btnSave.Enabled = false;
						}
						else
						{
							btnSave.Enabled = true;
						}
						btnCancel.Enabled = true;
					}
					// With no choice selected, scan name becomes the default; checking it fires
					// rbScanName_CheckedChanged, which enables Save and Cancel.
					if (!rbScanName.Checked && !rbCompanyName.Checked && !rbFreeText.Checked)
					{
						rbScanName.Checked = true;
					}
				}
				else
				{
					formFeatureDisabled formFeatureDisabled = new formFeatureDisabled(NewMainWindow.P.FindForm());
					formFeatureDisabled.ShowDialog();
					cbModifyScanLink.Checked = false;
				}
				return;
			}
			// Unchecked: all choices and the free-text box are disabled. If the saved option was
			// on, turning it off is a change worth saving.
			rbScanName.Enabled = false;
			lblScanName.Enabled = false;
			rbCompanyName.Enabled = false;
			lblCompanyName.Enabled = false;
			rbFreeText.Enabled = false;
			lblFreeText.Enabled = false;
			tbFreeText.Enabled = false;
			if (Globals.settings.ModifyScanLinkOption)
			{
				btnSave.Enabled = true;
				btnCancel.Enabled = true;
			}
		}

		/// <summary>
		/// The character filter only applies once the box already holds text; while it is empty the
		/// key passes and Save is turned off.
		/// </summary>
		private void tbFreeText_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (tbFreeText.Text == "")
			{
				btnCancel.Enabled = true;
				btnSave.Enabled = false;
			}
			else if (!Regex.IsMatch(e.KeyChar.ToString(), "^[A-Za-z0-9__]+$") && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Picking scan name needs no text, so Save is allowed straight away.
		/// </summary>
		private void rbScanName_CheckedChanged(object sender, EventArgs e)
		{
			tbFreeText.Enabled = false;
			btnCancel.Enabled = true;
			btnSave.Enabled = true;
		}

		/// <summary>
		/// The FTP Leave handlers only clear Globals.settings.ftp_connectionCheck when the field
		/// differs from the saved value; they do not add to Globals.changes.
		/// </summary>
		private void tbFTPUsername_Leave(object sender, EventArgs e)
		{
			if (tbFTPUsername.Text != Globals.settings.ftp_username)
			{
				Globals.settings.ftp_connectionCheck = false;
			}
		}

		private void tbFTPpassword_Leave(object sender, EventArgs e)
		{
			if (tbFTPpassword.Text != Globals.settings.ftp_password)
			{
				Globals.settings.ftp_connectionCheck = false;
			}
		}

		private void tbFTP_Path_Leave(object sender, EventArgs e)
		{
			if (tbFTP_Path.Text != Globals.settings.ftp_Path)
			{
				Globals.settings.ftp_connectionCheck = false;
			}
		}

		/// <summary>
		/// The label clicks let the user select a choice by its text, not just by the radio button.
		/// </summary>
		private void lblScanName_Click(object sender, EventArgs e)
		{
			if (!rbScanName.Checked)
			{
				rbScanName.Checked = true;
			}
		}

		private void lblCompanyName_Click(object sender, EventArgs e)
		{
			if (!rbCompanyName.Checked)
			{
				rbCompanyName.Checked = true;
			}
		}

		private void lblFreeText_Click(object sender, EventArgs e)
		{
			if (!rbFreeText.Checked)
			{
				rbFreeText.Checked = true;
			}
		}

		/// <summary>
		/// Toggles the box, then runs its handler directly so the dependent controls follow the new
		/// state.
		/// </summary>
		private void lblModifyScanLink_Click(object sender, EventArgs e)
		{
			if (cbModifyScanLink.Checked)
			{
				cbModifyScanLink.Checked = false;
			}
			else
			{
				cbModifyScanLink.Checked = true;
			}
			cbModifyScanLink_CheckedChanged(null, null);
		}

		private void btnEditSettings_Click(object sender, EventArgs e)
		{
			string userConfigPath = "";
			EditSettingsForm editSettingsForm = new EditSettingsForm(CyreRel.Utils.ReadSettingsFile(userConfigPath));
			editSettingsForm.ShowDialog();
		}

		private void comboBox1_SelectedIndexChanged_1(object sender, EventArgs e)
		{
			// Stores the selected index in Globals at once, without marking a pending change, so
			// Save is not enabled by this combo.
			Globals.JpegQualityZoom = comboJpegQualityZoom.SelectedIndex;
		}

		/// <summary>
		/// The cloud-credential handlers follow one pattern: mark a change when the text differs
		/// from the saved value, unmark it when it matches again, and hide that field's error label
		/// as soon as the user edits it.
		/// </summary>
		private void tbAccessKey_TextChanged(object sender, EventArgs e)
		{
			if (Globals.settings.ExternalCloudAccessKey != tbAccessKey.Text)
			{
				Globals.changes.Add("tbAccessKey");
			}
			else
			{
				Globals.changes.Remove("tbAccessKey");
			}
			enableSaveCancelBtn(enable: true);
			lblExternalCloudAwsKeyError.Visible = false;
		}

		private void tbSecret_TextChanged(object sender, EventArgs e)
		{
			if (Globals.settings.ExternalCloudSecretAccessKey != tbSecret.Text)
			{
				Globals.changes.Add("tbSecret");
			}
			else
			{
				Globals.changes.Remove("tbSecret");
			}
			enableSaveCancelBtn(enable: true);
			lblExternalCloudSecretError.Visible = false;
		}

		private void tbBucket_TextChanged(object sender, EventArgs e)
		{
			if (Globals.settings.ExternalCloudBucket != tbBucket.Text)
			{
				Globals.changes.Add("tbBucket");
			}
			else
			{
				Globals.changes.Remove("tbBucket");
			}
			enableSaveCancelBtn(enable: true);
			lblExternalCloudBucketError.Visible = false;
		}

		/// <summary>
		/// Finds the index of the saved region in RegionItems. If it is not there, i ends at
		/// RegionItems.Length, so any selection counts as a change; for example with 5 items and no
		/// match, i is 5 and index 2 differs.
		/// </summary>
		private void comboRegion_SelectedIndexChanged(object sender, EventArgs e)
		{
			int i = 0;
			AwsRegion externalCloudRegion = Globals.settings.ExternalCloudRegion;
			for (; i < RegionItems.Length; i++)
			{
				if (RegionItems[i].Key.Equals(externalCloudRegion))
				{
					break;
				}
			}
			if (comboRegion.SelectedIndex != i)
			{
				Globals.changes.Add("comboRegion");
			}
			else
			{
				Globals.changes.Remove("comboRegion");
			}
			enableSaveCancelBtn(enable: true);
		}

		private void comboJpegQualityNormal_SelectedIndexChanged(object sender, EventArgs e)
		{
			Globals.JpegQualityNormal = comboJpegQualityNormal.SelectedIndex;
		}

		/// <summary>
		/// Non-numeric text is ignored and the Globals values keep their last numbers.
		/// </summary>
		private void tbNormalFrameWidth_TextChanged(object sender, EventArgs e)
		{
			if (!int.TryParse(tbNormalFrameWidth.Text, out int width))
			{
				return;
			}
			Globals.NormalFrameWidth = width;
			// Height follows a 4:3 ratio. Width 640 gives 640 / 1.33333 = 480.0012, rounded by
			// Convert.ToInt32 to 480, which is then shown in the height box.
			Globals.NormalFrameHeight = Convert.ToInt32(Globals.NormalFrameWidth / 1.33333);
			tbNormalFrameHeight.Text = Globals.NormalFrameHeight.ToString();
		}

		private void btnEditScanDb_Click(object sender, EventArgs e)
		{
			Confirm confirm = new Confirm(ConfirmMessageType.Yes);
			confirm.Header = "Syncing";
			confirm.TopMessage = "Syncing With Server";
			confirm.Show();
			Confirm confirm2 = new Confirm(ConfirmMessageType.Ok);
			confirm2.Header = "Syncing";
			confirm2.TopMessage = "Good Sync!";
			int num = 1;
			confirm.Close();
			if (num != 0)
			{
				confirm2.TopMessage = "Good Sync!";
			}
			else
			{
				confirm2.TopMessage = "Error While Syncing";
			}
			confirm2.ShowDialog();
		}

		/// <summary>
		/// Opens the uploader links dialog modally; nothing here reads its result.
		/// </summary>
		private void btnUploaderLinks_Click(object sender, EventArgs e)
		{
			UploaderLinksForm uploaderLinksForm = new UploaderLinksForm();
			uploaderLinksForm.ShowDialog();
		}

		/// <summary>
		/// Tests write access by creating a randomly named file with DeleteOnClose, so the file
		/// disappears when the using block closes it. Any exception, such as access denied or a
		/// missing folder, yields false.
		/// </summary>
		private bool checkFolderPermissions(string path, bool throwIfFails = false)
		{
			try
			{
				using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
				{
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The chosen folder only goes into the text box; tbFolderPath_TextChanged then records the
		/// change.
		/// </summary>
		private void btnFolderPath_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					tbFolderPath.Text = folderBrowserDialog.SelectedPath;
				}
			}
		}

		private void tbFolderPath_TextChanged(object sender, EventArgs e)
		{
			// Compared with Globals.local_path, not with a field of Globals.settings.
			if (tbFolderPath.Text != Globals.local_path)
			{
				Globals.changes.Add("tbFolderPath");
			}
			else
			{
				Globals.changes.Remove("tbFolderPath");
			}
			enableSaveCancelBtn(enable: true);
		}

		private void label27_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Checking the box asks for the feature; if refused, a message is shown and the box is
		/// unchecked, which runs this handler again in its unchecked state.
		/// </summary>
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (checkBoxRapnet.Checked)
			{
				if (Globals.DiacamAPI.GetFeatures(Features.Rapnet, true))
				{
					textBoxRapnetID.Enabled = true;
					buttonRapnetValidateID.Enabled = true;
				}
				else
				{
					new Confirm(ConfirmMessageType.Ok)
					{
						Header = "Information",
						TopMessage = "To enable this feature please contact GalroDor Support."
					}.ShowDialog();
					checkBoxRapnet.Checked = false;
				}
			}
			// A change is recorded only when the box differs from the saved state and the feature
			// is available; otherwise any pending key is removed.
			if (Globals.settings.RapnetChecked != checkBoxRapnet.Checked && Globals.DiacamAPI.GetFeatures(Features.Rapnet, false))
			{
				Globals.changes.Add("Rapnet");
				enableSaveCancelBtn(enable: true);
			}
			else
			{
				Globals.changes.Remove("Rapnet");
				enableSaveCancelBtn(enable: true);
			}
			enableRapnetIdControls();
		}

		/// <summary>
		/// The ID box and validate button follow the checkbox, so a refused feature also leaves
		/// them disabled.
		/// </summary>
		private void enableRapnetIdControls()
		{
			textBoxRapnetID.Enabled = checkBoxRapnet.Checked;
			buttonRapnetValidateID.Enabled = checkBoxRapnet.Checked;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			checkBox3_CheckedChanged(null, null);
		}

		private void textBoxRapnetID_TextChanged(object sender, EventArgs e)
		{
			checkBox3_CheckedChanged(null, null);
			enableSaveCancelBtn(checkBoxRapnet.Checked);
			enableSaveCancelBtn(enable: false);
		}

		private void textBoxRapnetID_KeyUp(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// While the box is enabled, focus cannot leave it with an empty or non-integer ID. "12a"
		/// fails, and so does "9999999999", which overflows int. A disabled box always passes and
		/// clears the message.
		/// </summary>
		private void textBoxRapnetID_Validating(object sender, CancelEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			if (textBox.Enabled)
			{
				if (string.IsNullOrWhiteSpace(textBox.Text))
				{
					e.Cancel = true;
					ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
				}
				else
				{
					if (!int.TryParse(textBox.Text, out var _))
					{
						e.Cancel = true;
						ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
						return;
					}
					ValidateIDLabel.Text = "";
				}
			}
			else
			{
				ValidateIDLabel.Text = "";
			}
		}

		/// <summary>
		/// The local checks run first so an empty or non-numeric ID never reaches the remote call,
		/// and its pending key is dropped.
		/// </summary>
		private void buttonRapnetValidateID_Click(object sender, EventArgs e)
		{
			ValidateIDLabel.Text = "";
			ValidateIDLabel.Text = "Validating... please wait";
			string text = textBoxRapnetID.Text;
			if (string.IsNullOrWhiteSpace(text))
			{
				ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
				Globals.changes.Remove("Rapnet");
				return;
			}
			if (!int.TryParse(text, out var _))
			{
				ValidateIDLabel.Text = "Rapnet Account ID is not valid. Please try again";
				Globals.changes.Remove("Rapnet");
				return;
			}
			// The reply text is shown to the user whatever it is; only the exact text "Validation
			// succeed" marks the change and enables Save.
			string text2 = new RapnetAPI().ValidateRapnetID(textBoxRapnetID.Text);
			if (text2.Equals("Validation succeed"))
			{
				Globals.changes.Add("Rapnet");
				enableSaveCancelBtn(enable: true);
			}
			else
			{
				enableSaveCancelBtn(enable: false);
			}
			ValidateIDLabel.Text = text2;
		}

		/// <summary>
		/// Rebuilds ChangesComboBox from Globals.changes on each call. Save and Cancel end up
		/// enabled exactly when at least one key is pending, and both are disabled when the
		/// collection is empty.
		/// </summary>
		private void enableSaveCancelBtn(bool enable)
		{
			ChangesComboBox.Items.Clear();
			if (Globals.changes.Count > 0)
			{
				{
					foreach (string change in Globals.changes)
					{
						ChangesComboBox.Items.Add(change);
					}
					btnCancel.Enabled = true;
					btnSave.Enabled = true;
					return;
				}
			}
			btnCancel.Enabled = false;
			btnSave.Enabled = false;
		}

		/// <summary>
		/// The proxy fields and their validate button are usable only while the proxy is enabled.
		/// </summary>
		private void EnableProxyCB_CheckedChanged(object sender, EventArgs e)
		{
			proxyPanel.Enabled = EnableProxyCB.Checked;
			ValidateProxy.Enabled = EnableProxyCB.Checked;
		}

		private void EnableDomainCB_CheckedChanged(object sender, EventArgs e)
		{
			ProxyDomainTB.Enabled = EnableDomainCB.Checked;
		}

		/// <summary>
		/// Every check runs and appends its own message, so the error dialog can list several
		/// problems at once; the connection test runs only when all field checks pass.
		/// </summary>
		private void ValidateProxy_Click(object sender, EventArgs e)
		{
			bool success = true;
			formError_Info info = Utils.ShowInfo("Validating...", "Validating... please wait.", NewMainWindow.P.FindForm());
			StringBuilder stringBuilder = new StringBuilder();
			if (EnableProxyCB.Checked)
			{
				// The port ends up as the HTTP port when it parses, otherwise the HTTPS port. For
				// HTTP "8080" and HTTPS "8443" the result is 8080; with only HTTPS "8443" it is
				// 8443. If neither parses, the error is recorded.
				if (!(int.TryParse(HTTPSPortTB.Text, out var result) || int.TryParse(HTTPPortTB.Text, out result)))
				{
					success = false;
					stringBuilder.AppendLine("You must provide a port number");
					Globals.changes.Remove("ValidateProxy");
				}
				else if (!int.TryParse(HTTPPortTB.Text, out result))
				{
					int.TryParse(HTTPSPortTB.Text, out result);
				}
				if (string.IsNullOrWhiteSpace(proxyIPTB.Text))
				{
					success = false;
					stringBuilder.AppendLine("Proxy IP must contain value");
					Globals.changes.Remove("ValidateProxy");
				}
				if (EnableDomainCB.Checked && string.IsNullOrWhiteSpace(ProxyDomainTB.Text))
				{
					success = false;
					stringBuilder.AppendLine("Domain Can't be empty");
					Globals.changes.Remove("ValidateProxy");
				}
				if (success)
				{
					// The same port is passed for both the HTTP and HTTPS arguments; the domain is
					// sent only when its checkbox is on.
					success = CyreRel.Utils.CheckInternet(EnableProxyCB.Checked, proxyIPTB.Text, result, result, ProxyUsernameTB.Text, ProxyPasswordTB.Text, EnableDomainCB.Checked ? ProxyDomainTB.Text : null);
					if (!success)
					{
						stringBuilder.AppendLine("Validation of Proxy Settings Failed");
						Globals.changes.Remove("ValidateProxy");
					}
				}
			}
			else
			{
				// Without a proxy, only the plain connection check is made.
				success = CyreRel.Utils.CheckInternet();
			}
			// The "Validating" info box is closed before the result dialog opens so the two are
			// not shown together.
			info.Close();
			if (!success)
			{
				Utils.RaiseError("Proxy settings", stringBuilder.ToString(), out var _, CloseActionEnum.CloseDialog);
				Globals.changes.Remove("ValidateProxy");
			}
			else
			{
				Utils.RaiseError("Proxy settings", "Validation Succeed", out var _, CloseActionEnum.CloseDialog);
				// A successful validation is itself recorded as a change, which lets the user save
				// the proxy settings.
				Globals.changes.Add("ValidateProxy");
			}
			enableSaveCancelBtn(success);
		}

		private void ProxyGroupBox_Enter(object sender, EventArgs e)
		{
		}

		private void EnableDomainCB_CheckedChanged_1(object sender, EventArgs e)
		{
			ProxyDomainTB.Enabled = EnableDomainCB.Checked;
		}

		private void ValidateProxy_Click_1(object sender, EventArgs e)
		{
			ValidateProxy_Click(sender, e);
		}

		private void proxyIPTB_TextChanged(object sender, EventArgs e)
		{
		}

		private void proxyPanel_Paint(object sender, PaintEventArgs e)
		{
		}

		private void nicanotTermsOfUse_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void nicanotTermsOfUse_CheckStateChanged(object sender, EventArgs e)
		{
		}

		private void nicanotTermsOfUse_Click(object sender, EventArgs e)
		{
		}

		private void NotificationCB_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void nicanotTermsOfUse_CausesValidationChanged(object sender, EventArgs e)
		{
		}

		private void tabControl1_TabIndexChanged(object sender, EventArgs e)
		{
		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			_ = (tabControl1.SelectedTab.Name == "tabSydelorProfile");
		}

		private void btnSydelorBrowse_Click(object sender, EventArgs e)
		{
		}

		private void btnSydelorRemoveLogo_Click(object sender, EventArgs e)
		{
		}

		private void btnSydelorSaveProfile_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Cancelling here keeps the current tab selected when the profile tab is chosen on a
		/// public camera.
		/// </summary>
		private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
		{
			if (e.TabPage.Name == "tabSydelorProfile" && Globals.DiacamAPI.IsPublicCamera)
			{
				Utils.RaiseError("Info", "irrelevant tab for photography services", out var _, CloseActionEnum.CloseDialog);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The profile Leave handlers put focus back in an empty or invalid mandatory field and
		/// show the error icon, so the user stays in that field until it is filled; a valid value
		/// clears the icon.
		/// </summary>
		private void sydelorEmail_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(sydelorEmail.Text))
			{
				sydelorEmail.Focus();
				EmailErrorProvider.SetError(sydelorEmail, "E-Mail is mandatory.");
			}
			else if (!Utils.IsValidEmail(sydelorEmail.Text))
			{
				sydelorEmail.Focus();
				EmailErrorProvider.SetError(sydelorEmail, "Please set valid email.");
			}
			else
			{
				EmailErrorProvider.Clear();
			}
		}

		private void sydelorFirstName_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(sydelorFirstName.Text))
			{
				sydelorFirstName.Focus();
				FirstNameErrorProvider.SetError(sydelorFirstName, "First name is mandatory.");
			}
			else
			{
				FirstNameErrorProvider.Clear();
			}
		}

		private void sydelorLastName_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(sydelorLastName.Text))
			{
				sydelorLastName.Focus();
				LastNameErrorProvider.SetError(sydelorLastName, "Last name is mandatory.");
			}
			else
			{
				LastNameErrorProvider.Clear();
			}
		}

		private void sydelorPhone_Leave(object sender, EventArgs e)
		{
		}

		private void sydelorCompanyName_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(sydelorCompanyName.Text))
			{
				sydelorCompanyName.Focus();
				CompanyNameErrorProvider.SetError(sydelorCompanyName, "Company name is mandatory.");
			}
			else
			{
				CompanyNameErrorProvider.Clear();
			}
		}

		/// <summary>
		/// Opens the user list dialog with an empty scan list. Only on OK is the list written, and
		/// the outcome is reported either way. ShowDialog does not dispose the form, hence the
		/// explicit Dispose.
		/// </summary>
		private void LocalUsersBtn_Click(object sender, EventArgs e)
		{
			formCasualCustomer formCasualCustomer = new formCasualCustomer(true, new List<NewScan>());
			if (formCasualCustomer.ShowDialog(NewMainWindow.P.FindForm()) == DialogResult.OK)
			{
				if (CyreRel.Utils.WriteLocalUsers())
				{
					Utils.RaiseError("Local Users", "Local users list successfully saved", out var _, CloseActionEnum.CloseDialog);
				}
				else
				{
					Utils.RaiseError("Local Users", "Unable to save local users list", out var _, CloseActionEnum.CloseDialog);
				}
			}
			formCasualCustomer.Dispose();
		}

		private void adminEmailTxt_TextChanged(object sender, EventArgs e)
		{
			checkBox3_CheckedChanged(null, null);
		}

		/// <summary>
		/// Same pattern as the other licensed options: checking asks for the feature, a refusal
		/// shows a message, unchecks the box and drops the key; unchecking records a change only if
		/// it differs from the saved state.
		/// </summary>
		private void startAutoCrop_CheckedChanged(object sender, EventArgs e)
		{
			if (startAutoCrop.Checked)
			{
				if (Globals.DiacamAPI.GetFeatures(Features.AcceptAutoScan, true))
				{
					if (Globals.settings.startAutoCrop != startAutoCrop.Checked)
					{
						Globals.changes.Add("startAutoCrop");
						enableSaveCancelBtn(enable: true);
					}
					else
					{
						Globals.changes.Remove("startAutoCrop");
						enableSaveCancelBtn(enable: true);
					}
				}
				else
				{
					new Confirm(ConfirmMessageType.Ok)
					{
						Header = "Error",
						TopMessage = "To enable this feature please contact GalroDor Support."
					}.ShowDialog();
					startAutoCrop.Checked = false;
					Globals.changes.Remove("startAutoCrop");
				}
			}
			else if (Globals.settings.startAutoCrop != startAutoCrop.Checked && Globals.DiacamAPI.GetFeatures(Features.AcceptAutoScan, false))
			{
				Globals.changes.Add("startAutoCrop");
				enableSaveCancelBtn(enable: true);
			}
			else
			{
				Globals.changes.Remove("startAutoCrop");
				enableSaveCancelBtn(enable: true);
			}
		}

		/// <summary>
		/// The control's decimal Value is compared with the saved margin cast to decimal. The
		/// Contains check keeps the key from being added twice while the value is stepped.
		/// </summary>
		private void cropMarginNumber_ValueChanged(object sender, EventArgs e)
		{
			if (cropMarginNumber.Value != (decimal)Globals.settings.cropMarginNumber)
			{
				if (!Globals.changes.Contains("cropMarginNumber"))
				{
					Globals.changes.Add("cropMarginNumber");
				}
			}
			else
			{
				Globals.changes.Remove("cropMarginNumber");
			}
			enableSaveCancelBtn(enable: true);
		}

		private void cropMarginNumber_KeyUp(object sender, KeyEventArgs e)
		{
			enableSaveCancelBtn(enable: true);
		}

		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
		}

		private void DataChange()
		{
		}

		/// <summary>
		/// One handler serves several checkboxes, chosen by the sender's Name; each case adds or
		/// removes the key matching that name, then the Save and Cancel state is refreshed.
		/// </summary>
		private void CB_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = (CheckBox)sender;
			switch (checkBox.Name)
			{
			case "chkboxShowDetailsAndLogo":
				if (chkboxShowDetailsAndLogo.Checked != Globals.settings.owner_details && !Globals.changes.Contains("chkboxShowDetailsAndLogo"))
				{
					Globals.changes.Add(checkBox.Name);
				}
				else
				{
					Globals.changes.Remove("chkboxShowDetailsAndLogo");
				}
				break;
			case "chkboxShowFront":
				if (chkboxShowFront.Checked != Globals.settings.front && !Globals.changes.Contains("chkboxShowFront"))
				{
					Globals.changes.Add(checkBox.Name);
				}
				else
				{
					Globals.changes.Remove("chkboxShowFront");
				}
				break;
			case "chkboxShowBack":
				if (chkboxShowBack.Checked != Globals.settings.back && !Globals.changes.Contains("chkboxShowBack"))
				{
					Globals.changes.Add(checkBox.Name);
				}
				else
				{
					Globals.changes.Remove("chkboxShowBack");
				}
				break;
			case "chkboxShowCertificate":
				if (chkboxShowCertificate.Checked != Globals.settings.cert && !Globals.changes.Contains("chkboxShowCertificate"))
				{
					Globals.changes.Add(checkBox.Name);
				}
				else
				{
					Globals.changes.Remove("chkboxShowCertificate");
				}
				break;
			case "G2GcheckBox":
				if (G2GcheckBox.Checked != Globals.settings.FrontView && !Globals.changes.Contains("G2GcheckBox"))
				{
					if (G2GcheckBox.Checked)
					{
						// Turning this option on needs a licensed feature; if refused, the box is
						// unchecked, which fires this handler again.
						if (Globals.DiacamAPI.GetFeatures(Features.DoublePreview, true))
						{
							Globals.changes.Add(checkBox.Name);
						}
						else
						{
							new Confirm(ConfirmMessageType.Ok)
							{
								Header = "Information",
								TopMessage = "To enable this feature please contact GalroDor Support."
							}.ShowDialog();
							G2GcheckBox.Checked = false;
							Globals.changes.Remove("G2GcheckBox");
						}
					}
					if (!Globals.changes.Contains(checkBox.Name))
					{
						Globals.changes.Add(checkBox.Name);
					}
				}
				else
				{
					Globals.changes.Remove("G2GcheckBox");
				}
				break;
			case "chkboxShowMagnify":
				if (chkboxShowMagnify.Checked == Globals.settings.magnify && !Globals.changes.Contains("chkboxShowMagnify"))
				{
					if (chkboxShowMagnify.Checked)
					{
						if (Globals.DiacamAPI.GetFeatures(Features.DoublePreview, true))
						{
							Globals.changes.Add(checkBox.Name);
						}
						else
						{
							new Confirm(ConfirmMessageType.Ok)
							{
								Header = "Information",
								TopMessage = "To enable this feature please contact GalroDor Support."
							}.ShowDialog();
							chkboxShowMagnify.Checked = false;
							Globals.changes.Remove("chkboxShowMagnify");
						}
					}
					if (!Globals.changes.Contains(checkBox.Name))
					{
						Globals.changes.Add(checkBox.Name);
					}
				}
				else
				{
					Globals.changes.Remove("chkboxShowMagnify");
				}
				break;
			}
			enableSaveCancelBtn(enable: true);
		}

		/// <summary>
		/// NotYet mirrors the Cancel button, which enableSaveCancelBtn enables only while changes
		/// are pending, so NotYet is true exactly while Cancel is enabled.
		/// </summary>
		private void btnCancel_EnabledChanged(object sender, EventArgs e)
		{
			if (((Button)sender).Enabled)
			{
				NewMainWindow.NotYet = true;
			}
			else
			{
				NewMainWindow.NotYet = false;
			}
		}

		private void SizecomboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The saved view size is compared as an int index with the combo's selection.
			int num = (int)Globals.settings.scan360ViewSize;
			if (SizecomboBox.SelectedIndex != num)
			{
				// Choosing a size other than the saved one needs the licensed feature. If refused,
				// the selection is reset to index 2, which fires this handler again, and the key
				// is removed.
				if (Globals.DiacamAPI.GetFeatures(Features.DoublePreview, true))
				{
					Globals.changes.Add("SizecomboBox");
				}
				else
				{
					new Confirm(ConfirmMessageType.Ok)
					{
						Header = "Information",
						TopMessage = "To enable this feature please contact GalroDor Support."
					}.ShowDialog();
					SizecomboBox.SelectedIndex = 2;
					Globals.changes.Remove("SizecomboBox");
				}
			}
			else
			{
				Globals.changes.Remove("SizecomboBox");
			}
			enableSaveCancelBtn(SizecomboBox.SelectedIndex != num);
			// SizecheckBox follows the combo: index 2 clears it and any other index sets it.
			if (SizecomboBox.SelectedIndex == 2)
			{
				SizecheckBox.Checked = false;
			}
			else
			{
				SizecheckBox.Checked = true;
			}
		}

		private void SizecheckBox_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void formsettings_Load(object sender, EventArgs e)
		{
			// Scaling is set to DPI before Populate fills the controls.
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			Populate();
		}

		/// <summary>
		/// Same logic as cropMarginNumber_ValueChanged, so typed values are compared on key release
		/// as well as on value change.
		/// </summary>
		private void cropMarginNumber_KeyUp_1(object sender, KeyEventArgs e)
		{
			if (cropMarginNumber.Value != (decimal)Globals.settings.cropMarginNumber)
			{
				if (!Globals.changes.Contains("cropMarginNumber"))
				{
					Globals.changes.Add("cropMarginNumber");
				}
			}
			else
			{
				Globals.changes.Remove("cropMarginNumber");
			}
			enableSaveCancelBtn(enable: true);
		}

		/// <summary>
		/// Releases the designer's components container before the base Form disposes its own
		/// resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
