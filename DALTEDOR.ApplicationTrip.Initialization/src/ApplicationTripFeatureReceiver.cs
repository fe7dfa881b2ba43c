using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.ApplicationTrip.Initialization
{
    /// <summary>
    /// Обработчик события активации/деактивации компонента
    /// </summary>
    public class ApplicationTripFeatureReceiver : UnityFeatureReceiver
    {
        /// <summary>
        /// Обеспечивает первоначальную конфигурацию
        /// </summary>
        protected override void UnityConfiguration()
        {
            ApplicationTripUnityConfiguration.EnsureConfigured();
        }
    }
}
