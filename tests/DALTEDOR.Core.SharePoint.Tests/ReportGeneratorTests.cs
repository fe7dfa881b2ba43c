/*
 * Builds a small .xls template in memory with NPOI, runs ReportGenerator over a DataTable, and
 * reads the output workbook back to see where parameters, group rows, counters, values and row
 * formulas end up. In the template, row 0 holds a parameter, row 1 the header, row 2 the group row
 * and row 3 the data row. Each group writes its own group row and then one data row per record, so
 * later rows move down as groups repeat.
 */
using System.Data;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using ReportGenerating;
using Xunit;

// Under Mono the test host now and then crashes (SIGSEGV in the JIT) when these classes run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTEDOR.Core.Tests
{
    public class ReportGeneratorTests
    {
        // The template the callers load from a library: a parameter, a header, a group row and a data row
        // with a counter per group and a formula per row.
        private static byte[] CreateTemplate()
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("Report");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("{Parameter:Title}");
            var header = sheet.CreateRow(1);
            header.CreateCell(0).SetCellValue("No");
            header.CreateCell(1).SetCellValue("Name");
            header.CreateCell(2).SetCellValue("Amount");
            header.CreateCell(3).SetCellValue("Double");
            sheet.CreateRow(2).CreateCell(0).SetCellValue("{Group:Dept}");
            var data = sheet.CreateRow(3);
            data.CreateCell(0).SetCellValue("{Counter:Dept}");
            data.CreateCell(1).SetCellValue("{Name}");
            data.CreateCell(2).SetCellValue("{Amount}");
            data.CreateCell(3).SetCellValue("{Amount_Formula:FP:C4*2}");
            using (var stream = new MemoryStream())
            {
                workbook.Write(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void GenerateReport_fills_groups_counters_and_row_formulas()
        {
            var table = new DataTable();
            table.Columns.Add("Dept");
            table.Columns.Add("Name");
            // Columns added without a type hold strings, so amounts are read back as text cells.
            table.Columns.Add("Amount");
            // The records are not sorted: Sales comes first and Admin has two records.
            table.Rows.Add("Sales", "Bob", "5");
            table.Rows.Add("Admin", "Ann", "1");
            table.Rows.Add("Admin", "Al", "2");

            var generator = new ReportGenerator();
            generator.ReportParameters.Add(new ReportParameter { Name = "Title", Value = "Staff" });
            // Records inside a group are also sorted by Name, so Al comes before Ann.
            generator.AdditionalSortFields.Add("Name");
            var output = new MemoryStream();
            generator.GenerateReport(new MemoryStream(CreateTemplate()), output, table);

            var sheet = new HSSFWorkbook(new MemoryStream(output.ToArray())).GetSheetAt(0);
            string Text(int row, int col) => sheet.GetRow(row).GetCell(col).StringCellValue;

            Assert.Equal("Staff", Text(0, 0));
            Assert.Equal("Name", Text(1, 1));
            // Worked layout: Admin comes before Sales even though Sales is the first record, so
            // groups follow Dept order. Admin's group row is at 2, with Al and Ann at 3 and 4;
            // Sales is at 5 with Bob at 6.
            Assert.Equal("Admin", Text(2, 0));
            Assert.Equal(new[] { "Al", "Ann" }, new[] { Text(3, 1), Text(4, 1) });
            Assert.Equal("Sales", Text(5, 0));
            Assert.Equal("Bob", Text(6, 1));
            // The counter starts again in each group: 1 and 2 under Admin, then 1 under Sales.
            Assert.Equal(new[] { 1d, 2d, 1d }, new[] { 3, 4, 6 }.Select(r => sheet.GetRow(r).GetCell(0).NumericCellValue));
            Assert.Equal(new[] { "2", "1", "5" }, new[] { Text(3, 2), Text(4, 2), Text(6, 2) });
            // The template formula C4*2 is rewritten for each output row to match that row's Excel
            // number, which is the index plus 1. For example, index 4 gives C5*2.
            Assert.Equal(new[] { "C4*2", "C5*2", "C7*2" }, new[] { 3, 4, 6 }.Select(r => sheet.GetRow(r).GetCell(3).CellFormula));
        }

        [Fact]
        public void GenerateReport_splits_a_long_first_word_without_a_blank_row()
        {
            var table = new DataTable();
            table.Columns.Add("Dept");
            table.Columns.Add("Name");
            table.Columns.Add("Amount");
            table.Rows.Add("Sales", "Alexander Smith", "5");

            // With MaxSplitLength 5, the first word "Alexander" is already longer than the limit.
            // It must still go in row 3, with "Smith" in row 4 and no empty row before them.
            var generator = new ReportGenerator { SplitLongTextCells = true, MaxSplitLength = 5 };
            generator.ReportParameters.Add(new ReportParameter { Name = "Title", Value = "Staff" });
            var output = new MemoryStream();
            generator.GenerateReport(new MemoryStream(CreateTemplate()), output, table);

            var sheet = new HSSFWorkbook(new MemoryStream(output.ToArray())).GetSheetAt(0);
            // Trim drops surrounding spaces so only the words are compared.
            Assert.Equal(new[] { "Alexander", "Smith" }, new[] { 3, 4 }.Select(r => sheet.GetRow(r).GetCell(1).StringCellValue.Trim()));
        }
    }
}
