/*
 * Adds an existing column, named by its internal name, to the default view of a document library,
 * and removes it from that view on rollback. Both steps look up the library by its internal name
 * through the library service.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавляет колонку к отображению библиотеки по умолчанию.
    /// </summary>
    public class AddDefaultViewColumnToLibrary : IUpgardeElement
    {
        public string ListInternalName { get; set; }

        public string InternalName { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            SPList doclibrary = LibraryServiceInst.GetLibraryByInternalName(web, ListInternalName);
            ListViewServiceInst.AddFieldToDefaultView(web, doclibrary, InternalName);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // No state is recorded by Apply, so Rollback asks for removal even when the column was
            // already in the view before Apply.
            SPList doclibrary = LibraryServiceInst.GetLibraryByInternalName(web, ListInternalName);
            ListViewServiceInst.RemoveFieldFromDefaultView(web, doclibrary, InternalName);
        }

        internal LibraryService LibraryServiceInst
        {
            get { return new LibraryService(); }
        }

        internal ListViewService ListViewServiceInst
        {
            get { return new ListViewService(); }
        }
    }
}
