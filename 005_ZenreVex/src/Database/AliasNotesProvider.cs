/*
 * Caches notes per alias id, reading them from a saved file or, when none exists, combining the
 * notes of the alias's players from PlayerNotesProvider. GetItem and SaveNotes share the cache
 * lock. Saving goes to AliasNotesSaveLoad and is announced with a PlayerNotesSaved event. A change
 * to an alias evicts its cached entry.
 */
using System;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Class provides a cache for alias notes
    /// Also, it calculates the notes for alias if there is no existed notes
    /// </summary>
    public class AliasNotesProvider : KeyValueCache<int, PlayerNotes>
    {
        private readonly PlayerNotesProvider _playerNotesProvider;
        private readonly AliasNotesSaveLoad _aliasNotesSaveLoad;

        /// <summary>
        /// No loader delegate is given; loading comes from the LoadItem override below.
        /// </summary>
        public AliasNotesProvider() : base((Func<int, PlayerNotes>)null)
        {
            _playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            _aliasNotesSaveLoad = new AliasNotesSaveLoad();

            AliasHelper.SubscribeOnAliasChange(AliasOnAliasMerged);
        }

        /// <summary>
        /// A saved file takes precedence, and only a null result falls back to merging the players'
        /// notes.
        /// </summary>
        public override PlayerNotes LoadItem(int aliasId)
        {
            var alias = MultyEntityExtensions.GetEntityOrThrow<PlayerAlias>(aliasId);
            PlayerNotes notes = _aliasNotesSaveLoad.LoadItem(aliasId);
            if (notes != null)
                return notes;
            return LoadFromPlayerNotes(alias);
        }

        /// <summary>
        /// Players with null or empty notes are skipped, and the rest are appended in alias.Players
        /// order. The result keeps the alias id even when nothing was added.
        /// </summary>
        public PlayerNotes LoadFromPlayerNotes(PlayerAlias alias)
        {
            PlayerNotes aliasNotes = new PlayerNotes()
            {
                AliasId = alias.Id
            };
            foreach (var player in alias.Players)
            {
                var playerNotes = _playerNotesProvider.GetNotes(player);
                if (playerNotes == null || playerNotes.IsEmpty())
                    continue;

                aliasNotes.AddNotes(playerNotes.Notes);
            }

            return aliasNotes;
        }

        public override PlayerNotes GetItem(int key)
        {
            lock (CachedItems)
            {
                PlayerNotes notes;
                // Null or empty notes are not cached, so each later request for that id loads
                // again until non-empty notes exist.
                if (!CachedItems.TryGetValue(key, out notes))
                {
                    notes = LoadItem(key);
                    if (notes != null && !notes.IsEmpty())
                        CachedItems.Add(key, notes);
                }
                return notes;
            }
        }

        public void SaveNotes(PlayerNotes notes)
        {
            lock (CachedItems)
            {
                // Such notes are rejected before any file is written or event published.
                if (notes.AliasId == 0)
                    throw new InvalidOperationException("Can't save alias notes with aliasId = 0");

                _aliasNotesSaveLoad.SaveNotes(notes.AliasId, notes);

                EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
            }
        }

        private void AliasOnAliasMerged(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        private void AliasOnAliasSplit(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }
    }
}
