/*
 * Creates a SharePoint list from settings that are either set by hand through the default
 * constructor or copied from a ListDefinition, and deletes the list on rollback. Apply picks a
 * creation overload based on the template type. It then makes one ListService call for each
 * optional setting, but only when that setting differs from its default. Rollback removes the list
 * by InternalName and reads nothing from the context dictionary, so it does not depend on what
 * Apply stored.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class CreateList : IUpgardeElement
    {
        /// <summary>
        /// These defaults are the values Apply treats as "leave unchanged". InvalidType makes Apply
        /// create the list from ListTemplateName, and All for read and write security skips both
        /// security calls.
        /// </summary>
        public CreateList()
        {
            IsOnQuickLaunch = false;
            EnableModeration = false;
            IsVersioningEnabled = false;
            ListTemplateType = SPListTemplateType.InvalidType;
            ReadSecurity = ListReadSecurity.All;
            WriteSecurity = ListWriteSecurity.All;
        }

        /// <summary>
        /// Copies every setting from the definition, including ListTemplateType. A definition that
        /// leaves ListTemplateType at InvalidType therefore creates the list from ListTemplateName.
        /// </summary>
        public CreateList(ListDefinition listDefinition)
        {
            Title = listDefinition.Title;
            Description = listDefinition.Description;
            InternalName = listDefinition.InternalName;
            IsOnQuickLaunch = listDefinition.IsOnQuickLaunch;
            EnableModeration = listDefinition.EnableModeration;
            IsVersioningEnabled = listDefinition.IsVersioningEnabled;
            MaxVersionsCount = listDefinition.MaxVersionsCount;
            EnableFolderCreation = listDefinition.EnableFolderCreation;
            IsHidden = listDefinition.IsHidden;
            ReadSecurity = listDefinition.ReadSecurity;
            WriteSecurity = listDefinition.WriteSecurity;
            ValidationFormula = listDefinition.ValidationFormula;
            ValidationMessage = listDefinition.ValidationMessage;
            ListTemplateType = listDefinition.ListTemplateType;
            ListTemplateName = listDefinition.ListTemplateName;
            DisableGridEditing = listDefinition.DisableGridEditing;
            OpenFormsInDialog = listDefinition.OpenFormsInDialog;
            EnableAssignToEmail = listDefinition.EnableAssignToEmail;
        }

        #region IUpgardeElement Members

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) 
        {
            // Only these seven template types count as libraries. A list created by name through
            // ListTemplateName is never flagged as a library.
            bool isLibrary = ListTemplateType == SPListTemplateType.DataConnectionLibrary ||
                             ListTemplateType == SPListTemplateType.DocumentLibrary ||
                             ListTemplateType == SPListTemplateType.HelpLibrary ||
                             ListTemplateType == SPListTemplateType.HomePageLibrary ||
                             ListTemplateType == SPListTemplateType.MySiteDocumentLibrary ||
                             ListTemplateType == SPListTemplateType.PictureLibrary ||
                            ListTemplateType == SPListTemplateType.WebPageLibrary; // local library adds in context menu permissions item which leads to exception for compliance user

            // The flag is set before any call, so every later call on this service instance sees
            // it.
            ListService listService = new ListService {IsLibrary = isLibrary};

            // InvalidType means no built-in template was chosen, so creation uses the custom
            // template named by ListTemplateName instead.
            if (ListTemplateType != SPListTemplateType.InvalidType)
            {
                listService.CreateWithDisplayName(web, InternalName, Title, ListTemplateType, IsOnQuickLaunch);
            }
            else
            {
                listService.CreateWithDisplayName(web, InternalName, Title, ListTemplateName, IsOnQuickLaunch);
            }

            // Each step below runs only when its setting moves away from the default. An element
            // left at its defaults therefore makes just the creation call.
            if (!string.IsNullOrEmpty(Description)) listService.SetDescription(web, InternalName, Description);
            // Grid editing, moderation and form navigation address the list by Title, while the
            // other calls use InternalName, so both values must identify the created list.
            if (DisableGridEditing) listService.SetGridEditing(web, Title, DisableGridEditing);
            if (EnableModeration) listService.SetModerationStatusAndUpdate(web, Title, EnableModeration);
            if (IsVersioningEnabled) listService.SetVersioning(web, InternalName, IsVersioningEnabled);
            // A MaxVersionsCount of zero means no limit is passed. For example,
            // IsVersioningEnabled true with MaxVersionsCount 10 turns versioning on and then sets
            // a limit of 10.
            if (IsVersioningEnabled && MaxVersionsCount != default(int))
            {
                listService.SetMaxVersionsCount(web, InternalName, MaxVersionsCount);
            }
            if (EnableFolderCreation) listService.SetFolderCreation(web, InternalName, EnableFolderCreation);
            if (IsHidden) listService.SetHidden(web, InternalName, IsHidden);
            if (ReadSecurity != ListReadSecurity.All) listService.SetReadSecurity(web, InternalName, ReadSecurity);
            if (WriteSecurity != ListWriteSecurity.All) listService.SetWriteSecurity(web, InternalName, WriteSecurity);
            // OpenFormsInDialog false means forms open as full pages, so the service receives true
            // for navigating to form pages; when it is true, no call is made.
            if (!OpenFormsInDialog) listService.SetNavigateForFormsPages(web, Title, !OpenFormsInDialog);
            // ValidationMessage is only sent together with a non-empty formula; a message on its
            // own is ignored.
            if (!string.IsNullOrEmpty(ValidationFormula))
                listService.SetValidationFormula(web, InternalName, ValidationFormula, ValidationMessage);
            if (EnableAssignToEmail) listService.EnableAssignToEmail(web, InternalName);
        }

        /// <summary>
        /// Deletes by InternalName using a ListService whose IsLibrary flag is left unset.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            ListService listService = new ListService();
            listService.DeleteByInternalName(web, InternalName);
        }

        #endregion

        #region Properties

        public string Title { get; set; }
        public string Description { get; set; }
        public string InternalName { get; set; }

        /// <summary>
        /// List is displayed on quick launch and "Site contents" menu
        /// </summary>
        public bool IsOnQuickLaunch { get; set; }

        public bool EnableModeration { get; set; }
        public bool IsVersioningEnabled { get; set; }
        /// <summary>
        /// Zero is the "not set" value; Apply only reads this when IsVersioningEnabled is true.
        /// </summary>
        public int MaxVersionsCount { get; set; }
        public bool EnableFolderCreation { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// ListReadSecurity.All is the value Apply skips, and WriteSecurity behaves the same way
        /// with ListWriteSecurity.All.
        /// </summary>
        public ListReadSecurity ReadSecurity { get; set; }
        public ListWriteSecurity WriteSecurity { get; set; }
        public bool EnableAssignToEmail { get; set; }
        public string ValidationFormula { get; set; }
        public string ValidationMessage { get; set; }
        public SPListTemplateType ListTemplateType { get; set; }
        public string ListTemplateName { get; set; }
        public bool DisableGridEditing { get; set; }
        public bool OpenFormsInDialog { get; set; }

        #endregion
    }
}
