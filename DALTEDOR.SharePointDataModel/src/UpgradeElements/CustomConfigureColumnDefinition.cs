namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    using Microsoft.SharePoint;
    
    /// <summary>
    /// Абстрактное поле, объявленное как импортируемое в upgrade-определении. Является оберткой для IUpgardeElement
    /// </summary>
    public abstract class CustomConfigureColumnDefinition: ColumnDefinition
    {
        /// <summary>
        /// Собственный элемент приминения обновлений
        /// </summary>
        public abstract IUpgardeElement CustomUpgradeElement { get;  }
    }
}
