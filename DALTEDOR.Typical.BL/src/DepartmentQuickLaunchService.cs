/*
 * Shows a department folder and its direct subfolders as entries in the QuickLaunch list.
 * SetRootFolder first removes the previous root's entries, but only when the last parent title
 * names an existing internal document. It then adds the folder and its subfolders one level
 * deeper. Each entry goes after the highest order number and gets permissions from the security
 * policy loaded in the constructor.
 */
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Typical.Repository;
using DALTEDOR.Typical.Initialization;
using DALTEDOR.Security;

namespace DALTEDOR.Typical.BL
{
    public class DepartmentQuickLaunchService
 {
        ListService listService = new ListService();
        private QuickLaunchQuickLaunchRepository quickLaunchRepository;
        private InternalDocumentsInternalDocumentsRepository internalDocumentsRepository;
        private QuickLaunchQuickLaunchEntity[] allQuickLaunch;
        private SecurityPolicyConfiguration securityPolicyConfiguration;
        private ElevatedPrivilegesSecurityManager securityManager;
        private SecurityPolicy securityPolicy;
        private SPList quickLaunchList;

        public DepartmentQuickLaunchService()
        {
            var typicalRepositoryFactory = new DALTEDORTypicalRepositoryFactory();
            var navigationRepositoryFactory = new NavigationRepositoryFactory();
            internalDocumentsRepository = typicalRepositoryFactory.InternalDocumentsModule.InternalDocumentsRepository;
            quickLaunchRepository = navigationRepositoryFactory.QuickLaunchModule.QuickLaunchRepository;
            securityPolicyConfiguration = new SecurityPolicyConfiguration();
            securityManager = new ElevatedPrivilegesSecurityManager();
            securityPolicy = securityPolicyConfiguration.GetSecurityPolicy();
        }

        public void SetRootFolder(SPWeb web, SPFolder folder)
        {
            string formerRootFolderName = GetRootFolderName(web);
            if (!string.IsNullOrEmpty(formerRootFolderName))
                DeleteRootFolderWithChilds(web, formerRootFolderName);

            AddFolder(web, folder,false);

            // Only direct subfolders get entries, and deeper levels are not added.
            foreach (SPFolder subFolder in folder.SubFolders)
            {
                AddFolder(web, subFolder, true);
            }
        }

        public string GetRootFolderName(SPWeb web)
        {
            string result = "";

            // The title counts as a root only if an internal document with it exists. Otherwise
            // the result stays empty and SetRootFolder deletes nothing.
            var parentTitle = quickLaunchRepository.GetLastParentTitle(web);
            if (internalDocumentsRepository.IsExistByTitle(web, parentTitle))
                result = parentTitle;

            return result;
        }

        public void AddFolder(SPWeb web, SPFolder folder,bool Child)
        {
             // Kept in a field because the permission step needs the SPList.
             quickLaunchList =  new ListService().GetList(web, "QuickLaunch");
            // Child entries take GetLowestIndent plus one and need it to be non-null. A root entry
            // takes that value, or 1 when it is null, so lowest indent 1 gives root 1 and children
            // 2.
            QuickLaunchQuickLaunchEntity entity = new QuickLaunchQuickLaunchEntity
            {
                Title = folder.Name,
                LinkURL = new SPFieldUrlValue(web.Url + "/" + folder.Url),
                Indent = Child ? quickLaunchRepository.GetLowestIndent(web).Value + 1 : quickLaunchRepository.GetLowestIndent(web) == null ? 1 : quickLaunchRepository.GetLowestIndent(web).Value,
            };

            // Appends after the last entry: a maximum of 7 gives 8, and no entries gives 1.
            entity.OrderNumber = quickLaunchRepository.GetMaxOrderNumber(web) == null ? 1 : quickLaunchRepository.GetMaxOrderNumber(web).Value + 1;
            quickLaunchRepository.Add(entity, web);

            // Permissions are applied only after the item has been added.
            securityManager.AssignPermissions(web, new SecurityContext { Web = web, List = quickLaunchList, ListItem = entity.ListItem }, securityPolicy);
        }

        public void DeleteFolder(SPWeb web, SPFolder folder)
        {
            var parentTitle = quickLaunchRepository.GetLastParentTitle(web);

            // Deleting the root removes its whole group, and deleting a direct child removes only
            // that entry. Other folders are ignored.
            if (folder.Name == parentTitle)
            {
                DeleteRootFolderWithChilds(web, parentTitle);
            }
            else if (folder.ParentFolder.Name == parentTitle)
            {
                quickLaunchRepository.Delete(quickLaunchRepository.GetByTitle(web, folder.Name), web);
            }
        }

        private void DeleteRootFolderWithChilds(SPWeb web, string formerRootFolderName)
        {
            allQuickLaunch = quickLaunchRepository.GetAllEntities(web, false);
            QuickLaunchQuickLaunchEntity rootEntity = allQuickLaunch.FirstOrDefault(ql => ql.Title == formerRootFolderName);

            // Takes entries whose indent is not the smallest and whose order number is at or after
            // the root's, then adds the root. For a root at 5 with children at 6 and 7, this
            // deletes 6, 7 and 5.
            var list = allQuickLaunch.Where(ql => ql.Indent != allQuickLaunch.Min(q => q.Indent) && ql.OrderNumber >= rootEntity.OrderNumber).ToList();
            list.Add(rootEntity);
            quickLaunchRepository.DeleteRange(list, web);
        }
 }
}
