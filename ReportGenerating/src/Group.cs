using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Группа (все группы в отчёте идут от наибольшей приоритетности к наименьшей).
    /// </summary>
    internal class Group
    {
        /// <summary>
        /// Имя группы (значение группировки).
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Строка шаблона для группировки.
        /// </summary>
        public IRow Row { get; set; }

        /// <summary>
        /// Ячейка шаблона для группировки.
        /// </summary>
        public ICell Cell { get; set; }

        public Group(string groupName)
        {
            GroupName = groupName;
        }
    }
}
