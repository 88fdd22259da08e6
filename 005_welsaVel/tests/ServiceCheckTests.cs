using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace welsaVel
{
    public class ServiceCheckTests
    {
        // Starts the service as mono-service does, runs one check and returns what it logged.
        private static string CheckOnce(string servicesFile)
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "welsaVel-v" + typeof(Service1).Assembly.GetName().Version + ".txt");
            File.Delete(log);
            Service1 service = new Service1();
            typeof(Service1).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new[] { "1", servicesFile } });
            service.CheckServicesRuningState();
            typeof(Service1).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            return File.ReadAllText(log);
        }

        [Fact]
        public void StartSchedulesTheCheckThatReadsTheServicesFile()
        {
            string servicesFile = Path.GetTempFileName();
            File.WriteAllText(servicesFile, "syveNor,C:\\Evidence,1\n");

            string log = CheckOnce(servicesFile);

            Assert.Contains("welsaVel scheduled to run after: 0 day(s) 0 hour(s) ", log);
            Assert.Contains("File path exists:" + servicesFile, log);
        }

        [Fact]
        public void MissingServicesFileIsLogged()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

            string log = CheckOnce(missing);

            Assert.Contains("ServicesName.txt not found at: " + missing, log);
            Assert.DoesNotContain("File path exists:", log);
        }
    }
}
