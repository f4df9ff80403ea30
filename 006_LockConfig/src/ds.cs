/*
 * Builds a pack folder named after the pack in the current directory. Filters, expression stats,
 * HUD profiles and popup profiles are read from their source folders, stamped with the pack's id
 * and name, and adjusted by the chosen options. Each object is then written into the matching
 * subfolder of the pack. LockConfigHelper.LockConfig does the whole job in one pass per object
 * kind, with LockConfigOptions as input and LockConfigResult as the counts it returns.
 * GetEncryptedFileName maps a source path to its output path.
 */
namespace LockConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Common;
    using ClientServerCommon;
    using ZenreVex;
    using ZenreVex.Common;
    using ZenreVex.Model;

    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application {

        /// <summary>
        /// Application class with an empty constructor; it adds no behaviour of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public App() {
        }
    }

    public class LockConfigHelper
    {
        /// <summary>
        /// Processes the four object kinds in a fixed order. Each pass lists source files
        /// recursively, loads each one, and skips it if it is null, a base object, already locked,
        /// or has an Id already seen in that pass. Otherwise it writes the object under the pack
        /// folder. Filters and expression stats are always encrypted with PacksProvider.Key and IV.
        /// HUD and popup profiles are encrypted only when RemoveIfNotPurchased is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            int filtersLocked = 0;
            int popupProfilesLocked = 0;
            int hudProfilesLocked = 0;
            var expressionStatsLocked = new List<int>();
            // For PackName "Pro" and PackId "7" this gives "<current dir>\Pro[7]".
            var packDir = string.Format(@"{0}\{1}[{2}]", Environment.CurrentDirectory, options.PackName, options.PackId);
            // Deleting the whole pack folder first means that files from an earlier run never stay
            // mixed with the new output.
            DirectoryHelper.DeleteIfExists(packDir);
            // Each relative dir is appended straight onto packDir, with no separator inserted
            // here.
            var filterOutputDir = string.Format(@"{0}{1}", packDir, PathsProvider.GetRelativeDir<Filter>());
            var expressionStatOutputDir = string.Format(@"{0}{1}", packDir, PathsProvider.GetRelativeDir<ExpressionStat>());
            var hudProfileOutputDir = string.Format(@"{0}{1}", packDir, PathsProvider.GetRelativeDir<HudProfile>());
            var popupProfileOutputDir = string.Format(@"{0}{1}", packDir, PathsProvider.GetRelativeDir<PopupProfile>());
            // Only the filter root is created here. Every other output folder is created per file,
            // just before that file is written.
            DirectoryHelper.CreateIfNotExists(filterOutputDir);
            // Called once, before any object below is loaded or serialized.
            ModelModule.LoadProtoMetadata();

            // Holds the Ids already written, so the first file found with a given Id wins and
            // later files with that Id are skipped.
            var allFilters = new HashSet<int>();
            var allFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), "*" + PathsProvider.GetExtension<Filter>(), SearchOption.AllDirectories);
            for (int i = 0; i < allFiles.Length; i++)
            {
                var filterFileName = allFiles[i];

                var filter = new SaveLoadObjectProto().LoadObject<Filter>(filterFileName);
                // A null result means the file did not load as a Filter; such files are skipped
                // silently rather than stopping the run.
                if (filter == null || filter.IsBase || filter.IsLocked || allFilters.Contains(filter.Id))
                {
                    continue;
                }

                filter.PackId = options.PackId;
                filter.PackName = options.PackName;
                if (options.MaxBb.HasValue)
                {
                    // The cap is added only when a value was given, so a null MaxBb leaves
                    // HandOptions untouched.
                    filter.HandOptions.Add(HandOptionParameters.BBHiddenRight, options.MaxBb.Value);
                }

                if (options.MaxBuyIn.HasValue)
                {
                    filter.HandOptions.Add(HandOptionParameters.BuyInHiddenRight, options.MaxBuyIn.Value);
                }

                if (options.HideAutoDescriptions)
                {
                    filter.IsAutoDescriptionHidden = true;
                }
                if (options.HideFiltersInEditor)
                {
                    filter.IsHiddenInEditor = true;
                }
                // Keeps the file's subfolder layout under the output folder but switches to the
                // locked extension.
                string filterOutputFileName = GetEncryptedFileName<Filter>(filterFileName, filterOutputDir);
                // Needed because a source file may sit in a nested subfolder that does not yet
                // exist under the pack.
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(filterOutputFileName));
                File.WriteAllBytes(filterOutputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));

                allFilters.Add(filter.Id);
                filtersLocked++;
            }

            allFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(),
                "*" + PathsProvider.GetExtension<ExpressionStat>(), SearchOption.AllDirectories);
            for (int i = 0; i < allFiles.Length; i++)
            {
                var expressionStatFileName = allFiles[i];

                var expressionStat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(expressionStatFileName);
                // Duplicates are checked in a List here, not a HashSet, and that same list also
                // supplies the returned count.
                if (expressionStat == null || expressionStat.IsBase || expressionStat.IsLocked ||
                    expressionStatsLocked.Contains(expressionStat.Id))
                {
                    continue;
                }

                expressionStat.PackId = options.PackId;
                expressionStat.PackName = options.PackName;
                // HideExpressionStatsInEditor simply mirrors HideFiltersInEditor.
                if (options.HideExpressionStatsInEditor)
                {
                    expressionStat.IsHiddenInEditor = true;
                }
                string expressionStatOutputFileName = GetEncryptedFileName<ExpressionStat>(expressionStatFileName, expressionStatOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(expressionStatOutputFileName));
                File.WriteAllBytes(expressionStatOutputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(expressionStat), PacksProvider.Key, PacksProvider.IV));

                expressionStatsLocked.Add(expressionStat.Id);
            }

            var hudIds = new HashSet<int>();
            allFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(),
                "*" + PathsProvider.GetExtension<HudProfile>(), SearchOption.AllDirectories);
            for (int i = 0; i < allFiles.Length; i++)
            {
                var hudFileName = allFiles[i];

                var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(hudFileName);
                if (hud == null || hud.IsBase || hud.IsLocked || hudIds.Contains(hud.Id))
                {
                    continue;
                }

                hud.PackId = options.PackId;
                hud.PackName = options.PackName;

                // Hiding the whole profile takes priority. Display options are hidden only when
                // the profile itself stays visible in the editor.
                if (options.HideHudsPopupsInEditor)
                {
                    hud.IsHiddenInEditor = true;
                }
                else if(options.HideDisplayOptionsInHudEditor)
                {
                    // Marks both the cells and the stat-page items of the profile's popup.
                    hud.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    hud.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                // The output path is the source path with the HUD source folder replaced by the
                // pack's HUD folder.
                string hudOutputFileName = hudFileName.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudProfileOutputDir);

                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(hudOutputFileName));

                // With this option the profile is flagged, renamed to the locked extension and
                // encrypted. Without it, the profile is saved unencrypted under its original
                // extension through SaveObject.
                if (options.RemoveIfNotPurchased)
                {
                    hud.ShouldBeRemovedIfNotPurchased = true;
                    hudOutputFileName = hudOutputFileName.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                    File.WriteAllBytes(hudOutputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(hud), PacksProvider.Key, PacksProvider.IV));
                }
                else
                {
                    new SaveLoadObjectProto().SaveObject(hudOutputFileName, hud);
                }

                hudIds.Add(hud.Id);
                hudProfilesLocked++;
            }

            var popupIds = new HashSet<int>();
            allFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(),
                "*" + PathsProvider.GetExtension<PopupProfile>(), SearchOption.AllDirectories);
            for (int i = 0; i < allFiles.Length; i++)
            {
                var popupFileName = allFiles[i];

                // Same flow as the HUD pass, with popup ids tracked separately from HUD ids.
                var popup = new SaveLoadObjectProto().LoadObject<PopupProfile>(popupFileName);
                if (popup == null || popup.IsBase || popup.IsLocked || popupIds.Contains(popup.Id))
                {
                    continue;
                }

                popup.PackId = options.PackId;
                popup.PackName = options.PackName;

                if (options.HideHudsPopupsInEditor)
                {
                    popup.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    popup.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    popup.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                string popupOutputFileName = popupFileName.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupProfileOutputDir);

                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(popupOutputFileName));

                if (options.RemoveIfNotPurchased)
                {
                    popup.ShouldBeRemovedIfNotPurchased = true;
                    popupOutputFileName = popupOutputFileName.Replace(PathsProvider.GetExtension<PopupProfile>(), PathsProvider.GetExtensionLocked<PopupProfile>());
                    File.WriteAllBytes(popupOutputFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(popup), PacksProvider.Key, PacksProvider.IV));
                }
                else
                {
                    new SaveLoadObjectProto().SaveObject(popupOutputFileName, popup);
                }

                popupIds.Add(popup.Id);
                popupProfilesLocked++;
            }

            // Each count is the number of objects written in its pass; skipped files are not
            // counted.
            return new LockConfigResult
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = expressionStatsLocked.Count
            };
        }

        /// <summary>
        /// Example: "&lt;abs dir&gt;\sub\a&lt;ext&gt;" becomes "&lt;outputDir&gt;\sub\a&lt;locked
        /// ext&gt;". Both replacements act on every occurrence of the text in the path, not only on
        /// its first match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir)
                .Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }

    /// <summary>
    /// Settings for one LockConfig run. PackId and PackName name the output folder and are stamped
    /// onto every written object.
    /// </summary>
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;
        /// <summary>
        /// Optional caps added to each filter's HandOptions; null means no cap is added.
        /// </summary>
        public double? MaxBb;
        public double? MaxBuyIn;
        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        public bool HideDisplayOptionsInHudEditor;
        public bool HideAutoDescriptions;
        public bool RemoveIfNotPurchased;
        /// <summary>
        /// Read-only; expression stats are hidden in the editor exactly when filters are.
        /// </summary>
        public bool HideExpressionStatsInEditor => HideFiltersInEditor;
    }

    /// <summary>
    /// Counts of objects written per kind by LockConfig.
    /// </summary>
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
}
