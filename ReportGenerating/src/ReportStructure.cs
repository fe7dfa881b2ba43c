using System.Collections.Generic;

namespace ReportGenerating
{
    /// <summary>
    /// Структура шаблона отчёта.
    /// </summary>
    internal class ReportStructure
    {
        /// <summary>
        /// Группы в шаблоне отчёта, упорядочены по приоритету.
        /// </summary>
        public ICollection<Group> Groups { get; set; }

        /// <summary>
        /// Счётчики в шаблоне отчёта.
        /// </summary>
        public ICollection<Counter> Counters { get; set; }

        /// <summary>
        /// Формулы с шаблоне отчета.
        /// </summary>
        public ICollection<ReportFormula> Formulas { get; set; }

        /// <summary>
        /// Строка с колонками данных в шаблоне отчёта.
        /// </summary>
        public ReportRow ReportRow { get; set; }

        /// <summary>
        /// Ячейки с параметрами в шаблоне отчёта.
        /// </summary>
        public ICollection<ParameterCell> ParameterCells { get; set; }

        internal ICollection<HeaderFooterLink> HeaderFooters { get; set; }

        public ReportStructure()
        {
            Groups = new List<Group>();
            Counters = new List<Counter>();
            ParameterCells = new List<ParameterCell>();
            Formulas = new List<ReportFormula>();
            HeaderFooters = new List<HeaderFooterLink>();
        }

        /// <summary>
        /// Возвращает номер максимальной строки в структуре отчёта.
        /// </summary>
        public int MaxRow
        {
            get
            {
                var maxRowNum = ReportRow.Row.RowNum;
                foreach (var group in Groups)
                {
                    if (group.Row.RowNum > maxRowNum)
                        maxRowNum = group.Row.RowNum;
                }
                return maxRowNum;
            }
        }

        public int MinRow
        {
            get
            {
                var minRowNum = ReportRow.Row.RowNum;
                foreach (var group in Groups)
                {
                    if (group.Row.RowNum < minRowNum)
                        minRowNum = group.Row.RowNum;
                }
                return minRowNum;
            }
        }
    }
}
