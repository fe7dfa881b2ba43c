/*
 * Tests run single upgrade steps through DataModelConfigurationService.Install against a new site
 * whose root web already holds a Contracts list. Most tests use RunAndFail, which appends a step
 * that always throws, so the engine rolls back the tested step; the test then checks what the web
 * still holds. Other tests let the upgrade finish and read the module version that Install writes
 * to the web's property bag under "TestSteps". Tests that need a former state first bring the
 * module to version 1 with Run, then install an upgrade from 1 to 2 built by hand, using the same
 * service field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.SharePointDataModel.Tests
{
    /// <summary>Single steps of DALTEDOR.SharePointDataModel.UpgradeElements run by the engine of DALTEDOR.SharePointDataModel: what they leave on the web, also when a later step fails.</summary>
    public class UpgradeStepTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// service object.
        /// </summary>
        private readonly DataModelConfigurationService service = new DataModelConfigurationService();

        private static SPWeb CreateWeb()
        {
            // The GUID in "N" form is 32 hex digits without dashes, so each call makes a separate
            // site collection and no test sees another's lists, fields or properties.
            var url = "http://intranet.test/sites/st" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            // The current context is pointed at the new root web before any step runs, so code
            // that reads SPContext.Current works on this web.
            SPContext.Current = new SPContext { Web = site.RootWeb };
            var web = site.RootWeb;
            // CreateList is applied directly with a null model and an empty context, outside the
            // engine, so Contracts is part of the starting state and no rollback removes it.
            new CreateList { InternalName = "Contracts", Title = "Договоры", ListTemplateType = SPListTemplateType.GenericList }.Apply(null, web, new Dictionary<string, object>());
            return web;
        }

        /// <summary>
        /// Generic lists are addressed under /Lists/ plus their internal name; the document library
        /// in the Boolean-column test is read at the web root instead.
        /// </summary>
        private static SPList Contracts(SPWeb web) => web.GetList(web.ServerRelativeUrl + "/Lists/Contracts");

        /// <summary>The step after the tested ones; it fails, so the upgrade rolls back the steps before it.</summary>
        private class FailingStep : IUpgardeElement
        {
            /// <summary>
            /// The throw fires only after every step before this one has applied, which sends the
            /// engine down its rollback path for all of them.
            /// </summary>
            public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) => throw new InvalidOperationException("Шаг не выполнен");

            public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) { }
        }

        /// <summary>Installs module "Steps" of version 1 made of the given steps.</summary>
        private void Run(SPWeb web, params IUpgardeElement[] steps)
        {
            // The version key checked later is the model name followed by the module name, so the
            // name "Test" and the module "Steps" give "TestSteps".
            var model = new DataModel("Test");
            var upgrade = model.Module("Steps").Upgrade(0, 1, "Шаги");
            foreach (var step in steps)
                upgrade.Do(step);
            service.Install(model, "Steps", web);
        }

        /// <summary>Runs the steps and then a failing one; returns the upgrade's error, checked to carry no rollback failure.</summary>
        private Exception RunAndFail(SPWeb web, params IUpgardeElement[] steps)
        {
            // FailingStep goes last. Assert.Throws needs the exact type InvalidOperationException,
            // so the step's own exception must reach the caller and not a wrapper.
            var error = Assert.Throws<InvalidOperationException>(() => Run(web, steps.Concat(new IUpgardeElement[] { new FailingStep() }).ToArray()));
            // A key of this form on the exception's Data would carry the first rollback error, so
            // its absence means every rollback finished without throwing.
            Assert.DoesNotContain("Rollback exception №1", error.Data.Keys.Cast<object>());
            return error;
        }

        [Fact]
        public void Check_FindsTheListsOfTheModuleThatExistOnTheWeb()
        {
            var web = CreateWeb();
            var module = new ModuleDefinition();
            // The title and internal name match the Contracts list that CreateWeb made.
            module.List("Договоры", "Contracts");

            // Record.Exception returns null when the call throws nothing, so Check must accept a
            // module whose lists are all present.
            Assert.Null(Record.Exception(() => service.Check(module, web)));
        }

        [Fact]
        public void AddColumnToSite_SkippedForAnExistingColumn_RollbackKeepsThatColumn()
        {
            var web = CreateWeb();
            // The column is made before and outside the upgrade; because SkipIfExists leaves it
            // untouched, the rollback must not delete a column the step never created.
            web.Fields.Add("Code", SPFieldType.Text, false);

            RunAndFail(web, new AddColumnToSite { InternalName = "Code", DisplayName = "Code", FieldType = SPFieldType.Text, SkipIfExists = true });

            Assert.True(web.Fields.ContainsFieldWithStaticName("Code"));
        }

        [Fact]
        public void AddChoiceColumnToSite_SkippedForAnExistingColumn_RollbackKeepsThatColumn()
        {
            var web = CreateWeb();
            web.Fields.Add("Kind", SPFieldType.Choice, false);

            RunAndFail(web, new AddChoiceColumnToSite { InternalName = "Kind", DisplayName = "Kind", ChoiceList = new[] { "Купля", "Аренда" }, SkipIfExists = true });

            Assert.True(web.Fields.ContainsFieldWithStaticName("Kind"));
        }

        [Fact]
        public void SetChoiceList_RollbackRestoresTheFormerChoicesAndDefault()
        {
            var web = CreateWeb();
            // Fields.Add returns the internal name, which is resolved to the field object so its
            // choices and default can be set.
            var kind = (SPFieldChoice)web.Fields.GetFieldByInternalName(web.Fields.Add("Kind", SPFieldType.Choice, false));
            kind.Choices.AddRange(new[] { "Купля", "Аренда" });
            kind.DefaultValue = "Аренда";
            // The stored state before the upgrade is two choices, with "Аренда" as the default.
            kind.Update();

            RunAndFail(web, new SetChoiceList { InternalName = "Kind", ChoiceList = new[] { "Дарение" } });

            // Sequence equality also checks order, so the rollback must restore the choices in
            // their former order.
            Assert.Equal(new[] { "Купля", "Аренда" }, ((SPFieldChoice)web.Fields.GetFieldByInternalName("Kind")).Choices.Cast<string>());
            Assert.Equal("Аренда", web.Fields.GetFieldByInternalName("Kind").DefaultValue);
        }

        [Fact]
        public void EnsureSiteField_ColumnWithUniqueValues_SiteColumnEnforcesThem()
        {
            var web = CreateWeb();

            // Nothing fails here; the test checks that EnforceUniqueValues carries from
            // ColumnDefinition through to the site column.
            Run(web, new EnsureSiteField(new ColumnDefinition("Code", "Код") { EnforceUniqueValues = true }));

            Assert.True(web.Fields.GetFieldByInternalName("Code").EnforceUniqueValues);
        }

        [Fact]
        public void AddBooleanColumnToLibrary_RollbackRemovesTheColumnItAdded()
        {
            var web = CreateWeb();
            // The library is made outside the upgrade, so the rollback should remove only the
            // column. The library sits at the web root, which is why it is read at /Docs.
            new CreateList { InternalName = "Docs", Title = "Документы", ListTemplateType = SPListTemplateType.DocumentLibrary }.Apply(null, web, new Dictionary<string, object>());

            RunAndFail(web, new AddBooleanColumnToLibrary { ListInternalName = "Docs", InternalName = "Signed", DisplayName = "Подписан" });

            Assert.False(web.GetList(web.ServerRelativeUrl + "/Docs").Fields.ContainsFieldWithStaticName("Signed"));
        }

        [Fact]
        public void AddColumnToList_SkipIfColumnExist_LeavesTheColumnAndTheUpgradeGoesOn()
        {
            var web = CreateWeb();
            // Version 1 adds the column the normal way.
            Run(web, new AddTextColumnToList { ListInternalName = "Contracts", InternalName = "Number", DisplayName = "Номер" });

            var model = new DataModel("Test");
            model.Module("Steps").Upgrade(1, 2, "Повтор")
                .Do(new AddTextColumnToList { ListInternalName = "Contracts", InternalName = "Number", DisplayName = "Номер", SkipIfColumnExist = true });
            service.Install(model, "Steps", web);

            Assert.Equal("2", web.Properties["TestSteps"]);
            Assert.True(Contracts(web).Fields.ContainsFieldWithStaticName("Number"));
        }

        [Fact]
        public void RemoveListColumn_ColumnAlreadyGone_TheUpgradeGoesOn()
        {
            var web = CreateWeb();

            // "Amount" never existed on Contracts. Version "1" shows that the removal did not stop
            // the upgrade.
            Run(web, new RemoveListColumn { ListInternalName = "Contracts", InternalName = "Amount" });

            Assert.Equal("1", web.Properties["TestSteps"]);
        }

        [Fact]
        public void RemoveViewFromList_ViewAlreadyGone_TheUpgradeGoesOn()
        {
            var web = CreateWeb();

            Run(web, new RemoveViewFromList { ListInternalName = "Contracts", ViewTitle = "Архив" });

            Assert.Equal("1", web.Properties["TestSteps"]);
        }

        [Fact]
        public void SetDateTimeColumnProp_RollbackRestoresTheFormerFormat()
        {
            var web = CreateWeb();
            // DateOnly from version 1 is the former format that the rollback has to bring back.
            Run(web, new AddDateTimeColumnToList { ListInternalName = "Contracts", InternalName = "Signed", DisplayName = "Подписан", DateFormat = SPDateTimeFieldFormatType.DateOnly });

            var model = new DataModel("Test");
            model.Module("Steps").Upgrade(1, 2, "Формат")
                .Do(new SetDateTimeColumnProp { ListInternalName = "Contracts", InternalName = "Signed", NewDateFormat = SPDateTimeFieldFormatType.DateTime })
                .Do(new FailingStep());
            // The web is already at version 1, so this test builds its own 1-to-2 upgrade with a
            // failing step instead of calling RunAndFail.
            var error = Assert.Throws<InvalidOperationException>(() => service.Install(model, "Steps", web));

            Assert.DoesNotContain("Rollback exception №1", error.Data.Keys.Cast<object>());
            Assert.Equal(SPDateTimeFieldFormatType.DateOnly, ((SPFieldDateTime)Contracts(web).Fields.GetFieldByInternalName("Signed")).DisplayFormat);
            // The rollback must restore the format on the existing field, leaving exactly one
            // field named Signed and no second copy.
            Assert.Single(Contracts(web).Fields.Cast<SPField>(), f => f.InternalName == "Signed");
        }

        [Fact]
        public void SetDateTimeFieldFormat_FieldHadTheFormatAlready_RollbackKeepsIt()
        {
            var web = CreateWeb();
            // The column already shows DateTime, which is also the value the step sets, so the
            // former value the rollback restores is DateTime too.
            Run(web, new AddDateTimeColumnToList { ListInternalName = "Contracts", InternalName = "Signed", DisplayName = "Подписан", DateFormat = SPDateTimeFieldFormatType.DateTime });

            var model = new DataModel("Test");
            model.Module("Steps").Upgrade(1, 2, "Формат")
                .Do(new SetDateTimeFieldFormat { ListInternalName = "Contracts", FieldInternalName = "Signed", DisplayFormat = SPDateTimeFieldFormatType.DateTime })
                .Do(new FailingStep());
            Assert.Throws<InvalidOperationException>(() => service.Install(model, "Steps", web));

            Assert.Equal(SPDateTimeFieldFormatType.DateTime, ((SPFieldDateTime)Contracts(web).Fields.GetFieldByInternalName("Signed")).DisplayFormat);
        }

        [Fact]
        public void SetMasterPage_RollbackOnASubsiteRestoresTheFormerUrls()
        {
            // The subsite is made under a fresh root web, and its URLs are read before the run so
            // they can be compared after the rollback.
            var sub = CreateWeb().Webs.Add("team", "Отдел", "", 1049, "STS#0", false, false);
            var masterUrl = sub.MasterUrl;
            var customMasterUrl = sub.CustomMasterUrl;

            RunAndFail(sub, new SetMasterPage { MasterPageUrl = "_catalogs/masterpage/daltedor.master" });

            Assert.Equal(masterUrl, sub.MasterUrl);
            Assert.Equal(customMasterUrl, sub.CustomMasterUrl);
        }

        [Fact]
        public void AddViewToList_NoRowLimitGiven_ViewKeepsItsPageSize()
        {
            var web = CreateWeb();

            Run(web, new AddViewToList { ListInternalName = "Contracts", ViewInternalName = "Active", DisplayName = "Действующие", FieldsInternalNames = new[] { "Title" } });

            // No RowLimit is given to the step; the view is expected to have 100, which is written
            // as a uint literal to match the type of RowLimit.
            Assert.Equal(100u, Contracts(web).Views["Действующие"].RowLimit);
        }

        [Fact]
        public void AddCalculateColumnToList_NumberOutputGetsTheConfiguredFormat()
        {
            var web = CreateWeb();

            // "=1/3" gives a fraction, so the number format shows in the result; the created
            // calculated field must report TwoDecimals.
            Run(web, new AddCalculateColumnToList { ListInternalName = "Contracts", InternalName = "Total", DisplayName = "Итого", Formula = "=1/3", OutputType = SPFieldType.Number, OutputNumberFormatType = SPNumberFormatTypes.TwoDecimals });

            Assert.Equal(SPNumberFormatTypes.TwoDecimals, ((SPFieldCalculated)Contracts(web).Fields.GetFieldByInternalName("Total")).DisplayFormat);
        }
    }
}
