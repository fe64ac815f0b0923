using CyreRel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;

namespace ScansTable
{
    /// <summary>
    /// The main window: a WinForms Form (Globals.MainWindow is one) hosting the left menu
    /// (WindowSettings) and the centre view (Globals.MainModel.CenterApp) in an ElementHost.
    /// </summary>
    public class MainWindow : System.Windows.Forms.Form
    {
        public MainWindow()
        {
            Utils.LogInfo("MainWindow/MainWindow: creating main window");
            Text = "GalroDor - Sell Your Diamonds Faster";
            // WindowSettings maximises Globals.MainWindow and replaces Globals.MainModel, so it is
            // created after the first and before the centre binding reads the second.
            Globals.MainWindow = this;
            WindowSettings settings = new WindowSettings();

            ContentControl center = new ContentControl();
            center.SetBinding(ContentControl.ContentProperty, new Binding("CenterApp") { Source = Globals.MainModel });

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(center, 1);
            grid.Children.Add(settings);
            grid.Children.Add(center);

            Controls.Add(new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = grid });
            // As in 001's main window: the top panel a right-click on the Settings header shows, and
            // the shared closing checks.
            Globals.TopMainPanel = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Top, Visible = false };
            Controls.Add(Globals.TopMainPanel);
            FormClosing += (s, e) => Globals.SomeFormIsClosing(e);
        }
    }
}
