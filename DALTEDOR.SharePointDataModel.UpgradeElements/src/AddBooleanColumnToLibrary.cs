/*
 * Adds a yes/no column to a list found by its server-relative URL. It records in the shared
 * context whether the column already existed, so that Rollback removes only a column this step
 * created. Apply refuses to run when the column exists: it marks ExistBefore as true and then
 * throws. Otherwise it marks ExistBefore as false and creates the field. It then applies the
 * requirement, form visibility and uniqueness settings inherited from the base class.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Diagnostics.Contracts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавление в список логической колонки.
    /// </summary>
    public class AddBooleanColumnToLibrary : AddColumnToList
    {
        /// <summary>
        /// Значение по умолчанию.
        /// </summary>
        public bool DefaultValue { get; set; }

        public AddBooleanColumnToLibrary()
        {
            DefaultValue = false;
            ListInternalName = "/" + ListInternalName;
        }

        /// <summary>
        /// Добавление колонки в лист.
        /// </summary>
        /// <param name="web">Экземпляр SPWeb</param>
        /// <param name="list">Список</param>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // Passes DefaultValue along with the base settings, and DefaultValue is false unless
            // the caller set it.
            ListFieldServiceInst.CreateBoolean(web, list, InternalName, DisplayName, Required, DefaultValue);
        }

        public override void Apply(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            if (CheckFieldExists(web))
            {
                // ExistBefore is stored before the throw, so a later Rollback reads true and
                // leaves the pre-existing column in place.
                context["ExistBefore"] = true;
                throw new System.ApplicationException("Колонка уже существует");
            }

            var list = ListServiceInst.GetByRelativeUrl(web, "/" + ListInternalName);

            // This is set to false before the field is created, so if creation or any later
            // setting call fails, Rollback still checks for the column and deletes it.
            context["ExistBefore"] = false;
            AddFieldToList(web, list);

            ListFieldServiceInst.SetRequired(web, list, InternalName, Required);
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_DISPLAYFORM, ShowInDisplayForm);
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_EDITFORM, ShowInEditForm);
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_NEWFORM, ShowInNewForm);
            ListFieldServiceInst.SetUnique(web, list, InternalName, EnforseUniqueValue);
        }

        public override void Rollback(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            // A missing ExistBefore key means Apply never reached its existence check, so there is
            // nothing to undo.
            if (context.ContainsKey("ExistBefore"))
            {
                bool existBefore = (bool)context["ExistBefore"];
                if (!existBefore)
                {
                    var list = ListServiceInst.GetByRelativeUrl(web, "/" + ListInternalName);
                    // The column is checked again so that Delete runs only when the field was
                    // actually created, for example not when AddFieldToList threw.
                    bool isExist = CheckFieldExists(web);
                    if (isExist)
                        ListFieldServiceInst.Delete(web, list, InternalName);
                }
            }
        }

        private bool CheckFieldExists(SPWeb web)
        {
            var list = ListServiceInst.GetByRelativeUrl(web, "/" + ListInternalName);
            return ListFieldServiceInst.IsExist(list, InternalName);
        }

    }
}
