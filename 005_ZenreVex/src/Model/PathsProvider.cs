using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.Model
{
    /// <summary>
    /// Where the stored entities of each type lie: a folder relative to the program folder
    /// (Directories.Root), written with a leading backslash, and the file extension. Entities of a
    /// locked pack use the extension with an "l" before it (".flt" gives ".lflt"). A type not
    /// listed gets the folder Config\&lt;type name&gt;s and the extension .&lt;type name&gt;.
    /// </summary>
    public static class PathsProvider
    {
        private static readonly Dictionary<Type, Tuple<string, string>> Paths = new Dictionary<Type, Tuple<string, string>>
        {
            { typeof(Filter), Tuple.Create(@"\Config\Filters", ".flt") },
            { typeof(FilterGroup), Tuple.Create(@"\Config\FilterGroups", ".fgr") },
            { typeof(ExpressionStat), Tuple.Create(@"\Config\ExpressionStats", ".exs") },
            { typeof(StatPage), Tuple.Create(@"\Config\StatPages", ".spg") },
            { typeof(HudProfile), Tuple.Create(@"\Config\HudProfiles", ".hud") },
            { typeof(PopupProfile), Tuple.Create(@"\Config\PopupProfiles", ".pop") },
            { typeof(Badge), Tuple.Create(@"\Config\Badges", ".bdg") },
            { typeof(PlayerAlias), Tuple.Create(@"\Config\PlayerAliases", ".als") },
            { typeof(TemplatedFont), Tuple.Create(@"\Config\TemplatedFonts", ".tfn") },
            { typeof(TemplatedBorder), Tuple.Create(@"\Config\TemplatedBorders", ".tbr") },
            { typeof(TemplatedBackground), Tuple.Create(@"\Config\TemplatedBackgrounds", ".tbg") },
            { typeof(Template<FontOptions>), Tuple.Create(@"\Config\Templates\Fonts", ".fnt") },
            { typeof(Template<BorderOptions>), Tuple.Create(@"\Config\Templates\Borders", ".brd") },
            { typeof(Template<CellBackground>), Tuple.Create(@"\Config\Templates\Backgrounds", ".bkg") },
            { typeof(NoteGroupQuickNotes), Tuple.Create(@"\Config\QuickNotes", ".qn") },
            { typeof(PlayerColorMarker), Tuple.Create(@"\Config\ColorMarkers", ".cm") },
            { typeof(AliasColorMarker), Tuple.Create(@"\Config\AliasColorMarkers", ".acm") },
            { typeof(DataModel.PlayerNotes), Tuple.Create(@"\Notes", ".notes") },
        };

        /// <summary>
        /// For example @"\Config\Filters".
        /// </summary>
        public static string GetRelativeDir<T>()
        {
            return GetPaths(typeof(T)).Item1;
        }

        /// <summary>
        /// The folder under the program folder, e.g. @"C:\App\Config\Filters".
        /// </summary>
        public static string GetAbsoluteDir<T>()
        {
            return Directories.Root + GetRelativeDir<T>();
        }

        /// <summary>
        /// For example ".flt".
        /// </summary>
        public static string GetExtension<T>()
        {
            return GetPaths(typeof(T)).Item2;
        }

        /// <summary>
        /// For example ".lflt".
        /// </summary>
        public static string GetExtensionLocked<T>()
        {
            return ".l" + GetExtension<T>().Substring(1);
        }

        private static Tuple<string, string> GetPaths(Type type)
        {
            Tuple<string, string> paths;
            if (Paths.TryGetValue(type, out paths))
                return paths;

            return Tuple.Create(@"\Config\" + type.Name + "s", "." + type.Name.ToLowerInvariant());
        }
    }
}
