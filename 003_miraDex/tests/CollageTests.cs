using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace miraDex
{
    public class CollageTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public CollageTests()
        {
            Directory.CreateDirectory(folder);
        }

        private string Image(string name)
        {
            string path = Path.Combine(folder, name);
            using (Bitmap image = new Bitmap(20, 10))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                    graphics.Clear(Color.Red);
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        // Starts miraDex as its start command does; its window stays open by design, so the
        // process is killed once the output or log shows the run is done.
        private string RunMiraDex(Func<string, bool> done, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            for (int attempt = 1; ; attempt++)
            {
                StringBuilder output = new StringBuilder();
                using (Process process = Process.Start(start))
                {
                    process.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
                    process.BeginOutputReadLine();
                    for (int wait = 0; wait < 300 && !done(output.ToString()) && !process.HasExited; wait++)
                        Thread.Sleep(100);
                    // Xvfb now and then refuses the display to one of several WinForms processes
                    // started at once, and that one exits at the start: start it again.
                    if (process.HasExited && attempt < 3)
                        continue;
                    if (!process.HasExited)
                        process.Kill();
                }
                return output.ToString();
            }
        }

        private string Log()
        {
            string log = Directory.GetFiles(folder, "miraDex-v*.txt").SingleOrDefault();
            return log == null ? string.Empty : File.ReadAllText(log);
        }

        [Fact]
        public void WritesTheImagesAsAGridOfFourARow()
        {
            string images = string.Join(",", new[] { "a.png", "b.png", "c.png", "d.png", "e.png" }.Select(Image));
            string outFolder = Path.Combine(folder, "out");

            string output = RunMiraDex(o => o.Contains("Cyvimex"), images, outFolder, folder);

            Assert.Contains("Cyvimex success", output);
            using (Bitmap collage = new Bitmap(Directory.GetFiles(outFolder, "*.png").Single()))
            {
                Assert.Equal(new Size(4 * 20 + 5 * 10, 2 * 10 + 3 * 10), collage.Size);
                Assert.Equal(Color.White.ToArgb(), collage.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), collage.GetPixel(15, 35).ToArgb());
            }
        }

        [Fact]
        public void MissingImagesAreLogged()
        {
            string present = Image("a.png");
            string missing = Path.Combine(folder, "missing.png");

            RunMiraDex(o => Log().Contains("First image file not found: " + missing), missing + "," + present, Path.Combine(folder, "first"), folder);
            string output = RunMiraDex(o => o.Contains("Cyvimex"), present + "," + missing, Path.Combine(folder, "later"), folder);

            Assert.Contains("First image file not found: " + missing, Log());
            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "first")));
            Assert.Contains("Image file not found: " + missing, output);
            Assert.Contains("Cyvimex success", output);
        }

        [Fact]
        public void ThreeOrFewerArgumentsAreRefused()
        {
            string output = RunMiraDex(o => o.Contains("No images"), Image("a.png"), folder);

            Assert.Contains("No images were provided,  or parameters were incorrect.", output);
        }
    }
}
