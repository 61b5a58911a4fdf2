// Stand-in for the report server's service client: runs the command text itself on MariaDB in sql_mode=ORACLE.
using System.Data;
using MySqlConnector;

namespace ReflectionStudio.Core.Database
{
    public class IntexReptServBLClient
    {
        private string strConnection;

        public IntexReptServBLClient(string connectionString)
        {
            strConnection = connectionString;
        }

        public DataSet GetData(string strSql)
        {
            DataSet setReturn = new DataSet();
            using (MySqlConnection conn = new MySqlConnection(strConnection))
            {
                conn.Open();
                new MySqlCommand("SET SESSION sql_mode='ORACLE'", conn).ExecuteNonQuery();
                new MySqlDataAdapter(strSql, conn).Fill(setReturn);
            }
            return setReturn;
        }
    }
}
