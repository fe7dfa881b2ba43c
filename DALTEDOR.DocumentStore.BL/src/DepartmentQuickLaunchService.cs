/*
 * Keeps a quick launch navigation list in step with folders of the internal documents entities.
 * SetRootFolder rebuilds the links for one folder and its direct subfolders. AddChildFolder
 * appends a link one level below the lowest indent. DeleteFolder removes either the root link with
 * its nested links or a single child link. Links are ordered by OrderNumber and nested by Indent.
 * When deleting, every link after a given one whose indent is above the minimum counts as
 * belonging to it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.DocumentStore.Repository;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint.Utilities;
using Microsoft.Office.Server.Diagnostics;

namespace DALTEDOR.DocumentStore.BL
{
  public class DepartmentQuickLaunchService
  {
    private QuickLaunchQuickLaunchRepository quickLaunchRepository;
    private InternalDocumentsInternalDocumentsRepository internalDocumentsRepository;
    /// <summary>
    /// Snapshot of all quick launch entities, loaded by SetRootFolder and
    /// DeleteRootFolderWithChilds and read by the delete helpers.
    /// </summary>
    private QuickLaunchQuickLaunchEntity[]allQuickLaunch;
    public SPFolder lastRootFolder;
    private ListService listService = new ListService();

    /// <summary>
    /// Both repositories come from their factories once per service instance.
    /// </summary>
    public DepartmentQuickLaunchService()
    {
      DaltedorDocumentRepositoryFactory daltedorDocumentRepositoryFactory = new DaltedorDocumentRepositoryFactory();
      NavigationRepositoryFactory navigationRepositoryFactory = new NavigationRepositoryFactory();
      this.internalDocumentsRepository = daltedorDocumentRepositoryFactory.InternalDocumentsModule.InternalDocumentsRepository;
      this.quickLaunchRepository = navigationRepositoryFactory.QuickLaunchModule.QuickLaunchRepository;
    }

    public void SetRootFolder(SPWeb web, SPFolder folder)
    {
      InternalDocumentsInternalDocumentsEntity[] allEntities = this.internalDocumentsRepository.GetAllEntities(web, false);
      // With no internal documents entities, nothing is deleted or added.
      if (allEntities == null || allEntities.Count<InternalDocumentsInternalDocumentsEntity>() == 0)
        return;
      this.allQuickLaunch = this.quickLaunchRepository.GetAllEntities(web, false);
      // Both values come from the snapshot taken before the old links are deleted. With orders up
      // to 5 and a lowest indent of 1, the new root link gets order 6 and indent 1; an empty list
      // starts at order 1 and indent 1.
      double orderNumber = this.allQuickLaunch.Length != 0 ? this.allQuickLaunch.Max<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, double>) (q => q.OrderNumber)) + 1.0 : 1.0;
      double nextIndent = this.allQuickLaunch.Length != 0 ? this.allQuickLaunch.Min<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, double>) (q => q.Indent)) : 1.0;
      this.DeleteAllDocsLinks(web, this.allQuickLaunch, ((IEnumerable<InternalDocumentsInternalDocumentsEntity>) allEntities).Select<InternalDocumentsInternalDocumentsEntity, string>((Func<InternalDocumentsInternalDocumentsEntity, string>) (i => i.Title)).ToArray<string>());
      // Only entities whose item is a folder count, and the one whose title sorts last is chosen,
      // so titles A and B give B. If there is none, the method stops after deleting the old links.
      InternalDocumentsInternalDocumentsEntity entity = ((IEnumerable<InternalDocumentsInternalDocumentsEntity>) ((IEnumerable<InternalDocumentsInternalDocumentsEntity>) allEntities).Where<InternalDocumentsInternalDocumentsEntity>((Func<InternalDocumentsInternalDocumentsEntity, bool>) (i => i.ListItem.Folder != null)).OrderBy<InternalDocumentsInternalDocumentsEntity, string>((Func<InternalDocumentsInternalDocumentsEntity, string>) (i => i.Title))).LastOrDefault<InternalDocumentsInternalDocumentsEntity>();
      if (entity == null)
        return;
      // The chosen folder is looked up next to the passed folder, under its parent; the passed
      // folder is used only for that parent.
      string url = SPUtility.ConcatUrls(folder.ParentFolder.ServerRelativeUrl, "/" + entity.Title);
      SPFolder entityFolder = web.GetFolder(url);
      this.quickLaunchRepository.Add(new QuickLaunchQuickLaunchEntity()
      {
        Title = entityFolder.Name,
        LinkURL = new SPFieldUrlValue(web.Url + "/" + entityFolder.Url),
        Indent = nextIndent,
        OrderNumber = orderNumber
      }, web);
      // Subfolders sit one level deeper and take consecutive order numbers after the root link,
      // such as 7 and 8 after root order 6. Only direct subfolders are linked.
      ++nextIndent;
      foreach (SPFolder subFolder in (SPBaseCollection) entityFolder.SubFolders)
      {
        ++orderNumber;
        this.quickLaunchRepository.Add(new QuickLaunchQuickLaunchEntity()
        {
          Title = subFolder.Name,
          LinkURL = new SPFieldUrlValue(web.Url + "/" + subFolder.Url),
          Indent = nextIndent,
          OrderNumber = orderNumber
        }, web);
      }
    }

    public string GetRootFolderName(SPWeb web)
    {
      return this.quickLaunchRepository.GetLastParentTitle(web);
    }

    /// <summary>
    /// The new link goes one level below the lowest indent and after the highest order number; both
    /// values are read fresh from the repository.
    /// </summary>
    public void AddChildFolder(SPWeb web, SPFolder folder)
    {
      this.quickLaunchRepository.Add(new QuickLaunchQuickLaunchEntity()
      {
        Title = folder.Name,
        LinkURL = new SPFieldUrlValue(web.Url + "/" + folder.Url),
        Indent = this.quickLaunchRepository.GetLowestIndent(web).Value + 1.0,
        OrderNumber = this.quickLaunchRepository.GetMaxOrderNumber(web).Value + 1.0
      }, web);
    }

    public void DeleteFolder(SPWeb web, SPFolder folder)
    {
      string rootFolderName = this.GetRootFolderName(web);
      // A folder that is neither the root nor a direct child of it leaves the navigation
      // unchanged.
      if (folder.Name == rootFolderName)
        this.DeleteRootFolderWithChilds(web);
      else
      {
        if (!(folder.ParentFolder.Name == rootFolderName))
          return;
        // A child link is found by its title alone.
        this.quickLaunchRepository.Delete(this.quickLaunchRepository.GetByTitle(web, folder.Name), web);
      }
    }

    private void DeleteRootFolderWithChilds(SPWeb web)
    {
      this.allQuickLaunch = this.quickLaunchRepository.GetAllEntities(web, false);
      string rootFolderName = this.GetRootFolderName(web);
      this.allQuickLaunch.OrderBy<QuickLaunchQuickLaunchEntity, double>((Func<QuickLaunchQuickLaunchEntity, double>) (ql => ql.OrderNumber));
      QuickLaunchQuickLaunchEntity rootEntity = ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).FirstOrDefault<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, bool>) (ql => ql.Title == this.GetRootFolderName(web)));
      // Take Root at indent 1 and order 6, Sub1 and Sub2 at indent 2 and orders 7 and 8, and Other
      // at indent 1 and order 9. The links removed are Sub1, Sub2 and Root; Other stays because it
      // has the minimum indent.
      List<QuickLaunchQuickLaunchEntity> linksToDelete = ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).Where<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, bool>) (ql => ql.Indent != ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).Min<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, double>) (q => q.Indent)) && ql.OrderNumber >= rootEntity.OrderNumber)).ToList<QuickLaunchQuickLaunchEntity>();
      linksToDelete.Add(rootEntity);
      this.quickLaunchRepository.DeleteRange((IEnumerable<QuickLaunchQuickLaunchEntity>) linksToDelete, web);
    }

    /// <summary>
    /// For each internal document title that matches a link title, removes that link. By the same
    /// rule as DeleteRootFolderWithChilds, it also removes every later link whose indent is above
    /// the minimum.
    /// </summary>
    private void DeleteAllDocsLinks(SPWeb web, QuickLaunchQuickLaunchEntity[] allQuickLauncEntities, string[] intDocsNames)
    {
      IEnumerable<string> quickLaunchTitles = ((IEnumerable<QuickLaunchQuickLaunchEntity>) allQuickLauncEntities).Select<QuickLaunchQuickLaunchEntity, string>((Func<QuickLaunchQuickLaunchEntity, string>) (i => i.Title));
      foreach (string entityName in intDocsNames)
      {
        if (quickLaunchTitles.Contains<string>(entityName))
        {
          QuickLaunchQuickLaunchEntity entityToDelete = ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).FirstOrDefault<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, bool>) (ql => ql.Title == entityName));
          List<QuickLaunchQuickLaunchEntity> linksToDelete = ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).Where<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, bool>) (ql => ql.Indent != ((IEnumerable<QuickLaunchQuickLaunchEntity>) this.allQuickLaunch).Min<QuickLaunchQuickLaunchEntity>((Func<QuickLaunchQuickLaunchEntity, double>) (q => q.Indent)) && ql.OrderNumber >= entityToDelete.OrderNumber)).ToList<QuickLaunchQuickLaunchEntity>();
          linksToDelete.Add(entityToDelete);
          this.quickLaunchRepository.DeleteRange((IEnumerable<QuickLaunchQuickLaunchEntity>) linksToDelete, web);
        }
      }
    }
  }
}
