/*
 * Reports which kinds of hardware devices are present by running PowerShell device queries,
 * printing the results to standard output and writing errors to a log file. The constructor reads
 * the wanted device kinds and the log directory from the command line, then starts one scan. After
 * that, device-change window messages start further scans, at most one per five seconds. Each scan
 * runs one check per requested kind in parallel on the thread pool. Each check appends a line to a
 * shared, locked message buffer, which is printed and cleared once all checks finish; a semaphore
 * keeps scans from overlapping and a separate lock serializes log-file appends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;

namespace alreBex
{
    /// <summary>
    /// Numbers match integers given on the command line; for example, the arguments "3 6 logs"
    /// select MICROPHONE and SPEAKER.
    /// </summary>
    public enum HardwareTypes
    {
        MOUSE = 1,
        KEYBOARD = 2,
        MICROPHONE = 3,
        WEBCAM = 4,
        PRINTER = 5,
        SPEAKER = 6
    }

    public class Form1 : Form
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards by every scan.
        /// </summary>
        List<HardwareTypes> deviceTypes;

        /// <summary>
        /// Shared by all parallel checks in one scan; each append is made under a lock on this
        /// object.
        /// </summary>
        StringBuilder allMessages = new StringBuilder();

        /// <summary>
        /// Starts at MinValue so the first device-change message always passes the debounce test.
        /// </summary>
        private DateTime lastDeviceChangeTime = DateTime.MinValue;
        /// <summary>
        /// Example: messages at 0 s and 7 s each start a scan, while one at 3 s is ignored, since
        /// only a gap longer than five seconds counts.
        /// </summary>
        private TimeSpan debounceTime = TimeSpan.FromSeconds(5);
        private string CentralizedAppLogPath = string.Empty;
        /// <summary>
        /// Capacity of one, so a scan holds it for its whole run.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private object _logFileLock = new object();
        private IContainer components = null;

        public Form1()
        {
            InitializeComponent();

            // Element 0 is the program path, so the loop below starts at 1.
            string[] commandLineParams = Environment.GetCommandLineArgs();
            // The last argument is taken as the log directory; the loop also visits it but only
            // adds it if it parses to a defined number.
            CentralizedAppLogPath = commandLineParams.Last();

            deviceTypes = new List<HardwareTypes>();

            for (int i = 1; i < commandLineParams.Length; i++)
            {
                // Text that is not an integer, or an integer outside 1 to 6, is skipped silently;
                // duplicates are kept and checked twice.
                if (int.TryParse(commandLineParams[i], out int deviceType))
                {
                    if (Enum.IsDefined(typeof(HardwareTypes), deviceType))
                    {
                        deviceTypes.Add((HardwareTypes)deviceType);
                    }
                }
            }

            // Not awaited; errors are caught and logged inside the method.
            _ = RunAllServicesAsync(); // initial scan
        }


        private async Task RunAllServicesAsync()
        {
            // A zero timeout makes a scan that arrives while another runs return at once, so
            // overlapping triggers are dropped, not queued.
            if (!await _semaphore.WaitAsync(0)) return; // skip if already running

            try
            {
                // Each check goes to the thread pool, so slow PowerShell calls run side by side.
                var tasks = deviceTypes.Select(dt => Task.Run(() => RunDeviceCheck(dt)));
                await Task.WhenAll(tasks);

                // Runs only after every check has appended its line, so one scan prints one block.
                ConsolePrint();
            }
            catch (Exception ex)
            {
                WriteToFile("RunAllServicesAsync Error: " + ex.Message);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private void RunDeviceCheck(HardwareTypes type)
        {
            switch (type)
            {
                case HardwareTypes.MOUSE:
                    IsMouseConnected();
                    break;
                case HardwareTypes.KEYBOARD:
                    IsKeyboardConnected();
                    break;
                case HardwareTypes.MICROPHONE:
                    IsAudioInputAvailable();
                    break;
                case HardwareTypes.SPEAKER:
                    IsAudioOutputAvailable();
                    break;
                case HardwareTypes.WEBCAM:
                    IsWebCamConnected();
                    break;
                case HardwareTypes.PRINTER:
                    IsPrinterConnected();
                    break;
            }
        }

        /// <summary>
        /// Returns the command's standard output, or an empty string if the process writes anything
        /// to standard error or fails to start; callers treat empty as no device.
        /// </summary>
        private string RunPowerShellCommand(string command)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "powershell.exe",
                    Arguments = $"-NoProfile -ExecutionPolicy Bypass -Command \"{command}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (Process process = Process.Start(psi))
                {
                    // Output is read fully before error, then the exit is awaited.
                    string output = process.StandardOutput.ReadToEnd();
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();

                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        WriteToFile("PowerShell Error: " + error);
                        return string.Empty;
                    }

                    return output;
                }
            }
            catch (Exception ex)
            {
                WriteToFile("PowerShell Exception: " + ex.Message);
                return string.Empty;
            }
        }

        private void IsMouseConnected()
        {
            try
            {
                // Any non-blank output means at least one mouse with status OK was listed.
                string result = RunPowerShellCommand("Get-PnpDevice -Class Mouse | Where-Object { $_.Status -eq 'OK' }");
                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Mouse connected" : "Mouse not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Mouse Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Mouse error: " + ex.Message);
            }
        }

        private void IsKeyboardConnected()
        {
            try
            {
                string result = RunPowerShellCommand("Get-PnpDevice -Class Keyboard | Where-Object { $_.Status -eq 'OK' }");
                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Keyboard connected" : "Keyboard not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Keyboard Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Keyboard error: " + ex.Message);
            }
        }

        private void IsAudioOutputAvailable()
        {
            try
            {
                // Audio endpoints whose name does not mention Microphone count as speakers.
                string result = RunPowerShellCommand("Get-PnpDevice -Class AudioEndpoint | Where-Object { $_.Status -eq 'OK' -and $_.FriendlyName -notmatch 'Microphone' }");
                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Speaker connected" : "Speaker not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Speaker Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Speaker error: " + ex.Message);
            }
        }

        private void IsAudioInputAvailable()
        {
            try
            {
                // Endpoints named with Microphone or Headset count as inputs, so a headset
                // endpoint without Microphone in its name matches both this and the speaker check.
                string result = RunPowerShellCommand("Get-PnpDevice -Class AudioEndpoint | Where-Object { $_.Status -eq 'OK' -and $_.FriendlyName -match 'Microphone|Headset' }");
                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Microphone connected" : "Microphone not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Microphone Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Microphone error: " + ex.Message);
            }
        }

        private void IsWebCamConnected()
        {
            try
            {
                // Queries all PnP entities through CIM rather than one device class, matching on
                // the name.
                string result = RunPowerShellCommand(
                    "Get-CimInstance Win32_PnPEntity | " +
                    "  Where-Object { $_.Name -match 'Camera|Webcam' -and $_.Status -eq 'OK' }"
                );

                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Webcam connected" : "Webcam not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Webcam Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Webcam error: " + ex.Message);
            }
        }

        private void IsPrinterConnected()
        {
            try
            {
                string result = RunPowerShellCommand("Get-PnpDevice -Class Printer | Where-Object { $_.Status -eq 'OK' }");
                lock (allMessages) allMessages.AppendLine(!string.IsNullOrWhiteSpace(result) ? "Printer connected" : "Printer not connected");
            }
            catch (Exception ex)
            {
                WriteToFile("Printer Error: " + ex.Message);
                lock (allMessages) allMessages.AppendLine("Printer error: " + ex.Message);
            }
        }

        /// <summary>
        /// Called after all checks finish, so clearing here readies the buffer for the next scan.
        /// </summary>
        private void ConsolePrint()
        {
            Console.WriteLine(allMessages.ToString());
            allMessages.Clear();
        }

        /// <summary>
        /// Appends a timestamped line to a file in the log directory whose name carries the
        /// assembly version; any failure, such as a missing directory, is ignored.
        /// </summary>
        private void WriteToFile(string text)
        {
            try
            {
                string path = Path.Combine(CentralizedAppLogPath, "alreBex-v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + ".txt");
                // Parallel checks may log at the same time; the lock makes them open and append
                // one at a time.
                lock (_logFileLock)
                using (StreamWriter writer = new StreamWriter(path, true))
                {
                    // Uses a 12-hour clock with an AM/PM marker.
                    writer.WriteLine($"{DateTime.Now:dd/MM/yyyy hh:mm:ss tt} - {text}");
                }
            }
            catch { }
        }

        /// <summary>
        /// Watches device-change broadcasts to rescan when hardware is added or removed.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_DEVICECHANGE = 0x0219;

            if (m.Msg == WM_DEVICECHANGE)
            {
                int eventType = m.WParam.ToInt32();

                const int DBT_DEVICEARRIVAL = 0x8000;
                const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
                const int DBT_DEVNODES_CHANGED = 0x0007;

                // Only arrival, removal-complete and device-tree-change events count, and only
                // once the debounce window has passed.
                if ((DateTime.Now - lastDeviceChangeTime) > debounceTime &&
                    (eventType == DBT_DEVICEARRIVAL || eventType == DBT_DEVICEREMOVECOMPLETE || eventType == DBT_DEVNODES_CHANGED))
                {
                    lastDeviceChangeTime = DateTime.Now;
                    // Runs off the UI thread so message handling is not held up; the semaphore
                    // still guards against overlap.
                    Task.Run(() => RunAllServicesAsync());
                }
            }

            // Called for every message, so normal form handling goes on.
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A small, minimized tool window kept off the taskbar gives the program a window to
        /// receive messages without showing one.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Text = "Form1";
            WindowState = FormWindowState.Minimized;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
