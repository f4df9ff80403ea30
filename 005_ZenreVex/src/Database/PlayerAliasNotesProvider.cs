using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    //Provider for the notes of player alias
    //The main function is to determine if the alias of the player exist in database
    //Then it provides notes of the player or notes of alias accordingly
    public class PlayerAliasNotesProvider
    {
        private static AliasNotesProvider aliasNotesProvider;
        private static PlayerNotesProvider playerNotesProvider;

        /// <summary>
        /// Gets the notes of player or alias
        /// </summary>
        /// <param name="key">Player alias key</param>
        /// <returns>Notes for the key</returns>
        public static PlayerNotes GetNotes(PlayerAliasKey key)
        {
            // Alias keys read the alias's saved or merged notes; other keys read the single
            // player's notes.
            if (key.IsAlias)
            {
                return aliasNotesProvider.GetItem(key.AliasId);
            }
            return playerNotesProvider.GetNotes(key.SinglePlayer);
        }

        /// <summary>
        /// Saves the notes of the player or alias
        /// </summary>
        public static void SaveNotes(PlayerNotes playerNotes)
        {
            // Saving is routed by the flag on the notes themselves, not by a key.
            if (playerNotes.IsAliasNotes)
            {
                aliasNotesProvider.SaveNotes(playerNotes);
            }
            else
            {
                playerNotesProvider.SaveNotes(playerNotes);
            }
        }

        /// <summary>
        /// Runs once on first use of the class, so both providers must be registered in Workflow
        /// before then.
        /// </summary>
        static PlayerAliasNotesProvider()
        {
            aliasNotesProvider = Workflow.Get<AliasNotesProvider>();
            playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
        }
    }
}
