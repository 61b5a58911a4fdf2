/*
 * Starts the WPF application: it reads two connection strings and two settings from the config
 * file into a parameter dictionary, passes that dictionary to a WB08R screen through SetUp, and
 * shows the screen in a window titled with its Name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Windows;

using ReflectionStudio.Core.Database;

namespace WPFExcelReport
{
    public static class Program
    {
        /// <summary>
        /// WPF requires the main thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(ConfigurationManager.ConnectionStrings["OracleDB"].ConnectionString);
            dicParamater["dsParamaters"] = new DataSet();
            dicParamater["proxy"] = new IntexReptServBLClient(ConfigurationManager.ConnectionStrings["IntexReptServBL"].ConnectionString);
            dicParamater["Company"] = ConfigurationManager.AppSettings["Company"];
            dicParamater["ExcelFile"] = ConfigurationManager.AppSettings["ExcelFile"];

            WB08R screen = new WB08R();
            // SetUp runs before Run, so the screen already has its parameters when the window
            // first appears.
            screen.SetUp(dicParamater);
            new Application().Run(new Window { Title = screen.Name, Content = screen });
        }
    }
}
