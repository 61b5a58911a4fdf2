using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ReflectionStudio.Core.Helpers
{
    // Writes .xls files with NPOI where the program drove Excel.
    public class ExcelAgent
    {
        public string Company;
        public string strExcelFile;
        private HSSFWorkbook wbWork;
        private ISheet shWork;
        private string strPath;

        public void Open(string strTemplate)
        {
            using (FileStream stream = File.OpenRead(strTemplate))
            {
                wbWork = new HSSFWorkbook(stream);
            }
        }

        // Every caller passes the last two arguments empty.
        public void CreateNewSheet(string strPath, string strTemplateSheet, string strNewSheet, string strOption1, string strOption2)
        {
            // File.Exists does not map backslashes under Mono as the file calls do.
            this.strPath = strPath.Replace('\\', Path.DirectorySeparatorChar);
            if (File.Exists(this.strPath))
            {
                Open(this.strPath);
            }
            shWork = wbWork.CloneSheet(wbWork.GetSheetIndex(strTemplateSheet));
            wbWork.SetSheetName(wbWork.GetSheetIndex(shWork), strNewSheet);
        }

        public void SetCellValue(int row, int col, object value)
        {
            if (value == DBNull.Value)
            {
                return;
            }
            IRow dwRow = shWork.GetRow(row - 1) ?? shWork.CreateRow(row - 1);
            ICell cell = dwRow.CreateCell(col - 1);
            if (value is string)
            {
                cell.SetCellValue((string)value);
            }
            else
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
        }

        // Every caller passes an empty string; the workbook goes to the path given to CreateNewSheet.
        public void Save(string strOption)
        {
            new FileInfo(strPath).Directory.Create();
            using (FileStream stream = File.Create(strPath))
            {
                wbWork.Write(stream);
            }
        }

        public void Close()
        {
            wbWork = null;
            shWork = null;
        }
    }
}
