using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Задает набор колонок для представления, которое отображается на определенном типе формы
    /// </summary>
    public class SetViewColumnInForm : ViewUpgradeElement
    {
        private const String OldFieldOrderKey = "InternaFieldlNamesFromDefaultView";

        /// <summary>
        /// Список внутренних имен колонок
        /// </summary>
        public String[] InternalNames
        {
            get;
            set;
        }

        /// <summary>
        /// Тип формы
        /// </summary>
        public PAGETYPE PageType
        {
            get;
            set;
        }

        //для отката
        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            //получить список внутренних имен полей в представлении
            var oldFieldNamesList = listViewService.GetInternalNamesOfDefaultViewFields(list);
            context.Add(OldFieldOrderKey, oldFieldNamesList);

            //применить обновление
            listViewService.SetViewColumnInForm(web, list, InternalNames, PageType);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<String, Object> context)
        {
        }
    }
}
