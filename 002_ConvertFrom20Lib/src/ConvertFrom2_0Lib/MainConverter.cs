/*
 * Runs the migration steps in one fixed sequence: filter groups, filters, HUD profiles, popups,
 * fonts, then configs, color markers and notes. ConvertConfig migrates four config files through
 * ConfigConverter.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Common;
using ConvertFrom2_0Lib.Old;
using Gurock.SmartInspect;
using ZenreVex.DataModel;

#endregion

namespace ConvertFrom2_0Lib
{
    public class MainConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Convert()
        {
            new FilterGroupsConverter().ConvertFilterGroups();
            FilterConverter.ConvertFilters();
            new PopupConverter().ConvertHudProfiles();
            new PopupConverter().ConvertPopups();
            new TemplatesConverter().ConvertFonts();

            // Configs run before ConvertColorMarkers, so the converted color marker config is
            // already saved when player markers are matched against ConfigColorMarkers.I.
            ConvertConfig();
            new ColorMarkersConverter().ConvertColorMarkers();
            NotesConverter.ConvertAllNotes();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertConfig()
        {
            // Bet sizing is the only config here loaded through SaveLoadObjectProto; the other
            // three use ConfigConverter's XML default.
            ConfigConverter.ConvertConfig<ConfigBetSizing, ZenreVex.Config.ConfigBetSizing>("\\Config\\betSizing.cg",
                                                                                                 new
                                                                                                     SaveLoadObjectProto());
            ConfigConverter.ConvertConfig<ConfigBoardGroups, ZenreVex.Config.ConfigBoardGroups>("\\Config\\boardGroups.cg");
            ConfigConverter.ConvertConfig<ConfigPostflopDiagramGroups, ZenreVex.Config.ConfigPostflopDiagram>("\\Config\\postflopGroups.cg");
            ConfigConverter.ConvertConfigColorMarkers();
        }
    }
}
