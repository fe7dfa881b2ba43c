/*
 * Adds or removes a field in a list's default view, finding the field by its static name. Both
 * methods do nothing when the list has no such field. They call view.Update only when the view
 * actually changes, so repeated calls leave the view as it is.
 */
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace  DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListViewService
    {
        public virtual void AddField(SPList list, string fieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPField fieldToAdd = list.Fields.TryGetFieldByStaticName(fieldName);
            if (fieldToAdd != null)
            {
                SPView view = list.DefaultView;
                // The existence check keeps the field from being added to the view twice.
                if (!view.ViewFields.Exists(fieldName))
                {
                    view.ViewFields.Add(fieldToAdd);
                    view.Update();
                }
            }
        }
        public virtual void RemoveField(SPList list, string fieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPField fieldToAdd = list.Fields.TryGetFieldByStaticName(fieldName);
            if (fieldToAdd != null)
            {
                SPView view = list.DefaultView;
                if (view.ViewFields.Exists(fieldName))
                {
                    // The field is removed by name, so the field object found above only serves to
                    // confirm that the list has this field.
                    view.ViewFields.Delete(fieldName);
                    view.Update();
                }
            }
        }
    }
}
