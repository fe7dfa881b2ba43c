namespace DALTEDOR.AB.Common.SP10.Entity
{
    /// <summary>
    /// категории для логгирования
    /// </summary>
    public enum LoggingCategory
    {
        /// <summary>
        /// основной функционал
        /// </summary>
        General,

        /// <summary>
        /// тестирование
        /// </summary>
        Test
    }
}
