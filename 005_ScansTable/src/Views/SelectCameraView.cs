using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Shown in place of the scan page when neither a uEye nor a Canon camera is connected.
    /// </summary>
    public class SelectCameraView : UserControl
    {
        public SelectCameraView()
        {
            Content = new TextBlock
            {
                Text = "No camera found." + System.Environment.NewLine + "Please connect the uEye or Canon camera and open New Scan again.",
                FontSize = 16,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
