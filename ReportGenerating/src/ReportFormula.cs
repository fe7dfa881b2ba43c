using NPOI.SS.UserModel;

namespace ReportGenerating
{
    public class ReportFormula
    {
        /// <summary>
        /// Позиция строки отчёта на начале заполнения.
        /// </summary>
        public int InitialReportRow { get; private set; }

        /// <summary>
        /// Позиция ячейки отчёта на начале заполнения.
        /// </summary>
        public int InitialReportCell { get; private set; }

        /// <summary>
        /// Формула к ячейке.
        /// </summary>
        public ICell Cell { get; private set; }

        /// <summary>
        /// Формула к строке.
        /// </summary>
        public IRow Row { get; private set; }

        /// <summary>
        /// Текст формулы.
        /// </summary>
        public string FormulaText { get; private set; }

        public ReportFormula(string formulaText, IRow row, ICell cell)
        {
            FormulaText = formulaText;
            Cell = cell;
            Row = row;
            InitialReportCell = cell.ColumnIndex;
            InitialReportRow = row.RowNum;
        }
    }
}
