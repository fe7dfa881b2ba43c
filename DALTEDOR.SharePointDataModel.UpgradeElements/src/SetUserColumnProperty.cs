/*
 * Sets whether a person column accepts multiple values and which principals it accepts. It does
 * this with two field service calls and has no rollback.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Устанавливает поведение для пользовательской колонки
    /// </summary>
    public class SetUserColumnProperty : FieldUpgradeElement
    {
        /// <summary>
        /// Defaults are single value and people-and-groups selection, and these are applied when
        /// the properties are not set.
        /// </summary>
        public SetUserColumnProperty()
        {
            IsMultipleValue = false;
            SelectionMode = SPFieldUserSelectionMode.PeopleAndGroups;
        }

        /// <summary>
        /// Множественное значение
        /// </summary>
        public Boolean IsMultipleValue
        {
            get;
            set;
        }

        /// <summary>
        /// Тип выбора данных в колонке
        /// </summary>
        public SPFieldUserSelectionMode SelectionMode
        {
            get;
            set;
        }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            // Both calls pass this.InternalName together with the list from FieldUpgradeElement.
            fieldServiceInst.SetLookupFieldAllowMultiple(web, list, this.InternalName, IsMultipleValue);
            // Selection mode is set after the multiple-value flag, each in its own service call.
            fieldServiceInst.SetUserFieldSelectionMode(web, list, this.InternalName, SelectionMode);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            //nothing to do
        }
    }
}
