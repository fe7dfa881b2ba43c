namespace ReportGenerating
{
    /// <summary>
    /// Параметр для отчета.
    /// </summary>
    public class ReportParameter
    {
        /// <summary>
        /// Имя параметра.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Значение параметра.
        /// </summary>
        public string Value { get; set; }
    }
}
