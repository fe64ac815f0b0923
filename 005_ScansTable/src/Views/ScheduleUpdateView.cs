using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// The "Schedule Update" page: updates are checked each time the program starts.
    /// </summary>
    public class ScheduleUpdateView : UserControl
    {
        public ScheduleUpdateView()
        {
            Content = new TextBlock
            {
                Text = "Updates are checked each time the program starts.",
                FontSize = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
