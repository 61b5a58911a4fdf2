/*
 * Base for reports: FillInData writes a DataTable into exAgent's sheet, one sheet row per data row
 * and one column per listed name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ReflectionStudio.Core.Helpers
{
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public ExcelAgent exAgent;
        public DataSet dsSource;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        public void FillInData(ArrayList columns, DataTable tbData, int row, int col)
        {
            foreach (DataRow dwData in tbData.Rows)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    // Row and column are 1-based, since SetCellValue subtracts one from each;
                    // columns must hold column-name strings, and exAgent must be set first.
                    exAgent.SetCellValue(row, col + i, dwData[(string)columns[i]]);
                }
                row++;
            }
        }
    }
}
