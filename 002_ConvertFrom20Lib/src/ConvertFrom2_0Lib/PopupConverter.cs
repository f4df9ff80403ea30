using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Moves the 2.0 HUD profiles and popups into the current files. Their stored layout is the
    /// current one (MultiEntity subtypes 13 and 14 of the same tree), so they are read with the
    /// current classes; the 2.0 files lie in the same folders under the old extensions and are
    /// saved again as "id.extension", the file the program's repository reads.
    /// </summary>
    public class PopupConverter
    {
        public const string OldHudProfileExtension = ".hudprofile";

        public const string OldPopupProfileExtension = ".popupprofile";

        public void ConvertHudProfiles()
        {
            ConvertProfiles<HudProfile>(OldHudProfileExtension);
        }

        public void ConvertPopups()
        {
            ConvertProfiles<PopupProfile>(OldPopupProfileExtension);
        }

        private static void ConvertProfiles<T>(string oldExtension) where T : MultiEntity
        {
            var directory = Environment.CurrentDirectory + PathsProvider.GetRelativeDir<T>();
            RefactoredObjectConverter.ConvertAll<T>(directory, oldExtension,
                profile => new SaveLoadObjectProto().SaveObject(directory + "\\" + profile.GetFileName(), profile),
                false, new SaveLoadObjectProto());
        }
    }
}
