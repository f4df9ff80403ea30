/*
 * Migrates old per-player color marker files into JSON files of the new PlayerColorMarker model.
 * ConvertColorMarkers creates the new marker directory and hands every ".cm" file in the
 * ColorMarkers folder of the current directory to a callback, with a SaveLoadObjectXML instance
 * passed for loading. The callback maps each old marker through ConvertPlayerColorMarker and
 * ConvertColorMarker, which copy fields one to one. It then reconciles the marker with the shared
 * ConfigColorMarkers.I list before saving the player file.
 */
#region

using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

#endregion

namespace ConvertFrom2_0Lib
{
    public class ColorMarkersConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertColorMarkers()
        {
            DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<PlayerColorMarker>());
            var directory = Environment.CurrentDirectory + "\\ColorMarkers";
            RefactoredObjectConverter.ConvertAll<ConvertFrom2_0Lib.Old.PlayerColorMarker>(directory, ".cm", oldMarker =>
            {
                var newMarker = ConvertPlayerColorMarker(oldMarker);

                // Because && binds tighter than ||, an entry matches on an equal Id, or on equal
                // Color together with equal IsReg; a marker with a fresh Id but the same Color and
                // IsReg reuses that entry.
                var colorMarker =
                    ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x =>
                        x.Id.Equals(oldMarker.ColorMarker.Id) ||
                        x.Color == oldMarker.ColorMarker.Color && x.IsReg == oldMarker.ColorMarker.IsReg);
                // With no match, the new color marker is added and the config is saved at once, so
                // later files in the same loop can match it.
                if (colorMarker == null)
                {
                    ConfigColorMarkers.I.ColorMarkers.Add(newMarker.ColorMarker);
                    ConfigColorMarkers.I.Save();
                }
                else
                {
                    // Copying all four fields makes the player file point at the existing config
                    // entry instead of creating a duplicate.
                    newMarker.ColorMarker.Id = colorMarker.Id;
                    newMarker.ColorMarker.Color = colorMarker.Color;
                    newMarker.ColorMarker.IsReg = colorMarker.IsReg;
                    newMarker.ColorMarker.Description = colorMarker.Description;
                }

                // The file name is the sanitized nickname, a comma and the room abbreviation, so
                // one nickname in two rooms yields two files.
                new SaveLoadObjectJson().SaveObject(PathsProvider.GetAbsoluteDir<PlayerColorMarker>()
                                                    + "\\" + FileHelper.ReplaceRestrictedCharsInFileName(newMarker.Player.Nickname) + "," +
                                                    newMarker.Player.Room.ToAbbreviation()
                                                    + PathsProvider.GetExtension<PlayerColorMarker>(), newMarker);
            }, false, new SaveLoadObjectXML());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerColorMarker ConvertPlayerColorMarker(ConvertFrom2_0Lib.Old.PlayerColorMarker oldMarker)
        {
            var marker = new PlayerColorMarker
            {
                Player = new NicknameRoom
                {
                    Nickname = oldMarker.Player.Nickname,
                    Room = oldMarker.Player.Room
                },
                ColorMarker = ConvertColorMarker(oldMarker.ColorMarker)
            };
            return marker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarker ConvertColorMarker(ConvertFrom2_0Lib.Old.ColorMarker oldMarker)
        {
            var marker = new ColorMarker
            {
                Color = oldMarker.Color,
                Description = oldMarker.Description,
                Id = oldMarker.Id,
                IsReg = oldMarker.IsReg
            };
            return marker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertColorMarkersConfig()
        {
        }
    }
}
