#region

using DALTEDOR.Core.Reflection;

#endregion

namespace DALTEDOR.Logging.SPLogger
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// Записывает в журнал значения всех свойств объекта (раздел - имя его типа).
        /// </summary>
        public static void LogProperties(this object obj)
        {
            new Logger(obj.GetType().Name).Info(obj.DumpProperties(), obj.GetType().Name);
        }
    }
}
