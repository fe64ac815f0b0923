using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using cyreria;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Admin mode (-admin) with the adminPassword setting left empty, as shipped.
    /// </summary>
    public class PasswordFormTests
    {
        [Fact]
        public void EmptyAdminPasswordSettingAdmitsNobody()
        {
            ConfigurationManager.AppSettings.Set("adminPassword", "");
            using (PasswordForm form = new PasswordForm())
            {
                TextBox password = (TextBox)typeof(PasswordForm).GetField("tbPassword", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                password.Text = "";
                typeof(PasswordForm).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }
    }
}
