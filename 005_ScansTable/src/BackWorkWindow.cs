using CyreRel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable
{
    /// <summary>
    /// Modeless window that uploads the given scans to the FTP cloud again, one by one, and
    /// shows the progress. It closes itself when all scans are done.
    /// </summary>
    public class BackWorkWindow : Window
    {
        /// <summary>
        /// Count read on each pass, so the list must not change while the upload runs on the pool
        /// thread.
        /// </summary>
        private readonly List<NewScan> scans;
        private readonly ProgressBar progressBar = new ProgressBar { Height = 20, Margin = new Thickness(0, 10, 0, 0) };
        private readonly TextBlock statusText = new TextBlock();

        public BackWorkWindow(List<NewScan> scans)
        {
            this.scans = scans;
            Title = "Reupload Scans";
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            // Maximum equals the scan count, so the last Value = done fills the bar. An empty list
            // gives Maximum 0 and the window closes right after loading.
            progressBar.Maximum = scans.Count;
            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(statusText);
            panel.Children.Add(progressBar);
            Content = panel;
            // Starting on Loaded shows the window before the first upload; Task.Run keeps the
            // uploads off the UI thread.
            Loaded += (s, e) => Task.Run(() => DoWork());
        }

        private void DoWork()
        {
            Utils.LogInfo("BackWorkWindow/DoWork: reupload " + scans.Count + " scans to FTP");
            FtpService ftp = new FtpService();
            int done = 0;
            foreach (NewScan scan in scans)
            {
                // Invoke blocks until the UI thread applies the text, so the value of done it
                // shows is the current one.
                Dispatcher.Invoke(() => statusText.Text = "Uploading " + scan.Name + " (" + (done + 1) + "/" + scans.Count + ")");
                // A failed upload is only logged. The loop goes on and counts it toward the
                // progress like a success.
                if (!ftp.Upload(scan, false))
                    Utils.LogInfo("BackWorkWindow/DoWork: failed to reupload scan " + scan.Name);
                done++;
                Dispatcher.Invoke(() => progressBar.Value = done);
            }
            Utils.LogInfo("BackWorkWindow/DoWork: reupload done");
            Dispatcher.Invoke(Close);
        }
    }
}
