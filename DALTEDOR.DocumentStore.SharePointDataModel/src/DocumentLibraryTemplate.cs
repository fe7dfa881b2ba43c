/*
 * Registers a reusable set of upgrade steps that create and equip a document library under a given
 * module; both the archive and the internal-documents configurators call it. Version 0 to 1
 * creates the library on the quick launch. Version 1 to 2 adds a boolean public flag to the
 * library and to its default view. Version 2 to 3 attaches one event receiver class to six item
 * events. Callers register their own steps starting at version 3.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class DocumentLibraryTemplate
    {
        /// <summary>
        /// Returns the model it was given, so calls can be chained. The module name, title and
        /// internal name go straight into each step, so they must match the names the caller uses
        /// in its later steps for the same library.
        /// </summary>
        public static DataModel CreateLibrary(DataModel dataModel, string moduleName, string libTitle, string libInternalName)
        {
            dataModel.Module(moduleName).Upgrade(0, 1)
                .Do(new CreateList()
                {
                    Title = libTitle,
                    InternalName = libInternalName,
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    IsOnQuickLaunch = true
                });

            // The column is created before it is added to the default view, because the view step
            // refers to it by internal name.
            dataModel.Module(moduleName).Upgrade(1, 2)
                .Do(new AddBooleanColumnToLibrary
                {
                    ListInternalName = libInternalName,
                    InternalName = "IsPublic",
                    DisplayName = "Публичный"
                })
                .Do(new AddDefaultViewColumnToLibrary
                {
                    ListInternalName = libInternalName,
                    InternalName = "IsPublic"
                });

            // Each registration names the receiver by assembly strong name and class full name.
            // These must match the deployed assembly, or SharePoint cannot load the receiver when
            // the event fires. ItemAdding, ItemDeleting and ItemFileMoving are before events that
            // run ahead of the change, while ItemAdded, ItemUpdated and ItemFileMoved run after
            // it.
            dataModel.Module(moduleName).Upgrade(2, 3)
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemAdded,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                })
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemAdding,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                })
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemUpdated,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                })
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemDeleting,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                })
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemFileMoved,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                })
                .Do(new AddEventReceiverToList
                {
                    InternalName = libInternalName,
                    EventReceiverType = SPEventReceiverType.ItemFileMoving,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                });

            return dataModel;
        }
    }
}
