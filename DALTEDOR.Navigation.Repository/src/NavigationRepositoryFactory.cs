/*
 * Maps a SharePoint list to its repository by title, using one QuickLaunchModule built in the
 * constructor and throwing for any list it does not recognize.
 */
using Microsoft.SharePoint;
using System;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Navigation.Repository
{
    /// <summary>
    /// Фабрика репозиториев для панели быстрого доступа
    /// </summary>
    public class NavigationRepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Модуль панели быстрого доступа
        /// </summary>
        public QuickLaunchModule QuickLaunchModule
        {
            get;
            private set;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public NavigationRepositoryFactory()
        {
            this.QuickLaunchModule = new QuickLaunchModule();
        }

        public IBaseEntityRepository GetRepository(SPList list)
        {
            // The match is exact and case-sensitive; each QuickLaunchRepository read builds a new
            // object, so the instance checked and the one returned differ.
            if (list.Title == this.QuickLaunchModule.QuickLaunchRepository.ListItemAccessor.ListName)
                return this.QuickLaunchModule.QuickLaunchRepository;
            else
                throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
