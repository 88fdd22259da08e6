using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceProcess;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace syveNor
{
    public class Service1 : ServiceBase
    {
        private Timer Schedular;
        private string DirectoryDrivePath = string.Empty;
        private string UploadFileAPIBaseUrl = string.Empty;
        private string DatabaseStorageFilePath = string.Empty;
        private string FolderName = string.Empty;
        private string FinalZIPOutPutFolder = string.Empty;
        private int ServiceFaildRetryCounts = 0;
        private string ResponseUploadZipAPIString = null; // Store the API response string
        private int UploadAPIFalseReturnCount = 0;
        private int ServiceStartintervalMinutes = 0;
        private int ServiceFaildIntervalMinutes = 0;
        private string ServiceLogPath = string.Empty;
        private System.ComponentModel.IContainer components = null;


        public Service1()
        {
            InitializeComponent();

        }

        protected override void OnStart(string[] args)
        {
            DirectoryDrivePath = args[0];
            ServiceStartintervalMinutes = Convert.ToInt32(args[1]);
            ServiceFaildRetryCounts = Convert.ToInt32(args[2]);
            ServiceFaildIntervalMinutes = Convert.ToInt32(args[3]);
            UploadFileAPIBaseUrl = args[4];
            DatabaseStorageFilePath = args[5];

            WriteToFile("syveNor dynamic parameter: DirectoryDrivePath " + DirectoryDrivePath + ", ServiceStartintervalMinutes " + ServiceStartintervalMinutes.ToString() + ", ServiceFaildRetryCounts " + ServiceFaildRetryCounts.ToString()
                + ", ServiceFaildIntervalMinutes " + ServiceFaildIntervalMinutes.ToString() + " UploadFileAPIBaseUrl " + UploadFileAPIBaseUrl + " DatabaseStorageFilePath " + DatabaseStorageFilePath);
            WriteToFile("syveNor started {0}");
            this.ScheduleService();

        }

        protected override void OnStop()
        {
            WriteToFile("syveNor stopped {0}");
            this.Schedular.Dispose();
        }

        public void ZipCompressionFolder()
        {
            try
            {
                DataTable dtGetUserIdByGrouping = GetUserIdByGrouping();
                if (dtGetUserIdByGrouping.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtGetUserIdByGrouping.Rows)
                    {
                        bool IsfolderFilesCopied = false;
                        FolderName = "EvidenceSelectedFile_" + DateTime.Now.ToString("yyyyMMddHH");
                        FinalZIPOutPutFolder = "EvidenceDirectoryZip_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";
                        List<string> AllFileList = GetFilePathNameByUserID(dr["UserId"].ToString());
                        WriteToFile("Get all AllFileList ");
                        foreach (string _FileInfo in AllFileList)
                        {
                            if (File.Exists(_FileInfo))
                            {
                                IsfolderFilesCopied = true;
                                string filePath = Path.GetDirectoryName(_FileInfo);
                                string fileName = Path.GetFileName(_FileInfo);
                                string destinationSubFolder = filePath.Replace("EvidenceDirectory", FolderName);
                                if (!Directory.Exists(Path.Combine(destinationSubFolder))) Directory.CreateDirectory(Path.Combine(destinationSubFolder));
                                string destinationFilePath = Path.Combine(destinationSubFolder, fileName);
                                File.Copy(_FileInfo, destinationFilePath, true);
                            }
                        }
                        if (AllFileList.Count > 0 & IsfolderFilesCopied)
                            CreateZipFolderinDirectory(dr["UserId"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in funcation ZipCompressionFolder:  " + ex.ToString());
            }


        }

        public void CreateZipFolderinDirectory(string UserId)
        {
            try
            {
                string sourceDirectory = Path.Combine(DirectoryDrivePath, FolderName);
                string zipFilePath = Path.Combine(DirectoryDrivePath, FinalZIPOutPutFolder);
                WriteToFile(sourceDirectory + zipFilePath);
                if (!Directory.Exists(sourceDirectory))
                {
                    WriteToFile("Source directory does not exist: " + sourceDirectory + "{0}");
                    return;
                }
                ZipFile.CreateFromDirectory(sourceDirectory, zipFilePath, CompressionLevel.Optimal, false);
                UploadZipFileFromAPIs(UserId);
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function CreateZipFolderinDirectory :  " + ex.ToString());
            }

        }

        public void UploadZipFileFromAPIs(string UserId)
        {
            string url = UploadFileAPIBaseUrl + "/learner/evidence-upload";
            string filePath = Path.Combine(DirectoryDrivePath, FinalZIPOutPutFolder);
            using (HttpClient client = new HttpClient())
            {
                using (MultipartFormDataContent content = new MultipartFormDataContent())
                {
                    var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    var fileContent = new StreamContent(fileStream);
                    fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/zip");
                    content.Add(new StringContent(UserId), "userId");
                    content.Add(fileContent, "file", Path.GetFileName(filePath));

                    try
                    {
                        HttpResponseMessage response = client.PostAsync(url, content).Result;
                        string responseContent = response.Content.ReadAsStringAsync().Result;
                        fileStream.Dispose();
                        UploadZipFileAPIResponse zipResponse = JsonConvert.DeserializeObject<UploadZipFileAPIResponse>(responseContent);
                        ResponseUploadZipAPIString = zipResponse?.Message ?? "Unknown error";
                        WriteToFile("API Response" + ResponseUploadZipAPIString);
                        if (ResponseUploadZipAPIString == "Upload successful")
                        {
                            HandleUploadSuccess(UserId);
                        }
                        if (ResponseUploadZipAPIString != "Upload successful")
                        {
                            HandleUploadFailure(UserId);
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteToFile("Excetion in function CallAPIs :  " + ex.ToString());
                    }
                }
            }
        }

        private void HandleUploadSuccess(string userId)
        {
            int StatusId = GetSyncedStatusId(userId);
            if (StatusId == 0)
            {
                StatusId = InsertSynced_TrackingStatus(FinalZIPOutPutFolder, 0, null, 1, userId);
            }
            else
            {
                UpdateSynced_TrackingStatus(0, DateTime.Now.ToString(), 1, StatusId);
            }
            WriteToFile("before file delete");
            DeleteFilePathFromEvidenceStorageAfterSuccessFromUploadAPIs(userId);
            DeleteLocalFilePath();
            UploadAPIFalseReturnCount = 0;
            WriteToFile(ResponseUploadZipAPIString + "for UserId: " + userId + " {0}");
        }

        private void HandleUploadFailure(string userId)
        {
            if (UploadAPIFalseReturnCount < ServiceFaildRetryCounts)
            {
                WriteToFile("HandleUploadFailure");
                UploadAPIFalseReturnCount++;
                int StatusId = GetSyncedStatusId(userId);
                if (StatusId == 0)
                {
                    StatusId = InsertSynced_TrackingStatus(FinalZIPOutPutFolder, 1, DateTime.Now.ToString(), 0, userId);
                }
                else
                {
                    UpdateSynced_TrackingStatus(1, DateTime.Now.ToString(), 0, StatusId);
                }
                WriteToFile("Retry attempt " + UploadAPIFalseReturnCount.ToString() + " for UserId: " + userId + " {0}");
                int SleepinMilliseconds = 60000 * (ServiceFaildIntervalMinutes * UploadAPIFalseReturnCount);
                Thread.Sleep(SleepinMilliseconds);
                UploadZipFileFromAPIs(userId);
            }
            else if (UploadAPIFalseReturnCount == ServiceFaildRetryCounts)
            {
                UploadAPIFalseReturnCount = 0;
                DeleteLocalFilePath();
            }
        }

        public int InsertSynced_TrackingStatus(string FilePathName, int Retrycount, string Lastretrydatetime, int Status, string UserId)
        {
            try
            {
                int intReturn = 0;
                string _sql = "Insert into EvidenceStorage_SyncingStatus('ZIPFileName','LastSyncedDateTime','RetryCount','LastRetryDateTime','Status', 'UserId') values(@FilePathName, @LastSyncedDateTime, " + Retrycount.ToString() + ", @Lastretrydatetime, " + Status.ToString() + ", @UserId)";
                intReturn = InsertUpdateExecuteNonQuery(_sql,
                    new SQLiteParameter("@FilePathName", FilePathName ?? string.Empty),
                    new SQLiteParameter("@LastSyncedDateTime", DateTime.Now.ToString()),
                    new SQLiteParameter("@Lastretrydatetime", Lastretrydatetime ?? string.Empty),
                    new SQLiteParameter("@UserId", UserId ?? string.Empty));
                return intReturn;
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function InsertSynced_Tracking :  " + ex.ToString());
                return 0;
            }

        }

        public int UpdateSynced_TrackingStatus(int Retrycount, string Lastretrydatetime, int Status, int InsertStatusId)
        {
            try
            {
                int intReturn = 0;
                string _SqlStr = "update EvidenceStorage_SyncingStatus set RetryCount=RetryCount+" + Retrycount.ToString() + ",LastRetryDateTime=@Lastretrydatetime,Status=" + Status.ToString() + " where ID=" + InsertStatusId.ToString();
                intReturn = InsertUpdateExecuteNonQuery(_SqlStr, new SQLiteParameter("@Lastretrydatetime", Lastretrydatetime ?? string.Empty));
                return intReturn;
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function UpdateSynced_TrackingStatus :  " + ex.ToString());
                return 0;
            }

        }

        public List<string> GetFilePathNameByUserID(string UserId)
        {
            try
            {
                List<string> fileList = new List<string>();
                string _sql = "select FilePathName from EvidenceStorage where UserId=@UserId";
                DataTable dt = ReturnDataTable(_sql, new SQLiteParameter("@UserId", UserId ?? string.Empty));
                foreach (DataRow dr in dt.Rows)
                {
                    fileList.Add(dr["FilePathName"].ToString());
                }
                return fileList;
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function GetFileNameByLastSynDate :  " + ex.ToString());
                return null;
            }

        }

        public void DeleteFilePathFromEvidenceStorageAfterSuccessFromUploadAPIs(string UserId)
        {
            try
            {
                string _sql = "delete from EvidenceStorage where UserId=@UserId";
                InsertUpdateExecuteNonQuery(_sql, new SQLiteParameter("@UserId", UserId ?? string.Empty));

            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function DeleteFilePathFromtableAfterSuccessFromUploadAPIs :  " + ex.ToString());

            }

        }

        public DataTable GetUserIdByGrouping()
        {
            try
            {

                string _sql = "select UserId from EvidenceStorage group by UserId";
                DataTable dt = ReturnDataTable(_sql);
                WriteToFile("select UserId from EvidenceStorage group by UserId");
                return dt;
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function GetUserIdByGrouping :  " + ex.ToString());
                return null;
            }

        }

        public int GetSyncedStatusId(string UserId)
        {
            try
            {
                string _sql = "select Id from EvidenceStorage_SyncingStatus where Status=0 and UserId=@UserId";
                DataTable dt = ReturnDataTable(_sql, new SQLiteParameter("@UserId", UserId ?? string.Empty));
                if (dt.Rows.Count > 0) return Convert.ToInt32(dt.Rows[0]["Id"]);
                else return 0;
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function IsTableEmptyOrNot :  " + ex.ToString());
                return 0;
            }

        }
        public void ScheduleService()
        {
            try
            {
                Schedular = new Timer(new TimerCallback(SchedularCallback));
                DateTime scheduledTime = DateTime.MinValue;
                scheduledTime = DateTime.Now.AddMinutes(ServiceStartintervalMinutes);
                if (DateTime.Now > scheduledTime)
                {
                    scheduledTime = scheduledTime.AddMinutes(ServiceStartintervalMinutes);
                }

                TimeSpan timeSpan = scheduledTime.Subtract(DateTime.Now);
                string schedule = string.Format("{0} day(s) {1} hour(s) {2} minute(s) {3} seconds(s)", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                WriteToFile("syveNor scheduled to run after: " + schedule + " {0}");
                WriteToFile("-----------------------------------------------------------------------------------------------------------------------");
                int dueTime = Convert.ToInt32(timeSpan.TotalMilliseconds);
                //Change the Timer's Due Time.
                Schedular.Change(dueTime, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function ScheduleService :  " + ex.ToString());
            }

        }

        private void SchedularCallback(object e)
        {
            try
            {
                WriteToFile("syveNor Code Run on: {0} ");
                ZipCompressionFolder();
                this.Schedular.Dispose();
                this.ScheduleService();
            }
            catch (Exception ex)
            {
                WriteToFile("Excetion in function SchedularCallback :  " + ex.Message + ex.StackTrace);
            }

        }

        /*Remove local zip file path*/
        public void DeleteLocalFilePath()
        {
            if (File.Exists(Path.Combine(DirectoryDrivePath, FinalZIPOutPutFolder))) File.Delete(Path.Combine(DirectoryDrivePath, FinalZIPOutPutFolder));
            if (Directory.Exists(Path.Combine(DirectoryDrivePath, FolderName))) Directory.Delete(Path.Combine(DirectoryDrivePath, FolderName), true);
        }
        public DataTable ReturnDataTable(String strSql)
        {
            return ReturnDataTable(strSql, new SQLiteParameter[0]);
        }

        private DataTable ReturnDataTable(String strSql, params SQLiteParameter[] parameters)
        {
            DataTable dt = new DataTable();
            DatabaseSQLite mydatabase = new DatabaseSQLite(DatabaseStorageFilePath);
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();
            SQLiteCommand cmd = new SQLiteCommand(strSql, mydatabase.myConnection);
            cmd.Parameters.AddRange(parameters);
            adapter.SelectCommand = cmd;
            mydatabase.OpenConnection();
            adapter.Fill(dt);
            mydatabase.ClosedConnection();
            return dt;
        }

        public int InsertUpdateExecuteNonQuery(string strQuery)
        {
            return InsertUpdateExecuteNonQuery(strQuery, new SQLiteParameter[0]);
        }

        private int InsertUpdateExecuteNonQuery(string strQuery, params SQLiteParameter[] parameters)
        {
            DatabaseSQLite mydatabase = new DatabaseSQLite(DatabaseStorageFilePath);
            SQLiteCommand cmd = new SQLiteCommand(strQuery, mydatabase.myConnection);
            cmd.Parameters.AddRange(parameters);
            mydatabase.OpenConnection();
            int i = cmd.ExecuteNonQuery();
            mydatabase.ClosedConnection();
            return i;
        }

        private void WriteToFile(string text)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "syveNor-v" + version + ".txt");
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                writer.WriteLine(string.Format(text, DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt")));
                writer.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }

        public class UploadZipFileAPIResponse
        {
            public string Message { get; set; }
        }
    }
}
