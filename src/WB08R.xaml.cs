/*
 * Builds a greige stock summary view and its Excel export. SetUp takes the Oracle connection,
 * proxy and parameters from the dictionary and creates the data reader and the report, so it must
 * run before either button is used. A query has WB08RData read every GREIGE_INVENTORY row with
 * derived finished and total figures, and binds the result to MasterData through setUI. The report
 * step passes that same setUI to WB08RReport, which writes its GREIGE_INVENTORY table into a new
 * sheet of a workbook opened from a fixed template. Errors in binding, query and report are caught
 * and logged with Tracer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Windows.Documents.Serialization;

using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Widgets;

using Labs.Filtering;

namespace WPFExcelReport
{
    public partial class WB08R : DocumentBase
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        private INTEXDataSet iNTEXDataSet;

        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        public DataSet setUI = new DataSet();
        public DataSet dsResult;
        private WB08RData m_Data, m_DataX;
        private WB08RReport m_rpt;

        public DataSet dsParamaters;
        private DataRow dwUI;
        private DataTable tbUI;

        private string fromorderdate = "";
        private string endorderdate = "";
        private string fromincomedate = "";
        private string endincomedate = "";

        private string m_GSART;
        private string m_GSVAR;
        private string m_GSCOLOR;
        private string m_Supplier;

        public WB08R()
        {
            InitializeComponent();
            Name = "坯布结存";
        }

        /// <summary>
        /// The keys "OracleDB", "dsParamaters" and "proxy" must be present, or the lookups throw.
        /// WB08RReport also reads "Company" and "ExcelFile". m_Data gets the connection before any
        /// query, because BuildData creates its command from OracleDB.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);

            // Get all the user interface controls
            InitializeComponent();

            this.dicParamater = dicParamater;
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            dsParamaters = (DataSet)dicParamater["dsParamaters"];
            proxy = (IntexReptServBLClient)dicParamater["proxy"];

            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            m_Data = new WB08RData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
            m_rpt = new WB08RReport(dicParamater);

            using (new LongOperation(this, "读取符合条件的记录"))
            {
                InitDataBinding();
            }
        }

        private void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Uses setUI from the resources if one exists, otherwise a new set, and drops all its
        /// tables so a query starts from an empty set.
        /// </summary>
        private void InitDataBinding()
        {
            try
            {
                iNTEXDataSet = (INTEXDataSet)FindResource("iNTEXDataSet");
                setUI = (DataSet)TryFindResource("setUI");
                if (setUI == null)
                {
                    setUI = new DataSet();
                }
                tbUI = new DataTable("TableUI");
                dwUI = tbUI.NewRow();

                setUI.Tables.Clear();
            }
            catch (Exception e)
            {
                Tracer.Error(e.StackTrace, e);
            }
        }

        /// <summary>
        /// setUI is emptied before the merge because the result table has no primary key, so Merge
        /// would append rows and repeat them on every query. Rebinding DataContext then refreshes
        /// MasterData.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataSet dsTemporary;
                using (new LongOperation(this, "读取符合条件的记录"))
                {
                    dsTemporary = m_Data.BuildData(dwUI);

                    setUI.Clear();
                    setUI.Merge(dsTemporary);

                    MasterData.DataContext = setUI;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// The report reads setUI, so it shows the last query's rows. Before any query, setUI has
        /// no GREIGE_INVENTORY table and the lookup in REPORT2EXCEL returns null. m_DataX is built
        /// with the parameter dictionary so that its exAgent can be handed to the report.
        /// </summary>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DataX = new WB08RData(dicParamater);
                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;
                m_rpt.exAgent = m_DataX.exAgent;
                m_rpt.dsSource = setUI;
                m_rpt.REPORT2EXCEL("EXCEL");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }

    public class WB08RData : BaseFunction
    {
        public WB08RData()
            : base()
        {

        }

        public WB08RData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }

        /// <summary>
        /// The query has no WHERE clause, so every GREIGE_INVENTORY row is read. dwThis is not
        /// used. On error the exception is logged and an empty or partial set is returned.
        /// </summary>
        public DataSet BuildData(DataRow dwThis)
        {
            DataSet dsResult = new DataSet();
            DataSet dstmpSource = new DataSet();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // NVL turns a null count into 0, but BATCHQTY is not wrapped, so a null batch
                // gives a null FINISHQTY. Example: batch 10, unchecked 2, checked 3, defect 1,
                // rework null, delivered 1 gives FINISHQTY 10-2-3-1-0-1=3, and a negative
                // remainder shows as 0. FINISHMTR takes the meter remainder only when the quantity
                // remainder is above 0. TOTQTY and TOTMTR add unchecked, checked and defect.
                orlReadCommand.CommandText = "SELECT TRIM(WBBART)||'-'||TRIM(WBBFARBE)||'-'||WBBVAR AS ARTICLE, " +
                " WBBDPART,BATCHQTY,BATCHMTR, UNCHECKEDQTY,UNCHECKEDMTR,CHECKEDQTY,CHECKEDMTR," +
                "DEFECTQTY,DEFECTMTR, " +
                " (CASE WHEN BATCHQTY-NVL(UNCHECKEDQTY,0)-NVL(CHECKEDQTY,0)-NVL(DEFECTQTY,0)-NVL(REWORKQTY,0)-NVL(DELQTY,0)<0 " +
                " THEN 0 ELSE BATCHQTY-NVL(UNCHECKEDQTY,0)-NVL(CHECKEDQTY,0)-NVL(DEFECTQTY,0)-NVL(REWORKQTY,0)-NVL(DELQTY,0) " +
                " END ) AS FINISHQTY, " +
                " (CASE WHEN (BATCHQTY-NVL(UNCHECKEDQTY,0)-NVL(CHECKEDQTY,0)-NVL(DEFECTQTY,0)-NVL(REWORKQTY,0)-NVL(DELQTY,0)>0) THEN " +
                "  (BATCHMTR-NVL(UNCHECKEDMTR,0)-NVL(CHECKEDMTR,0)-NVL(DEFECTMTR,0)-NVL(REWORKMTR,0)-NVL(DELMTR,0)) ELSE 0 END ) AS FINISHMTR, " +
                " REWORKQTY,REWORKMTR,DELQTY,DELMTR, " +
                " NVL(UNCHECKEDQTY,0)+NVL(CHECKEDQTY,0)+NVL(DEFECTQTY,0) AS TOTQTY, " +
                " NVL(UNCHECKEDMTR,0)+NVL(CHECKEDMTR,0)+NVL(DEFECTMTR,0) AS TOTMTR   FROM GREIGE_INVENTORY ";

                dstmpSource = Connect2Proxy(orlReadCommand);

                // The first table is renamed because REPORT2EXCEL looks it up by the name
                // GREIGE_INVENTORY.
                if (dstmpSource.Tables.Count > 0)
                {
                    dstmpSource.Tables[0].TableName = "GREIGE_INVENTORY";
                }
                dsResult.Merge(dstmpSource);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

            return dsResult;
        }
    }

    public class WB08RReport : BaseReport
    {
        string strCompany = "ZENVAREL";
        string strExcelFile = "";

        public WB08RReport()
            : base()
        {
       
            AssignColumns();
        }

        public WB08RReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            AssignColumns();
        }

        /// <summary>
        /// Clearing first keeps the list free of duplicates if this runs again. The order here is
        /// the order of the list passed to FillInData.
        /// </summary>
        private void AssignColumns()
        {
            columns.Clear();
            columns.Add("ARTICLE");
            columns.Add("WBBDPART");
            columns.Add("BATCHQTY");
            columns.Add("BATCHMTR");
            columns.Add("FINISHQTY");
            columns.Add("FINISHMTR");
            columns.Add("UNCHECKEDQTY");
            columns.Add("UNCHECKEDMTR");
            columns.Add("CHECKEDQTY");
            columns.Add("CHECKEDMTR");
            columns.Add("DEFECTQTY");
            columns.Add("DEFECTMTR");
            columns.Add("REWORKQTY");
            columns.Add("REWORKMTR");
            columns.Add("DELQTY");
            columns.Add("DELMTR");
            columns.Add("TOTQTY");
            columns.Add("TOTMTR");
        }

        /// <summary>
        /// The fileType argument is not used. The file name changes once per day and the sheet name
        /// once per minute, so later exports on the same day add sheets to that day's file.
        /// </summary>
        public void REPORT2EXCEL(string fileType)
        {
            Queue qTitle = new Queue();
            string strRepPath = "";
            string strRepSheet = "";
            string strRepName = "Greige_Stock";

            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string strTemplate = "C:\\intex.w\\Report\\" + strExcelFile;
            exAgent.Open(strTemplate);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            // Month and day are zero-padded so no two days share a file. Example: 5 November of
            // year Y gives "Y1105", 15 January gives "Y0115".
            string DayPath = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");
            strRepPath = "Sales\\坯布结存报表" + DayPath + ".xls";
            // Colons are removed from the local short time, so 14:05 becomes "1405".
            strRepSheet = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strRepPath, strRepName, strRepSheet, "", "");

            FillInData(columns, dsSource.Tables["GREIGE_INVENTORY"], 2, 1);

            // The workbook is saved before it is closed so the filled sheet is written out.
            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }
    }
}
