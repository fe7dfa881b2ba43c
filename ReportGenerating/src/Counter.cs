using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Счётчик.
    /// </summary>
    internal class Counter
    {
        /// <summary>
        /// Имя счётчика (null - если строка не группируется по какому-либо значению).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Строка шаблона отчёта.
        /// </summary>
        public IRow Row { get; set; }

        /// <summary>
        /// Ячейка шаблона отчёта.
        /// </summary>
        public ICell Cell { get; set; }

        public Counter(string counterName)
        {
            Name = counterName;
        }
    }
}
