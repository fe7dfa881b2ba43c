/*
 * Provides repositories for the lists behind a main page: recommendations, company news, surveys,
 * an image library and an office plan. Each getter follows the same pattern and builds a new
 * repository, a list item accessor typed to the matching entity, and a field mapper, then joins
 * them and returns the repository. Nothing is stored between reads, so each property access costs
 * new allocations and yields an independent repository.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class MainPageModule
    {
        public MainPageRecommendedRepository RecommendedRepository
        {
            get
            {
                var repository = new MainPageRecommendedRepository();
                var itemAccessor = new ListItemAccessor<MainPageRecommendedEntity>();
                // The entity type given to ListItemAccessor has to match the repository's entity,
                // here MainPageRecommendedEntity; URL and Comments are the only mapped columns
                // besides ID.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("URL", "URL", false),
                            new FieldToEntityPropertyMapping("Comments", "Comments", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Рекомендуем";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public MainPageNewsRepository NewsRepository
        {
            get
            {
                var repository = new MainPageNewsRepository();
                var itemAccessor = new ListItemAccessor<MainPageNewsEntity>();
                // Seven mappings. FileLeafRef, SharePoint's file-name field, and WikiField, its
                // wiki page body field, are mapped alongside the news columns, all with identical
                // field and property names.
                var itemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("NewsShortBody", "NewsShortBody", false), 
                        new FieldToEntityPropertyMapping("NewsTitle", "NewsTitle", false),
                        new FieldToEntityPropertyMapping("PhotoURL", "PhotoURL", false),
                        new FieldToEntityPropertyMapping("NewsDate", "NewsDate", false),
                        new FieldToEntityPropertyMapping("FileLeafRef", "FileLeafRef", false),
                        new FieldToEntityPropertyMapping("WikiField", "WikiField", false)
                    }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                // The news accessor is bound to this list name only.
                itemAccessor.ListName = "Новости компании";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public MainPageSurveysRepository SurveysRepository
        {
            get
            {
                var repository = new MainPageSurveysRepository();
                var itemAccessor = new ListItemAccessor<MainPageSurveysEntity>();
                // Only URL and DateSurveys are mapped besides ID; any other survey column is not
                // named to this mapper.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("URL", "URL", false),
                            new FieldToEntityPropertyMapping("DateSurveys", "DateSurveys", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Опросы";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public MainPagePicturesRepository PicturesRepository
        {
            get
            {
                var repository = new MainPagePicturesRepository();
                var itemAccessor = new ListItemAccessor<MainPagePicturesEntity>();
                // The image library maps only ID and Title, so other image metadata is not named
                // to this mapper.
                var itemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title", false)
                    }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Библиотека изображений";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public MainPageOfficeMapRepository OfficeMapRepository
        {
            get
            {
                var repository = new MainPageOfficeMapRepository();
                var itemAccessor = new ListItemAccessor<MainPageOfficeMapEntity>();
                // SortNumber is mapped, but this getter sets no ordering; any sorting by it has to
                // come from the query the repository runs.
                var itemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title", false),
                        new FieldToEntityPropertyMapping("Description", "Description", false),
                        new FieldToEntityPropertyMapping("SortNumber", "SortNumber", false),
                    }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "План офиса";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
