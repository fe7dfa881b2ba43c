/*
 * Registers a chain of numbered upgrade steps on the SharePoint data model module "MainMenu". The
 * steps build the site's menu content: two wiki page libraries with their pages, two document
 * libraries filled with Word templates from the feature's setup folder, HTML content for each wiki
 * page, two script references on one page, and top navigation and quick launch entries. Configure
 * passes through ConfigureUpgrade into MainMenuConfigureUpgrade, which registers versions 0→1
 * through 4→5, and the other private methods register 5→6 through 10→11 on the same module, each
 * fetching it again by name. The class holds no state, and every method works only on the
 * DataModel passed to it. Later steps reach earlier results only through matching strings, so
 * library titles, internal names and page names must stay in step across versions.
 */
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon;
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Web;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Has no fields, so nothing is carried between calls and one instance can configure any number
    /// of DataModel objects.
    /// </summary>
    public class MainMenuDataModelConfigurator
    {

        /// <summary>
        /// Public entry point that hands the model straight to ConfigureUpgrade. The model must not
        /// be null, because dataModel.Module is called on it further down the chain.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            ConfigureUpgrade(dataModel);
        }


        #region Configure Upgrade
        /// <summary>
        /// Groups the upgrade registrations; at present it calls MainMenuConfigureUpgrade with the
        /// same model and does nothing else.
        /// </summary>
        private void ConfigureUpgrade(DataModel dataModel)
        {
            MainMenuConfigureUpgrade(dataModel);
        }
        /// <summary>
        /// Registers versions 0→1 through 4→5 in ascending order, each Upgrade(from, to) starting
        /// where the previous one ended. One templates folder path is shared by the file-copy steps
        /// and the HTML-writing steps.
        /// </summary>
        private void MainMenuConfigureUpgrade(DataModel dataModel)
        {
            // Every method in this class looks the module up by the name "MainMenu", so all their
            // steps land on one module and one version sequence. Changing the name in only one
            // place would split that chain.
            ModuleDefinition module = dataModel.Module("MainMenu");           
            // GetVersionedGenericSetupPath resolves the relative path inside the SharePoint
            // installation folder for compatibility level 15. The trailing slash matters because
            // file names are appended with no separator, e.g. docTemplatesPath + "Служебное
            // задание.doc".
            string docTemplatesPath = Microsoft.SharePoint.Utilities.SPUtility.GetVersionedGenericSetupPath("TEMPLATE/FEATURES/DALTEDOR.Typical_DALTEDOR.Typcal.Menu/DocTemplates/", 15);
             // Version 0→1 creates two web page libraries kept off the quick launch, then the wiki
             // pages inside them. Each AddNewWikiPage names its library by Title ("О компании" or
             // "Сотрудникам"), not by InternalName, and is registered after the CreateList that
             // gives that title. The last page, "FAQ", has no LibraryTitle, and the 3→4 step
             // addresses it under /SitePages/ rather than under either library.
             module.Upgrade(0, 1)
                .Do(new CreateList
                {
                    InternalName = "AboutCompanyPages",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.WebPageLibrary,
                    Title = "О компании"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Общие сведения о компании",
                    LibraryTitle = "О компании"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Реквизиты",
                    LibraryTitle = "О компании"
                }).
                Do(new CreateList
                {
                    InternalName = "ForEmployeePages",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.WebPageLibrary,
                    Title = "Сотрудникам"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Новому сотруднику",
                    LibraryTitle = "Сотрудникам"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "График отпусков",
                    LibraryTitle = "Сотрудникам"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Вакансии",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Аттестация",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Правила оформления командировок",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Правила оформления отпусков и больничных",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Правила оформления визиток",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Обращение генерального директора",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Первые шаги после приёма на работу в компанию",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Служебная сотовая связь",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Командировки",
                    LibraryTitle = "Сотрудникам"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Добровольное медицинское страхование",
                    LibraryTitle = "Сотрудникам"
                }).Do(new AddNewWikiPage
                {
                    NewPageName = "Обучение",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Оформление подписей email визиток",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "Процедуры отдела кадров",
                    LibraryTitle = "Сотрудникам"
                })
                .Do(new AddNewWikiPage
                {
                    NewPageName = "FAQ"
                });
            // Version 1→2 adds a document library and copies three .doc templates into it. The
            // copy steps name the library by its InternalName "DocTemplateTips", not by its Title.
            // Each FileName repeats the tail of its FileFullPath, so a renamed template must be
            // changed in both properties.
            module.Upgrade(1, 2)
                .Do(new CreateList
                {
                    InternalName = "DocTemplateTips",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    Title =  "Шаблоны документов для командировки",
                    Description =  "Библиотека шаблонов для командировки"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = docTemplatesPath + "Бланк командировочного удостоверения.doc",
                    FileName = "Бланк командировочного удостоверения.doc",
                    LibInternalName = "DocTemplateTips"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = docTemplatesPath + "Приказ о направлении работника в командировку.doc",
                    FileName = "Приказ о направлении работника в командировку.doc",
                    LibInternalName = "DocTemplateTips"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = docTemplatesPath + "Служебное задание.doc",
                    FileName = "Служебное задание.doc",
                    LibInternalName = "DocTemplateTips"
                });
            // Version 2→3 follows the same pattern for "DocTemplateAttestation" with six .docx
            // templates, all read from the same docTemplatesPath folder as the 1→2 files.
            module.Upgrade(2, 3)
               .Do(new CreateList
               {
                   InternalName = "DocTemplateAttestation",
                   IsOnQuickLaunch = false,
                   ListTemplateType = SPListTemplateType.DocumentLibrary,
                   Title =  "Шаблоны документов для аттестации",
                   Description =  "Библиотека документов для аттестации"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "Аттестационный акт.docx",
                   FileName = "Аттестационный акт.docx",
                   LibInternalName = "DocTemplateAttestation"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "Аттестационный лист.docx",
                   FileName = "Аттестационный лист.docx",
                   LibInternalName = "DocTemplateAttestation"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "График аттестации.docx",
                   FileName = "График аттестации.docx",
                   LibInternalName = "DocTemplateAttestation"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "Положение кадровый отдел.docx",
                   FileName = "Положение кадровый отдел.docx",
                   LibInternalName = "DocTemplateAttestation"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "Положение об отделе кадров.docx",
                   FileName = "Положение об отделе кадров.docx",
                   LibInternalName = "DocTemplateAttestation"
               })
               .Do(new AddFileToDocumentLibrary
               {
                   FileFullPath = docTemplatesPath + "Протокол аттестации.docx",
                   FileName = "Протокол аттестации.docx",
                   LibInternalName = "DocTemplateAttestation"
               });


            // Page names for the 3→4 content step, in a different order from their creation in
            // 0→1. The index decides the target library below: indices 0–1 go to
            // /AboutCompanyPages/, 2–16 to /ForEmployeePages/ and 17 to /SitePages/. Reordering or
            // inserting entries therefore moves content to the wrong URL unless the steps below
            // change with them. Each name must also match a page created in 0→1 and an .html file
            // in the templates folder.
            string[] pages = new string[]
                                 {
                                    "Общие сведения о компании", "Реквизиты",
                                    "Правила оформления отпусков и больничных","Правила оформления командировок",
                                    "Правила оформления визиток","Вакансии", 
                                    "Аттестация","Служебная сотовая связь",
                                    "Новому сотруднику", "График отпусков",
                                    "Обращение генерального директора","Первые шаги после приёма на работу в компанию", 
                                    "Командировки","Добровольное медицинское страхование",
                                    "Обучение" , "Оформление подписей email визиток",
                                    "Процедуры отдела кадров",
                                    "FAQ"
                                 }; 
            // String.Format fills "{0}" with a page name; for example pages[5] is "Вакансии",
            // which gives docTemplatesPath + "Вакансии.html". None of the page names contains a
            // brace, so none disturbs the format string.
            string htmlPathFormat = docTemplatesPath + @"{0}.html";
                // Version 3→4 writes each page's HTML file into its wiki page, with 18 steps, one
                // per pages entry. The URL segment is the library's InternalName, not its title.
                // For example, pages[5] gives FilePath ".../Вакансии.html" and WikiPageUrl
                // "/ForEmployeePages/Вакансии.aspx", which is the page added to the "Сотрудникам"
                // library in 0→1.
                module.Upgrade(3, 4)
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[0]),
                        WikiPageUrl = @"/AboutCompanyPages/" + pages[0] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[1]),
                        WikiPageUrl = @"/AboutCompanyPages/" + pages[1] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[2]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[2] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[3]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[3] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[4]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[4] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[5]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[5] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[6]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[6] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[7]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[7] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[8]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[8] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[9]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[9] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[10]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[10] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[11]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[11] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[12]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[12] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[13]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[13] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[14]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[14] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[15]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[15] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[16]),
                        WikiPageUrl = @"/ForEmployeePages/" + pages[16] + @".aspx"
                    })
                    .Do(new WriteHTMLFileContentOnWikiPage
                    {
                        FilePath = String.Format(htmlPathFormat, pages[17]),
                        WikiPageUrl = @"/SitePages/" + pages[17] + @".aspx"
                    });

                // Version 4→5 attaches two script files, both under /_layouts/15/, to the
                // "Вакансии" page created in 0→1. They are registered in this order, with the
                // jQuery file ahead of toggleVacancies.js.
                module.Upgrade(4, 5)
                    .Do(new AddJavaScriptToPage
                    {
                        PageUrl = @"ForEmployeePages/Вакансии.aspx",
                        ScriptPath = @"/_layouts/15/jQuery/jquery-1.9.1.js"
                    })
                    .Do(new AddJavaScriptToPage
                     {
                         PageUrl = @"ForEmployeePages/Вакансии.aspx",
                         ScriptPath = @"/_layouts/15/DALTEDOR.Typical/js/toggleVacancies.js"
                     });
        }

        /// <summary>
        /// Registers 5→6, which adds a top navigation entry "О компании" with three children. Two
        /// children link to wiki pages made in 0→1 and one links to Lists/Phones/AllItems.aspx.
        /// </summary>
        private void AboutCompanyMenuConfigureUpgrade(DataModel dataModel)
        {
            // The capacity of 3 matches the three entries below. The indexer overwrites a repeated
            // key, so two children with the same title would leave only the last URL.
            Dictionary<string,string> aboutCompanyMenuChildren = new Dictionary<string, string>(3);
            aboutCompanyMenuChildren["Общие сведения о компании"] = "AboutCompanyPages/Общие сведения о компании.aspx";
            aboutCompanyMenuChildren["Реквизиты"] = "AboutCompanyPages/Реквизиты.aspx";
            aboutCompanyMenuChildren["Адресная книга"] = "Lists/Phones/AllItems.aspx";
            // ParentURL repeats the URL of the "Общие сведения о компании" child, so the parent
            // entry and that child open the same page.
            dataModel.Module("MainMenu").Upgrade(5, 6)
                .Do(new AddNavigationNodeToNavigationBar
                {
                    ParentName = "О компании",
                    ParentURL = "AboutCompanyPages/Общие сведения о компании.aspx",
                    Children = aboutCompanyMenuChildren
                });
        }
        /// <summary>
        /// Registers 6→7 with the same shape for "Сотрудникам". Its three children are wiki pages
        /// created in 0→1 under ForEmployeePages, and the parent link equals the "Новому
        /// сотруднику" child URL.
        /// </summary>
        private void ToEmployeesMenuConfigureUpgrade(DataModel dataModel)
        {
            // The capacity of 3 matches the entries added. Keys are node titles and values are
            // URLs without a leading slash, the same form used in 5→6.
            Dictionary<string, string> employeesMenuChildren = new Dictionary<string, string>(3);
            employeesMenuChildren["Новому сотруднику"] = "ForEmployeePages/Новому сотруднику.aspx";
            employeesMenuChildren["График отпусков"] = "ForEmployeePages/График отпусков.aspx";
            employeesMenuChildren["Вакансии"] = "ForEmployeePages/Вакансии.aspx";
            dataModel.Module("MainMenu").Upgrade(6, 7)
                .Do(new AddNavigationNodeToNavigationBar
                {
                    ParentName = "Сотрудникам",
                    ParentURL = "ForEmployeePages/Новому сотруднику.aspx",
                    Children = employeesMenuChildren
                });
        }
        /// <summary>
        /// Registers three consecutive versions, 7→8, 8→9 and 9→10, all with OnRootWeb set to true.
        /// Together they build a "Сервисы" menu and add the "Документы" and "Подразделения"
        /// entries.
        /// </summary>
        private void ServicesMenuConfigureUpgrade(DataModel dataModel)
        {
            // Four children with a capacity of 4. Each URL starts with a different path segment
            // before its list view, e.g.
            // "orderstationery/Lists/Stationery_Requests/My_Request.aspx".
            Dictionary<string, string> servicesMenuChildren = new Dictionary<string, string>(4);
            servicesMenuChildren["Заказ канцтоваров"] = "orderstationery/Lists/Stationery_Requests/My_Request.aspx";
            servicesMenuChildren["Заявки на поддержку"] = "ordertosupport/Lists/Support_Requests/My_Requests.aspx";
            servicesMenuChildren["Заявки на командировки"] = "applicationtrip/Lists/Application_Trips/My_Requests.aspx";
            servicesMenuChildren["Канцелярия"] = "officedocuments/Lists/Office_documents/My_Documents.aspx";            
            // Within 7→8, SetVisibleOfNavigationNode with IsVisible false is registered first. The
            // "Сервисы" parent is then added before the two AddNavigationNodeFromQuickLaunchNode
            // steps, which refer to it by ParentTitle "Сервисы", so those title strings must match
            // exactly. The last two steps take a ChildWebObjectURL ("reservemeeting",
            // "ordertransport") instead of a full list URL.
            dataModel.Module("MainMenu").Upgrade(7, 8)
                .Do(new SetVisibleOfNavigationNode
                {
                    ServerRelativeWebURL = "",
                    IsVisible = false,
                    OnRootWeb = true
                })
                .Do(new AddNavigationNodeToNavigationBar
                {
                    ParentName = "Сервисы",
                    ParentURL = @"",
                    Children = servicesMenuChildren,
                    OnRootWeb = true
                })
                .Do(new AddNavigationNodeFromQuickLaunchNode
                {            
                    ParentTitle = "Сервисы",
                    ChildTitle = "Бронирование переговорных",
                    ChildWebObjectURL = @"reservemeeting",
                    OnRootWeb = true
                })
                .Do(new AddNavigationNodeFromQuickLaunchNode
                {
                    ParentTitle = "Сервисы",
                    ChildTitle = "Заказ автотранспорта",
                    ChildWebObjectURL = @"ordertransport",
                    OnRootWeb = true
                });           
            // Version 8→9 adds a "Документы" entry that has a parent link to the DocumentStore
            // view and no Children dictionary.
            dataModel.Module("MainMenu").Upgrade(8, 9)
                .Do(new AddNavigationNodeToNavigationBar
                {
                    ParentName = "Документы",
                    ParentURL = "documentsstore/DocumentStore/Forms/AllItems.aspx",
                    OnRootWeb = true
                });
           // Version 9→10 uses the OnlyForFoundation variant of the add step for the
           // "Подразделения" entry, which links to departments/default.aspx.
           dataModel.Module("MainMenu").Upgrade(9, 10)
                .Do(new AddNavigationNodeToNavigationBarOnlyForFoundation
                {
                    ParentName = "Подразделения",
                    ParentURL = "departments/default.aspx",
                    OnRootWeb = true
                });                
        }
        /// <summary>
        /// Registers 10→11, which removes the quick launch entry titled "Документы". That is the
        /// same title given to the top navigation entry in 8→9.
        /// </summary>
        private void SetQuickLaunch(DataModel dataModel)
        {                    
             dataModel.Module("MainMenu").Upgrade(10, 11)
                 .Do(new RemoveNavigationNodeFromQuickLaunch
                 {             
                     Title = "Документы"                     
                 });            
        }

        #endregion
    }

}
