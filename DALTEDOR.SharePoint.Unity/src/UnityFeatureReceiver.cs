/*
 * Feature receiver base that, when constructed, runs the subclass's container setup and then has
 * UnityLocator assign and inject the container named by the class's UnityContainerAttribute.
 */
using Microsoft.SharePoint;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePoint.Unity
{
    /// <summary>
    /// Базовый класс обработчика событий функции.
    /// </summary>
    public abstract class UnityFeatureReceiver : SPFeatureReceiver, IUnityContainerOwner
    {
		protected abstract void UnityConfiguration();

        public UnityFeatureReceiver()
        {
            // Any setup or lookup failure is logged instead of thrown, so the receiver is still
            // created but UnityContainer may stay null.
            try
            {
                UnityConfiguration();
                UnityLocator.BuildUp(this);
            }
            catch (System.Exception exception)
            {
                var logger = new Logger() {ApplicationName = "DALTEDOR.UnityFeatureReceiver"};
                logger.Error("Ошибка конфигурирования контейнера", exception, "DALTEDOR.Exception");
            }
        }
        /// <summary>
        /// Контейнер для данной оболочки
        /// </summary>
        public IUnityContainer UnityContainer { get; set; }
    }
}
