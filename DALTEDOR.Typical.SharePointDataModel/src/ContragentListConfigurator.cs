/*
 * Describes the counterparty list of the "Contragents" module in two ways: as a list definition
 * with three columns, and as a chain of versioned upgrade steps numbered 0→1 through 5→6. Each
 * step's start version is the previous step's end version. Every step refers to the same list
 * through the shared internal-name constant. The list definition names the same columns, with the
 * same display names, that the 1→2 step creates or renames.
 */
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.Typical.SharePointDataModel
{
    public class ContragentListConfigurator
    {
        /// <summary>
        /// Shared by the list definition and every upgrade step, so all of them, including the site
        /// lookup column, point at one list.
        /// </summary>
        private const string contractorsInternalName = "Contractors";

        public void Configure(DataModel dataModel)
        {
            // Precondition: dataModel must not be null, because every statement below calls Module
            // on it.
            Contract.Requires(dataModel != null);

            // Title is the list's built-in column, renamed by the 1→2 step; Name and Address are
            // added in that same step.
            dataModel.Module("Contragents")
                .List(new ListDefinition {Title = "Контрагенты", InternalName = contractorsInternalName})
                .Column(new ColumnDefinition {InternalName = "Title", DisplayName = "Код"})
                .Column(new ColumnDefinition {InternalName = "Name", DisplayName = "Название"})
                .Column(new ColumnDefinition {InternalName = "Address", DisplayName = "Адрес"});

            // Version 0→1 creates the list from the generic template and keeps it off the Quick
            // Launch menu.
            dataModel.Module("Contragents").Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    Title = "Контрагенты",
                    Description = "Список компаний-контрагентов",
                    InternalName = contractorsInternalName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                });

            // Name is the only added column marked Required, so new items need a value for it.
            dataModel.Module("Contragents").Upgrade(1, 2, "")
                .Do(new RenameListColumn {InternalName = "Title", NewDisplayName = "Код", ListInternalName = contractorsInternalName})
                .Do(new AddTextColumnToList {DisplayName = "Название", InternalName = "Name", ListInternalName = contractorsInternalName, Required = true})
                .Do(new AddTextColumnToList {DisplayName = "Адрес", InternalName = "Address", ListInternalName = contractorsInternalName});

            // The default view shows the columns in the order given: Title, Name, Address.
            dataModel.Module("Contragents").Upgrade(2, 3, "")
                .Do(new SetDefaultViewColumnInOrder {ListInternalName = contractorsInternalName, InternalNames = new[] {"Title", "Name", "Address"}});

            // Steps 3→4 and 4→5 each attach one script file to the new-item form, in separate
            // version steps.
            dataModel.Module("Contragents").Upgrade(3, 4, "")
                .Do(new AddJavaScriptToForm
                {
                    ListInternalName = contractorsInternalName,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/SubmitAndRedirectNewForm.js"
                });

            dataModel.Module("Contragents").Upgrade(4, 5, "")
                .Do(new AddJavaScriptToForm
                {
                    ListInternalName = contractorsInternalName,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.min.js"
                });

            // The site-level lookup column finds its source field by the display name "Название".
            // That is the name given to Name in step 1→2, so renaming that column breaks this
            // lookup.
            dataModel.Module("Contragents").Upgrade(5, 6, "")
                .Do(new AddLookupColumnToSite
                {
                    InternalName = "Contractor",
                    DisplayName = "Контрагент",
                    Group = "СДЦ",
                    LookupListInternalName = contractorsInternalName,
                    LookupListFieldDisplayName = "Название",
                });

        }
    }
}
