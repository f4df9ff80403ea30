using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Moves player notes from the Notes folder into the notes store.
    /// </summary>
    public class NotesConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConvertAllNotes()
        {
            var notesFolder = Environment.CurrentDirectory + "\\Notes";
            if (!Directory.Exists(notesFolder)) return;
            // Searches subfolders too, so notes in nested directories are included.
            var notesArr = Directory.GetFiles(notesFolder, "*.h2nnote", SearchOption.AllDirectories);
            for (var i = 0; i < notesArr.Length; i++)
            {
                var playerNotes = new SaveLoadObjectXML().TryLoadObject<PlayerNotes>(notesArr[i]);
                // Files that fail to load yield null and are kept, unsaved, for another try; a
                // file is deleted only once its notes are saved.
                if (playerNotes != null)
                {
                    new PlayerNotesSaveLoad().SaveNotes(playerNotes);
                    File.Delete(notesArr[i]);
                }
            }
        }
    }
}
