namespace DALTEDOR.SharePointDataModel
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;

    using Microsoft.SharePoint;
    using DALTEDOR.Core;
    using DALTEDOR.SharePoint.Interoperation.Service;

    /// <summary>

    ///     List definition

    /// </summary>
    [DebuggerDisplay("Name = {InternalName}, Title = {Title}")]
    public class ListDefinition
    {
        #region Fields

        private readonly HashSet<ColumnDefinition> columnDefinitions = new HashSet<ColumnDefinition>(
            new CustomizedComparer<ColumnDefinition>(
                (e1, e2) => e1.InternalName == e2.InternalName, 
                e => e.InternalName.GetHashCode()));

        private string customListUrl;

        #endregion

        #region Constructors and Destructors

        /// <summary>

        ///     Creates list with specified parameters

        /// </summary>
        /// <param name="internalName">

        ///     Internal list name

        /// </param>
        /// <param name="displayName">

        ///     List title

        /// </param>
        public ListDefinition(string internalName, string displayName) : this()
        {
            this.InternalName = internalName;
            this.Title = displayName;
        }

        /// <summary>
        ///     Create default list

        /// </summary>
        public ListDefinition()
        {
            this.IsOnQuickLaunch = false;
            this.EnableModeration = false;
            this.IsVersioningEnabled = false;
            this.ListTemplateType = SPListTemplateType.GenericList;
            this.ReadSecurity = ListReadSecurity.AllUsersContent;
            this.WriteSecurity = ListWriteSecurity.AuthorOfTheItemContent;
            this.OpenFormsInDialog = true;
        }

        #endregion

        #region Public Properties

        public string Title { get; set; }

        public string InternalName { get; set; }

        public bool IsLibrary
        {
            get
            {
                return this.ListTemplateType == SPListTemplateType.DataConnectionLibrary
                       || this.ListTemplateType == SPListTemplateType.DocumentLibrary
                       || this.ListTemplateType == SPListTemplateType.HelpLibrary
                       || this.ListTemplateType == SPListTemplateType.HomePageLibrary
                       || this.ListTemplateType == SPListTemplateType.MySiteDocumentLibrary
                       || this.ListTemplateType == SPListTemplateType.PictureLibrary
                       || this.ListTemplateType == SPListTemplateType.WebPageLibrary;
            }
            set { this.ListTemplateType = value ? SPListTemplateType.DocumentLibrary : SPListTemplateType.GenericList; }
        }

        /// <summary>
        /// List Url relative. Site url '/' List URL
        /// </summary>
        public string Url
        {
            get { return this.customListUrl ?? (this.IsLibrary ? this.InternalName : "Lists/" + this.InternalName); }
            set { this.customListUrl = value; }
        }

        public string Description { get; set; }

        public bool IsOnQuickLaunch { get; set; }

        public bool EnableModeration { get; set; }

        public bool IsVersioningEnabled { get; set; }

        public int MaxVersionsCount { get; set; }

        public bool EnableFolderCreation { get; set; }

        public bool EnableAssignToEmail { get; set; }

        public bool IsHidden { get; set; }

        public ListReadSecurity ReadSecurity { get; set; }

        public ListWriteSecurity WriteSecurity { get; set; }

        public string ValidationFormula { get; set; }

        public string ValidationMessage { get; set; }

        /// <summary>

        ///     Template type of List/Library for SPListCollection.Add() method

        /// </summary>
        public SPListTemplateType ListTemplateType { get; set; }

        /// <summary>

        ///     Template name of List/Library for SPListCollection.Add() method

        /// </summary>
        public string ListTemplateName { get; set; }

        public bool DisableGridEditing { get; set; }

        public bool OpenFormsInDialog { get; set; }

        public ColumnDefinition[] ColumnDefinitions
        {
            get { return this.columnDefinitions.ToArray(); }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Define new list column with specified Internal name and Display name.
        /// Return the list definition for fluent interface purpose.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public ListDefinition Column(string title, string internalName)
        {
            var newColumn = new ColumnDefinition(internalName, title);
            this.columnDefinitions.Add(newColumn);
            return this;
        }

        /// <summary>
        /// Adds new column defninition to the List retruns list defintion to allow 
        /// fluent interface style of list definition.
        /// </summary>
        /// <param name="columnDefinition"></param>
        /// <returns></returns>
        public ListDefinition Column(ColumnDefinition columnDefinition)
        {
            this.columnDefinitions.Add(columnDefinition);
            return this;
        }

        /// <summary>
        /// Add a bunch of columns to the list.
        /// Returns the list definition.
        /// </summary>
        /// <param name="columnDefinition"></param>
        /// <returns></returns>
        public ListDefinition Column(IEnumerable<ColumnDefinition> columnDefinition)
        {
            this.columnDefinitions.AddRange(columnDefinition);
            return this;
        }

        #endregion
    }
}
