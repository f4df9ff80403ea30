/*
 * Loads and saves a player's notes as one file per nickname and room, kept in the notes directory
 * with the notes file extension. Saving an empty notes object deletes that file instead of writing
 * it. Saves run under a lock, but loads do not take it.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
  public class PlayerNotesSaveLoad : IItemLoader<NicknameRoom, PlayerNotes>
  {
    private object @lock = new object();

    public PlayerNotes LoadItem(NicknameRoom player)
    {
      string path = GetPath(player);
      return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(path);
    }

    public void SaveNotes(PlayerNotes notes)
    {
      lock (@lock)
      {
        // Removing the file rather than writing an empty one means a later load finds no file for
        // this player.
        if (notes.IsEmpty())
        {
          FileHelper.RemoveIfExists(GetPath(notes.Player));
        }
        else
        {
          string path = GetPath(notes.Player);
          new SaveLoadObjectProto().SaveObject(path, notes);
        }
      }
    }

    public string GetPath(NicknameRoom player)
    {
      return PathsProvider.GetAbsoluteDir<PlayerNotes>() + "\\" + GetFileName(player) + PathsProvider.GetExtension<PlayerNotes>();
    }

    public string GetFileName(NicknameRoom player)
    {
      // The nickname and the room abbreviation are joined by a comma, then restricted filename
      // characters are replaced, so each nickname-room pair gets its own file name.
      return (player.Nickname + "," + player.Room.ToAbbreviation()).ReplaceRestrictedCharsInFileName();
    }
  }
}
