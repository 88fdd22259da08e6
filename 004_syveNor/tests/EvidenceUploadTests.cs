using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Xunit;

namespace syveNor
{
    public class EvidenceUploadTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string database;
        private readonly string storage;
        private readonly string baseUrl;
        private readonly Process uploadServer;

        public EvidenceUploadTests()
        {
            database = Path.Combine(folder, "evidence.db");
            storage = Path.Combine(folder, "storage");
            Directory.CreateDirectory(storage);
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvidenceStorage.sql")));

            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
                stubs = Path.GetDirectoryName(stubs);
            uploadServer = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(stubs, "stubs", "upload_server.py") + "\" " + port + " \"" + storage + "\"") { UseShellExecute = false });
            baseUrl = "http://127.0.0.1:" + port;
            for (int wait = 0; ; wait++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) when (wait < 100) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            uploadServer.Kill();
        }

        private DataTable Execute(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + database))
            {
                SQLiteCommand command = new SQLiteCommand(sql, connection);
                command.Parameters.AddRange(parameters);
                connection.Open();
                DataTable table = new DataTable();
                new SQLiteDataAdapter(command).Fill(table);
                return table;
            }
        }

        private void AddEvidence(string userId, string file)
        {
            string path = Path.Combine(folder, "EvidenceDirectory", file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "evidence of " + userId);
            Execute("insert into EvidenceStorage(UserId, FilePathName) values(@UserId, @FilePathName)", new SQLiteParameter("@UserId", userId), new SQLiteParameter("@FilePathName", path));
        }

        // Starts the service as mono-service does, with an interval of one minute, two retries
        // and no wait between them, runs one upload pass and stops it.
        private void RunOnePass()
        {
            Service1 service = new Service1();
            typeof(Service1).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new[] { folder, "1", "2", "0", baseUrl, database } });
            service.ZipCompressionFolder();
            typeof(Service1).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
        }

        [Fact]
        public void UploadsEachUsersEvidenceRecordsItAndCleansUp()
        {
            AddEvidence("learner1", Path.Combine("learner1", "task.txt"));
            AddEvidence("learner2", Path.Combine("learner2", "answer.txt"));

            RunOnePass();

            using (ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(Path.Combine(storage, "learner2")).Single()))
                Assert.Equal(new[] { "learner2/answer.txt" }, zip.Entries.Select(e => e.FullName.Replace('\\', '/')));
            Assert.Single(Directory.GetFiles(Path.Combine(storage, "learner1")));
            Assert.Equal(new[] { "learner1:1:0", "learner2:1:0" }, Execute("select UserId, Status, RetryCount from EvidenceStorage_SyncingStatus order by UserId").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]));
            Assert.Empty(Execute("select * from EvidenceStorage").Rows);
            Assert.Equal(new[] { "EvidenceDirectory", "storage" }, Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Empty(Directory.GetFiles(folder, "*.zip"));
        }

        [Fact]
        public void RefusedUploadIsRetriedThenTheLocalCopiesAreRemoved()
        {
            AddEvidence("", "orphan.txt");

            RunOnePass();

            DataRow status = Execute("select Status, RetryCount from EvidenceStorage_SyncingStatus").Rows.Cast<DataRow>().Single();
            Assert.Equal(0L, status["Status"]);
            Assert.Equal(2L, status["RetryCount"]);
            Assert.Single(Execute("select * from EvidenceStorage").Rows);
            Assert.Empty(Directory.GetFiles(folder, "*.zip"));
            Assert.Empty(Directory.GetDirectories(folder, "EvidenceSelectedFile_*"));
            Assert.Empty(Directory.GetFileSystemEntries(storage));
        }

        [Fact]
        public void InstallerRegistersTheServiceThatMainRuns()
        {
            ServiceInstaller installer = new ProjectInstaller().Installers.OfType<ServiceInstaller>().Single();

            Assert.Equal(new Service1().ServiceName, installer.ServiceName);
        }
    }
}
