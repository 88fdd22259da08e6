using System.Data.SQLite;

namespace syveNor
{
     class DatabaseSQLite
    {
        public SQLiteConnection myConnection;

        public DatabaseSQLite(string DirectoryDrivePath)
        {
            this.myConnection = new SQLiteConnection("Data Source=" + DirectoryDrivePath);

        }

        public void OpenConnection()
        {

            if (myConnection.State != System.Data.ConnectionState.Open)
            {
                this.myConnection.Open();
            }



        }

        public void ClosedConnection()
        {
            if (myConnection.State != System.Data.ConnectionState.Closed)
            {
                this.myConnection.Close();
            }

        }

    }
}
