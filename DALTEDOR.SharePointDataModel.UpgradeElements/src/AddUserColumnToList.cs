using System.Diagnostics.Contracts;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавление в список пользовательской колонки.
    /// </summary>
    public class AddUserColumnToList : AddColumnToList
    {
        /// <summary>
        /// Указывает, может ли поле содержать более одного имени пользователя. 
        /// </summary>
        public bool IsMultipleValue
        {
            get;
            set;
        }

        /// <summary>
        /// Указывает, будет ли пользовательский интерфейс поддерживать выбор по имени группы SharePoint.
        /// </summary>
        public bool AllowGroupSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Имя группы SharePoint, из которой пользователи могут быть выбраны.
        /// </summary>
        public string SelectionGroupName
        {
            get;
            set;
        }

        public AddUserColumnToList()
        {
            AllowGroupSelection = false;
            SelectionGroupName = null;
        }

        public AddUserColumnToList(UserColumnDefinition columnDefinition)
        {
            IsMultipleValue = columnDefinition.IsMultipleValue;
            AllowGroupSelection = columnDefinition.SelectionMode == SPFieldUserSelectionMode.PeopleAndGroups;
            SelectionGroupName = columnDefinition.SelectionGroup;
        }

        public AddUserColumnToList(ListDefinition listDefinition, UserColumnDefinition columnDefinition)
            : base(listDefinition, columnDefinition)
        {
            IsMultipleValue = columnDefinition.IsMultipleValue;
            AllowGroupSelection = columnDefinition.SelectionMode == SPFieldUserSelectionMode.PeopleAndGroups;
            SelectionGroupName = columnDefinition.SelectionGroup;
        }

        /// <summary>
        /// Добавление колонки в лист.
        /// </summary>
        /// <param name="web">Экземпляр SPWeb</param>
        /// <param name="list">Список</param>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            if (IsMultipleValue)
                EnforseUniqueValue = false;

            ListFieldServiceInst.CreateUser(web, list, InternalName, DisplayName, Required, EnforseUniqueValue, IsMultipleValue, AllowGroupSelection, SelectionGroupName);
        }
    }
}
