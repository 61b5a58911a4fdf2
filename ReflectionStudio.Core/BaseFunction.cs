/*
 * Base for data classes: holds an Oracle connection, a command, the report-service client and an
 * ExcelAgent, and runs command text through that client.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Helpers;

namespace ReflectionStudio.Core.Database
{
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            DataSet setReturn = proxy.GetData(orlCommand.CommandText);
            // Only the first table is checked; if it has no rows, every table is dropped, so
            // callers see Tables.Count of 0.
            if (setReturn.Tables.Count > 0 && setReturn.Tables[0].Rows.Count == 0)
            {
                setReturn.Tables.Clear();
            }
            return setReturn;
        }
    }
}
