// The example host's commands for the older layer's migration tools (FinalUpdateSP2010.Common.Service, DALTEDOR.AB.Common, DALTEDOR.AB.Common.SP10.Migration over DALTEDOR.AB.Common.SP10), which no program of the
// solution starts: they call the tools' entry points as their console programs would, with what FinalUpdateSP2010.Common.Service reads from
// Settings.xml beside the program (copied here with FinalUpdateSP2010.Common.Service): the list inventory file, the migrate date, the import folder.
using System;
using System.Collections.Generic;
using DALTEDOR.AB.Common.Service;
using DALTEDOR.AB.Common.SP10.Migration;
using DALTEDOR.AB.Common.SP10.Migration.Service.Impl;
using FinalUpdateSP2010.Common.Service;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string MigrationHelp =
            "  migration-inventory <url>                 the web's lists changed since Settings.xml's migrateDate, into its listInfoCollectionFile\n" +
            "  migration-export <url> <folder>           export the inventory's lists into the folder, a package a list\n" +
            "  migration-clear <url>                     delete every item of the inventory's lists (isResetIntId=false)\n" +
            "  migration-clean-manifest                  drop the lists from the packages' manifests in Settings.xml's rootImportFolder\n";

        private static bool RunMigration(List<string> words)
        {
            if (!words[0].StartsWith("migration-")) return false;
            string Arg(int i) => words.Count > i ? words[i] : throw new ArgumentException(Help + MigrationHelp);
            var settings = new BaseSettingService();
            switch (words[0])
            {
                case "migration-inventory":
                    new BaseListInfoToXmlService().Process(new BaseGetListInfoService().Process(Arg(1), settings.MigrateDate), settings.ListInfoCollectionFile);
                    break;
                case "migration-export":
                    new BaseExportListCollectionService().Process(Arg(1), Arg(2), settings.ListInfoCollectionFile);
                    break;
                case "migration-clear":
                    new BaseFUListClearService().Process(settings.ListInfoCollectionFile, Arg(1), false);
                    break;
                case "migration-clean-manifest":
                    new BaseExportManifestMetadataClearService().Process(settings.RootImportFolder);
                    break;
                default:
                    throw new ArgumentException(Help + MigrationHelp);
            }
            return true;
        }
    }
}
