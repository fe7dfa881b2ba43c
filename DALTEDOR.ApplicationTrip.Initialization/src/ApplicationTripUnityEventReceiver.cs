using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.ApplicationTrip.Initialization
{
    /// <summary>
    /// Обработчик событий элементов
    /// </summary>
    public class ApplicationTripUnityEventReceiver: UnityItemEventReceiver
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
