/*
 * Writes DataTables into a new .xls workbook with NPOI and saves it to a file. It writes either
 * one chosen table of a DataSet or every table in an array, each as its own sheet. Both public
 * methods pass a fill callback to Save, which builds the workbook, runs the callback and writes
 * the file, turning any exception into a logged false. WriteSheet lays out a table as a header row
 * of column names followed by one row per data row.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 把查询结果导出为 Excel 97-2003 文件（.xls）；出错时记入日志并返回 false
    /// </summary>
    public class NpoiHelper
    {
        /// <summary>
        /// 把数据集中的一张表写成一个工作表
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="sheetName">工作表名</param>
        /// <param name="dataSet">数据集</param>
        /// <param name="tableIndex">数据集中表的序号</param>
        public bool CreateExcel2003(string filePath, string sheetName, DataSet dataSet, int tableIndex)
        {
            // A null dataSet or an out-of-range tableIndex throws inside the callback, so the
            // error is logged and false is returned before any file is opened.
            return Save(filePath, workbook => WriteSheet(workbook, sheetName, dataSet.Tables[tableIndex]));
        }

        /// <summary>
        /// 每张表写成一个工作表，工作表名取表名
        /// </summary>
        public bool ExportMoreSheet(DataTable[] tables, string filePath)
        {
            return Save(filePath, workbook =>
            {
                foreach (var table in tables)
                {
                    // Sheet names come from TableName, so a name CreateSheet rejects, such as a
                    // repeated one, throws and fails the whole export.
                    WriteSheet(workbook, table.TableName, table);
                }
            });
        }

        private static bool Save(string filePath, Action<HSSFWorkbook> fill)
        {
            try
            {
                var workbook = new HSSFWorkbook();
                fill(workbook);
                // The workbook is filled completely in memory before the file is opened, so a
                // failure while filling leaves any existing file untouched; FileMode.Create
                // replaces an existing file only after filling succeeds.
                using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Passing the exception object itself lets WfLogger write the whole
                // inner-exception chain with stack traces.
                WfLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 首行为列名；数值列写成数字，其余写成文字
        /// </summary>
        private static void WriteSheet(HSSFWorkbook workbook, string sheetName, DataTable table)
        {
            ISheet sheet = workbook.CreateSheet(sheetName);
            // Row 0 holds the column names, so data row r is written to sheet row r + 1.
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    object value = table.Rows[r][c];
                    // A cell is created for every column; DBNull values leave it blank, so later
                    // columns keep their positions.
                    ICell cell = row.CreateCell(c);
                    // Only boxed double values become numeric cells; int, decimal, DateTime and
                    // other types are written as Convert.ToString text in the current culture.
                    if (value is double)
                    {
                        cell.SetCellValue((double)value);
                    }
                    else if (value != DBNull.Value)
                    {
                        cell.SetCellValue(Convert.ToString(value));
                    }
                }
            }
        }
    }
}
