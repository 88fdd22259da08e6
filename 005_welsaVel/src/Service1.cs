using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.IO;

namespace welsaVel
{
    public partial class Service1 : ServiceBase
    {
        private Timer Schedular;
        private int ServiceStartintervalMinutes = 0;
        private string ServiceFileNamePath = string.Empty;
        private string ServiceLogPath = string.Empty;

        public Service1()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            ServiceStartintervalMinutes = Convert.ToInt32(args[0]);
            ServiceFileNamePath = args[1];

            WriteToFile("welsaVel Start interval time:  ServiceStartintervalMinutes " + ServiceStartintervalMinutes.ToString());

            WriteToFile("welsaVel started {0}");
            this.ScheduleService();
        }

        protected override void OnStop()
        {
            WriteToFile("welsaVel stopped {0}");
            this.Schedular.Dispose();
        }

        public void CheckServicesRuningState()
        {
            try
            {
                if (!File.Exists(ServiceFileNamePath))
                {
                    WriteToFile("ServicesName.txt not found at: " + ServiceFileNamePath);
                    return;
                }

                WriteToFile("File path exists:" + ServiceFileNamePath);

                var windowsServices = ServiceController.GetServices().ToDictionary(s => s.ServiceName, StringComparer.OrdinalIgnoreCase);
                var serviceLines = File.ReadAllLines(ServiceFileNamePath);

                foreach (var line in serviceLines)
                {
                    // Skip empty or whitespace lines
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    WriteToFile("serviceLines loop:" + line);

                    // Split the line at the first comma only
                    var parts = line.Split(new[] { ',' }, 2);
                    var serviceName = parts[0].Trim();
                    var parameters = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                    WriteToFile("After split funcation loop");

                    // Check if the service exists
                    if (windowsServices.TryGetValue(serviceName, out var service))
                    {
                        WriteToFile("Service exit:" + serviceName);

                        // Refresh service status and check if it's running
                        service.Refresh();
                        if (service.Status != ServiceControllerStatus.Running)
                        {
                            // Start the service, optionally passing parameters
                            WriteToFile("Service status not running:" + serviceName);
                            StartService(service, parameters);
                        }
                        
                    }
                    else
                    {
                        WriteToFile("Service not found: " + serviceName);
                        Console.WriteLine("Service not found: " + serviceName);
                    }
                }
            }
            catch (Exception e)
            {
                WriteToFile("Excetion in CheckServicesRuningState :  " + e);
            }

        }

        private void StartService(ServiceController service, string parameters)
        {
            try
            {

                WriteToFile("Start Service function with parameter:" + parameters);
                TimeSpan timeout = TimeSpan.FromSeconds(10);
                if (!string.IsNullOrWhiteSpace(parameters))
                {

                    WriteToFile("service.Start:" + parameters );
                    string[] SinglestrArgs = parameters.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    service.Start(SinglestrArgs);
                }
                else
                {
                    service.Start();
                }

                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                WriteToFile("After WaitForStatus");
            }
            catch (System.InvalidOperationException excp)
            {
                WriteToFile(string.Format("Failed to start service {0}:\n{1}", service.ServiceName, excp));
            }
        }


        public void ScheduleService()
        {
            try
            {
                Schedular = new Timer(new TimerCallback(SchedularCallback));
                DateTime scheduledTime = DateTime.MinValue;

                scheduledTime = DateTime.Now.AddMinutes(this.ServiceStartintervalMinutes);
                if (DateTime.Now > scheduledTime)
                {
                    scheduledTime = scheduledTime.AddMinutes(this.ServiceStartintervalMinutes);
                }

                TimeSpan timeSpan = scheduledTime.Subtract(DateTime.Now);
                string schedule = string.Format("{0} day(s) {1} hour(s) {2} minute(s) {3} seconds(s)", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                WriteToFile("welsaVel scheduled to run after: " + schedule + " {0}");
                WriteToFile("-----------------------------------------------------------------------------------------------------------------------");


                int dueTime = Convert.ToInt32(timeSpan.TotalMilliseconds);
                Schedular.Change(dueTime, Timeout.Infinite);
            }
            catch (Exception e)
            {
                WriteToFile("Excetion in function ScheduleService :  " + e);
            }
        }

        private void SchedularCallback(object e)
        {
            try
            {
                WriteToFile("welsaVel Code Run on: {0} ");
                CheckServicesRuningState();
                this.Schedular.Dispose();
                ScheduleService();
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function SchedularCallback :  "+ ex.Message + ex.StackTrace);
            }
        }

        private void WriteToFile(string text)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;
            string exeFolder = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(exeFolder, "welsaVel-v" + version + ".txt");


            using (StreamWriter writer = new StreamWriter(path, true))
            {
                writer.WriteLine(string.Format(text, DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt")));
                writer.Close();
            }
        }

    }
}
