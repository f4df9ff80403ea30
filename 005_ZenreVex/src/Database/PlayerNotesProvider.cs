/*
 * Gives out one notes object per player from a cache backed by PlayerNotesSaveLoad, with every
 * operation holding one lock. A player without notes gets an empty PlayerNotes, which is added to
 * the cache so later calls return that same instance. Saving writes through a new save-load object
 * and then publishes PlayerNotesSaved.
 */
using Common;
using static Common.Workflow;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    public class PlayerNotesProvider
    {
        private readonly KeyValueCache<NicknameRoom, PlayerNotes> cache;
        private readonly object lockObj;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerNotesProvider()
        {
            lockObj = new object();
            cache = new KeyValueCache<NicknameRoom, PlayerNotes>(new PlayerNotesSaveLoad());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerNotes GetNotes(NicknameRoom player)
        {
            lock (lockObj)
            {
                PlayerNotes notes = cache.GetItem(player);

                if (notes == null)
                {
                    notes = new PlayerNotes {Player = player};
                    cache.AddToCache(player, notes);
                }

                return notes;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasNotes(NicknameRoom player)
        {
            lock (lockObj)
            {
                // Unlike GetNotes, this only queries the cache and adds nothing.
                return cache.GetItem(player) != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveNotes(PlayerNotes notes)
        {
            lock (lockObj)
            {
                // This writes through a new PlayerNotesSaveLoad and does not touch the cache
                // entry.
                new PlayerNotesSaveLoad().SaveNotes(notes);

                EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
            }
        }
    }
}
