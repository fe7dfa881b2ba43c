/*
 * Installs the system data model on a web through the configuration service. Unity sets both
 * properties, and DataModel comes from the named registration "DALTEDOR.Typical". Install can be
 * called only on an instance the container has built up; otherwise the properties are null.
 */
#region Using Directives

using System.Xml.Serialization;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.Typical.Repository;

#endregion

namespace DALTEDOR.Typical.BL
{

    /// <summary>
    /// Главный класс для управления установкой/удалением компонентов системы
    /// </summary>
    public class TypicalSetup
    {
        /// <summary>
        /// Типовая модель данных системы
        /// </summary>
        [Dependency("DALTEDOR.Typical")]
        public DataModel DataModel { get; set; }

        /// <summary>
        /// Сервис конфигурации модели данных
        /// </summary>
        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }       

        /// <summary>
        /// Производит установку системы
        /// </summary>
        public void Install(SPWeb web)
        {    
            // Installs the model under the fixed key "MainMenu".
            DataModelConfigurationService.Install(DataModel, "MainMenu", web);
        }


    }

}
