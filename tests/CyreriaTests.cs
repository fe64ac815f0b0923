using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cyreria;
using Xunit;
using Xunit.Abstractions;

// The password and updater tests load and unload AppDomains, which under Mono can break type
// lookups in the tests that run at the same time or after them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Tests.DomainTestsLast", "Tests")]

namespace Tests
{
    /// <summary>
    /// Runs the updater and then the password tests last. Under Mono a new AppDomain shares the
    /// test domain's assemblies, and the references it resolves in them stay broken for the test
    /// domain once it is unloaded.
    /// </summary>
    public class DomainTestsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.EndsWith("." + nameof(PasswordFormTests)) ? 2 : c.DisplayName.EndsWith("." + nameof(UpdaterTests)) ? 1 : 0);
        }
    }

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
                // A copy of cyreria of this domain's own, so nothing is resolved in the shared one
                // (see DomainTestsLast).
                Type formType = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cyreria.exe")).GetType("cyreria.PasswordForm");
                using (Form form = (Form)Activator.CreateInstance(formType))
                {
                    ((TextBox)formType.GetField("tbPassword", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = input;
                    formType.GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                    return form.DialogResult;
                }
            }
        }
    }

    /// <summary>
    /// The scan screen's auto crop, as onFrameEvent calls it with 640x480 DisplayWindow.
    /// </summary>
    public class AutoCropTests
    {
        [Fact]
        public void StoneOnBlackGivesA4To3FrameAboveItByTheMargin()
        {
            using (Bitmap frame = new Bitmap(640, 480))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.Black);
                    g.FillRectangle(Brushes.White, 300, 300, 40, 80);
                }
                // Top 300 less margin 20; the left side, 20 from the centre, is the wider.
                Assert.Equal(new Rectangle(187, 280, 267, 200), AutoCrop.Calculate(frame, new Size(640, 480), 60, 20));
            }
        }
    }

    /// <summary>
    /// The export dialog's message, set to a text more than twice as wide as its label.
    /// </summary>
    public class ExportMessageTests
    {
        [Fact]
        public void LongMessageIsBrokenAtSpacesUntilEachLineFits()
        {
            string text = string.Join(" ", Enumerable.Repeat("The selected scans are exported to the chosen file.", 6));
            using (formExport form = new formExport())
            {
                Assert.True(TextRenderer.MeasureText(text, form.MessageLbl.Font).Width > 2 * form.MessageLbl.Width);
                form.Message = text;
                Assert.Equal(text, form.Message.Replace("\r\n", " "));
                foreach (string line in form.Message.Split(new[] { "\r\n" }, StringSplitOptions.None))
                    Assert.True(TextRenderer.MeasureText(line, form.MessageLbl.Font).Width <= form.MessageLbl.Width, line);
            }
        }
    }
}
