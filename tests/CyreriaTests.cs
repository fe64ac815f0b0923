using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using cyreria;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Admin mode (-admin) with cyreria's shipped configuration, whose adminPassword is empty.
    /// </summary>
    public class PasswordFormTests
    {
        [Fact]
        public void ShippedEmptyAdminPasswordAdmitsNobody()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("cyreria", null, new AppDomainSetup
            {
                ApplicationBase = folder,
                ConfigurationFile = Path.Combine(folder, "cyreria.exe.config")
            });
            try
            {
                PasswordRun run = (PasswordRun)domain.CreateInstanceFromAndUnwrap(typeof(PasswordRun).Assembly.Location, typeof(PasswordRun).FullName);
                Assert.NotEqual(DialogResult.OK, run.Run(""));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class PasswordRun : MarshalByRefObject
        {
            public DialogResult Run(string input)
            {
                using (PasswordForm form = new PasswordForm())
                {
                    ((TextBox)typeof(PasswordForm).GetField("tbPassword", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = input;
                    typeof(PasswordForm).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                    return form.DialogResult;
                }
            }
        }
    }
}
