/*
 * Integration tests against a local MariaDB database. Load refills GREIGE_INVENTORY, Query runs
 * WB08RData.BuildData through the service client, and Report writes a DataSet into a dated
 * workbook inside a fresh temporary working directory. The report tests reopen the written .xls
 * with NPOI to check its sheets and cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using MySqlConnector;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Database;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class WB08RTests
    {
        const string strConnection = "Server=localhost;Database=intex;User ID=intex;Password=intex";

        /// <summary>
        /// Each row supplies ten values in the order of the INSERT's columns; DBNull.Value stores a
        /// null.
        /// </summary>
        static void Load(params object[][] rows)
        {
            using (MySqlConnection conn = new MySqlConnection(strConnection))
            {
                conn.Open();
                // Clearing the table first means each test sees only the rows it loads itself.
                new MySqlCommand("DELETE FROM GREIGE_INVENTORY", conn).ExecuteNonQuery();
                foreach (object[] row in rows)
                {
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO GREIGE_INVENTORY (WBBART, WBBFARBE, WBBVAR, WBBDPART, BATCHQTY, BATCHMTR, CHECKEDQTY, CHECKEDMTR, DEFECTQTY, DEFECTMTR) VALUES (@a, @f, @v, @d, @bq, @bm, @cq, @cm, @dq, @dm)", conn);
                    string[] names = { "@a", "@f", "@v", "@d", "@bq", "@bm", "@cq", "@cm", "@dq", "@dm" };
                    for (int i = 0; i < names.Length; i++)
                    {
                        cmd.Parameters.AddWithValue(names[i], row[i]);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }

        static DataSet Query(string strLogin)
        {
            WB08RData m_Data = new WB08RData();
            m_Data.OracleDB = new OracleConnection();
            m_Data.proxy = new IntexReptServBLClient(strLogin);
            // BuildData receives a row from an empty table named TableUI that has no columns;
            // OracleDB is created but never opened here.
            return m_Data.BuildData(new DataTable("TableUI").NewRow());
        }

        [Fact]
        public void QueryReadsInventoryWithFinishedAndTotals()
        {
            // A100 has 10 batch, 4 checked and 1 defect pieces, so the test expects finished 10 −
            // 4 − 1 = 5 and metres 100 − 40 − 10 = 50, with the padded codes trimmed and joined as
            // A100-RED-01.
            Load(new object[] { " A100 ", "RED ", "01", "P1", 10, 100m, 4, 40m, 1, 10m },
                 new object[] { "B200", "BLU", "02", "P2", 3, 30m, 5, 50m, DBNull.Value, DBNull.Value });
            DataTable tb = Query(strConnection).Tables["GREIGE_INVENTORY"];
            Assert.Equal(2, tb.Rows.Count);
            DataRow dw = tb.Select("ARTICLE = 'A100-RED-01'")[0];
            Assert.Equal(5m, Convert.ToDecimal(dw["FINISHQTY"]));
            Assert.Equal(50m, Convert.ToDecimal(dw["FINISHMTR"]));
            Assert.Equal(5m, Convert.ToDecimal(dw["TOTQTY"]));
            // B200 has more checked pieces (5) than batch pieces (3) and null defects; its
            // finished quantity and metres are expected to be 0, not negative.
            DataRow dwOver = tb.Select("ARTICLE = 'B200-BLU-02'")[0];
            Assert.Equal(0m, Convert.ToDecimal(dwOver["FINISHQTY"]));
            Assert.Equal(0m, Convert.ToDecimal(dwOver["FINISHMTR"]));
        }

        [Fact]
        public void QueryOfEmptyInventoryGivesNoTable()
        {
            // With no rows loaded, the result is expected to contain no tables at all.
            Load();
            Assert.Equal(0, Query(strConnection).Tables.Count);
        }

        [Fact]
        public void QueryOnFailingServerGivesEmptySet()
        {
            // A wrong password makes the connection fail; the test expects an empty set rather
            // than an exception.
            Assert.Equal(0, Query(strConnection.Replace("Password=intex", "Password=wrong")).Tables.Count);
        }

        static string Report(DataSet setUI, bool bDayFileExists)
        {
            // Each call works in a new temporary directory, so the relative paths below don't
            // clash between tests.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
            Directory.CreateDirectory("C:/intex.w/Report/ZENVAREL");
            // The template goes into the folder named by the ExcelFile entry set below.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENVARELSummaryReport.xls"), "C:/intex.w/Report/ZENVAREL/ZENVARELSummaryReport.xls");
            string strPath = "Sales/坯布结存报表" + DateTime.Now.ToString("yyyyMMdd") + ".xls";
            if (bDayFileExists)
            {
                // Pre-creating the day file with two sheets lets a test check that the report adds
                // to it instead of replacing it.
                Directory.CreateDirectory("Sales");
                HSSFWorkbook wbDay = new HSSFWorkbook();
                wbDay.CreateSheet("Greige_Stock");
                wbDay.CreateSheet("Earlier");
                using (FileStream stream = File.Create(strPath))
                {
                    wbDay.Write(stream);
                }
            }
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELSummaryReport.xls";
            WB08RReport m_rpt = new WB08RReport(dicParamater);
            WB08RData m_DataX = new WB08RData(dicParamater);
            // The report writes through the data object's ExcelAgent, so both share one workbook
            // state.
            m_rpt.exAgent = m_DataX.exAgent;
            m_rpt.dsSource = setUI;
            m_rpt.REPORT2EXCEL("EXCEL");
            return strPath;
        }

        static HSSFWorkbook ReportQueriedRows(bool bDayFileExists)
        {
            Load(new object[] { "A100", "RED", "01", "P1", 10, 100m, 4, 40m, 1, 10m });
            DataSet setUI = new DataSet();
            setUI.Merge(Query(strConnection));
            using (FileStream stream = File.OpenRead(Report(setUI, bDayFileExists)))
            {
                return new HSSFWorkbook(stream);
            }
        }

        [Fact]
        public void ReportWritesQueriedRowsToDayWorkbook()
        {
            HSSFWorkbook wbDay = ReportQueriedRows(false);
            Assert.Equal(2, wbDay.NumberOfSheets);
            ISheet sheet = wbDay.GetSheetAt(1);
            // The new sheet is named after the current short time with its colons removed; for
            // example, 14:05 gives 1405.
            Assert.Equal(DateTime.Now.ToShortTimeString().Replace(":", ""), sheet.SheetName);
            // NPOI indexes are 0-based, one less than the positions passed to SetCellValue; row 0
            // holds the headers.
            Assert.Equal("TOTMTR", sheet.GetRow(0).GetCell(17).StringCellValue);
            IRow dwRow = sheet.GetRow(1);
            Assert.Equal("A100-RED-01", dwRow.GetCell(0).StringCellValue);
            Assert.Equal(10, dwRow.GetCell(2).NumericCellValue);
            Assert.Equal(5, dwRow.GetCell(4).NumericCellValue);
            Assert.Null(dwRow.GetCell(12));
            Assert.Equal(5, dwRow.GetCell(16).NumericCellValue);
            // Only the one loaded row is written, so row 2 does not exist.
            Assert.Null(sheet.GetRow(2));
        }

        [Fact]
        public void ReportAddsSheetToExistingDayWorkbook()
        {
            HSSFWorkbook wbDay = ReportQueriedRows(true);
            // The two existing sheets keep their places, and the new sheet is appended as the
            // third.
            Assert.Equal(3, wbDay.NumberOfSheets);
            Assert.Equal("Earlier", wbDay.GetSheetName(1));
            Assert.Equal("A100-RED-01", wbDay.GetSheetAt(2).GetRow(1).GetCell(0).StringCellValue);
        }

        [Fact]
        public void ReportBeforeAnyQueryThrows()
        {
            // A DataSet with no tables is expected to fail with a NullReferenceException.
            Assert.Throws<NullReferenceException>(() => Report(new DataSet(), false));
        }
    }
}
