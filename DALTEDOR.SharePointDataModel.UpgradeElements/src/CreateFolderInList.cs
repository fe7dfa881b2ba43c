using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Создает папку в списке
    /// </summary>
    public class CreateFolderInList : ListUpgradeElement
    {
        private FolderService folderService = new FolderService();

        /// <summary>
        /// Путь до папки, в которой создать папку
        /// Если путь не указан, то создание происходит в корне списка
        /// </summary>
        public String ParentFolderUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Имя новой папки
        /// </summary>
        public String FolderName
        {
            get;
            set;
        }

        protected override void ApplyListSettings(SPWeb web, IDictionary<String, Object> context)
        {
            //создать папку и получить ссылку на папку
            SPList list = this.listService.GetList(web, this.InternalName);
            SPFolder newFolder = folderService.CreateFolder(web, list, ParentFolderUrl, FolderName);

            //сохранить ссылку на папкув контекст
            context["newFolderUrl"] = newFolder.Url;
        }

        protected override void RollbackListSettings(SPWeb web, IDictionary<String, Object> context)
        {
            if (context.ContainsKey("newFolderUrl"))
            {
                SPList list = this.listService.GetList(web, this.InternalName);
                folderService.DeleteFolder(web, list, context["newFolderUrl"].ToString());
            }
        }
    }
}
