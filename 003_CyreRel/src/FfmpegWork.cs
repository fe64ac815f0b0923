using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CyreRel
{
    /// <summary>
    /// Runs ffmpeg.exe (it must be on the PATH) and reads what it writes to its error stream,
    /// where ffmpeg reports the input's duration and its progress.
    /// </summary>
    public static class FfmpegWork
    {
        private static readonly Regex DurationRegex = new Regex(@"Duration:\s*(\d+):(\d+):(\d+(?:\.\d+)?)");
        private static readonly Regex FrameRegex = new Regex(@"frame=\s*(\d+)");

        /// <summary>
        /// Length of the video in seconds, 0 when ffmpeg cannot read it. The path is passed as
        /// written, so a path with spaces comes in quotes.
        /// </summary>
        public static async Task<double> VideoDurationSeconds(string videoPath)
        {
            double duration = 0;
            try
            {
                await RunFfmpegAsync("-hide_banner -i " + videoPath, line =>
                {
                    Match match = DurationRegex.Match(line);
                    if (match.Success)
                    {
                        duration = int.Parse(match.Groups[1].Value) * 3600
                            + int.Parse(match.Groups[2].Value) * 60
                            + double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                    }
                });
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FfmpegWork/VideoDurationSeconds", "Exception", "failed to run ffmpeg.exe |=> " + ex);
            }
            Utils.LogInfo("FfmpegWork/VideoDurationSeconds: " + videoPath + " lasts " + duration + " s");
            return duration;
        }

        /// <summary>
        /// Runs ffmpeg with the given arguments and reports the number of frames it has written so
        /// far each time ffmpeg prints its progress line.
        /// </summary>
        public static async Task runProcessAsync(Action<double> progress, string arguments, string title)
        {
            Utils.LogInfo("FfmpegWork/runProcessAsync: " + title + " | ffmpeg " + arguments);
            int exitCode = await RunFfmpegAsync("-y " + arguments, line =>
            {
                Match match = FrameRegex.Match(line);
                if (match.Success)
                {
                    progress?.Invoke(double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                }
            });
            Utils.LogInfo("FfmpegWork/runProcessAsync: " + title + " finished with exit code " + exitCode);
            if (exitCode != 0)
            {
                throw new Exception("ffmpeg failed (" + title + ") with exit code " + exitCode);
            }
        }

        private static Task<int> RunFfmpegAsync(string arguments, Action<string> onErrorLine)
        {
            return Task.Run(() =>
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("ffmpeg.exe", arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true
                };
                using (Process process = new Process { StartInfo = startInfo })
                {
                    process.ErrorDataReceived += (sender, e) =>
                    {
                        if (e.Data != null)
                        {
                            onErrorLine(e.Data);
                        }
                    };
                    process.Start();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                    return process.ExitCode;
                }
            });
        }
    }
}
