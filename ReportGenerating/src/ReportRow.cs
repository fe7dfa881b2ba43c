using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Строка с колонками данных.
    /// </summary>
    internal class ReportRow
    {
        /// <summary>
        /// Строка шаблона отчёта.
        /// </summary>
        public IRow Row { get; set; }

        /// <summary>
        /// Колонки данных. 
        /// </summary>
        public ICollection<Column> Columns { get; set; }

        public ReportRow()
        {
            Columns = new List<Column>();
        }
    }
}
