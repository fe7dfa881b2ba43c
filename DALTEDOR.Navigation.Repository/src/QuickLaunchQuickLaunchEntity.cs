/*
 * Holds one quick launch list item as typed properties, filled through the same-named mappings set
 * up in QuickLaunchModule.
 */
using System;
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.Navigation.Repository
{
    /// <summary>
    /// Сущность, которая соответствует элементу списка панели быстрого доступ
    /// </summary>
    public class QuickLaunchQuickLaunchEntity : BaseEntity
    {
        public String Title
        {
            get;
            set;
        }

        /// <summary>
        /// SharePoint's URL value type, carrying both the address and its description.
        /// </summary>
        public SPFieldUrlValue LinkURL
        {
            get;
            set;
        }

        public double Indent
        {
            get;
            set;
        }

        public double OrderNumber
        {
            get;
            set;
        }
    }
}
