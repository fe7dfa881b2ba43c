using DALTEDOR.Security;

namespace DALTEDOR.XMLLoading.Initialization
{
    /// <summary>
    /// Класс выполняет конфигурирование политик
    /// </summary>
    internal class PoliciesConfigurator
    {
        /// <summary>
        /// Создает политику безопасности
        /// </summary>
        /// <returns>Политика безопасности</returns>
        public SecurityPolicy GetSecurityPolicy()
        {
            var securityPolicy = new SecurityPolicy();
            return securityPolicy;
        }
    } 
}
