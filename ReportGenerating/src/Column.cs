using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Класс колонки в шаблоне отчёта.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Имя колонки данных.
        /// </summary>
        public string DataColumnName { get; set; }

        /// <summary>
        /// Ячейка в шаблоне отчета.
        /// </summary>
        public ICell Cell { get; set; }

        /// <summary>
        /// Формула, привязанная к ячейке, может быть null.
        /// </summary>
        public ReportFormula Formula { get; set; }
    }
}
