using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace alreBex
{
    public class DeviceCheckTests
    {
        private static readonly string Stubs = FindStubs();

        private static string FindStubs()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
                folder = Path.GetDirectoryName(folder);
            return Path.Combine(folder, "stubs");
        }

        // Starts alreBex as its start command does and reads the lines of the first scan; the
        // window stays open by design, so the process is killed after them.
        private static List<string> RunAlreBex(string deviceList, string logFolder, params string[] types)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\" " + string.Join(" ", types) + " \"" + logFolder + "\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.EnvironmentVariables["PATH"] = Stubs + ":" + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["ALREBEX_DEVICE_LIST"] = deviceList;
            for (int attempt = 1; ; attempt++)
            {
                List<string> lines = new List<string>();
                using (Process process = Process.Start(start))
                {
                    while (lines.Count < types.Length)
                    {
                        string line = process.StandardOutput.ReadLine();
                        if (line == null) break;
                        if (line.Length > 0) lines.Add(line);
                    }
                    // Xvfb now and then refuses the display to one of several WinForms processes
                    // started at once, and that one exits at the start: start it again.
                    if (lines.Count < types.Length && attempt < 3)
                        continue;
                    if (!process.HasExited)
                        process.Kill();
                }
                return lines;
            }
        }

        [Fact]
        public void ReportsEachListedDeviceTypeFromTheDeviceList()
        {
            List<string> lines = RunAlreBex(Path.Combine(Stubs, "devices.csv"), Path.GetTempPath(), "1", "2", "3", "4", "5", "6");

            Assert.Equal(new[] { "Keyboard connected", "Microphone not connected", "Mouse connected", "Printer not connected", "Speaker connected", "Webcam connected" }, lines.OrderBy(l => l));
        }

        [Fact]
        public void PowerShellErrorIsLoggedAndTheDeviceReportedMissing()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string deviceList = Path.Combine(folder, "devices.csv");
            File.WriteAllText(deviceList, "Class,FriendlyName,Status\nCamera,USB Camera,OK\nMouse,USB mouse,Error\n");

            List<string> lines = RunAlreBex(deviceList, folder, "1", "4", "5");

            Assert.Equal(new[] { "Mouse not connected", "Printer not connected", "Webcam connected" }, lines.OrderBy(l => l));
            string log = File.ReadAllText(Directory.GetFiles(folder, "alreBex-v*.txt").Single());
            Assert.Contains("PowerShell Error: Get-PnpDevice : No matching device of class Printer found.", log);
        }

        [Fact]
        public void DeviceArrivalRescansOnceWithinTheDebounceTime()
        {
            Environment.SetEnvironmentVariable("PATH", Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("ALREBEX_DEVICE_LIST", Path.Combine(Stubs, "devices.csv"));
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (Form1 form = new Form1())
                {
                    typeof(Form1).GetField("deviceTypes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new List<HardwareTypes> { HardwareTypes.MOUSE });
                    MethodInfo wndProc = typeof(Form1).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                    Message arrival = Message.Create(form.Handle, 0x0219, (IntPtr)0x8000, IntPtr.Zero);

                    wndProc.Invoke(form, new object[] { arrival });
                    for (int wait = 0; wait < 200 && !output.ToString().Contains("Mouse connected"); wait++)
                        Thread.Sleep(100);
                    wndProc.Invoke(form, new object[] { arrival });
                    Thread.Sleep(2000);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Single(output.ToString().Split('\n'), line => line.Trim() == "Mouse connected");
        }
    }
}
