using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Ячейка с пареметром.
    /// </summary>
    internal class ParameterCell
    {
        /// <summary>
        /// Строка шаблона отчёта.
        /// </summary>
        public IRow Row { get; set; }

        /// <summary>
        /// Ячейка шаблона отчёта.
        /// </summary>
        public ICell Cell { get; set; }
    }
}
