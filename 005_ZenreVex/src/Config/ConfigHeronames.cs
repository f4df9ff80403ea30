/*
 * Keeps hero nicknames per poker room and persists them through SingleFileObject. Other rooms hold
 * one name in Heronames, while PokerMaster may hold several in PokerMasterHeronames, and the
 * methods route by room accordingly. Once SubscribeToAutoImport runs, auto-imported hands add new
 * names, which are saved at once. Both collections are guarded by a lock on the Heronames
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigHeronames : SingleFileObject<ConfigHeronames>
    {
        private static ConfigHeronames i;

        /// <summary>
        /// The first access fills a new instance via Load and caches it in i.
        /// </summary>
        public static ConfigHeronames I => i ?? (i = new ConfigHeronames().Load());

        [ProtoMember(1)]
        public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

        [ProtoMember(2)]
        public HashSet<string> PokerMasterHeronames = new HashSet<string>();

        public string GetSingleHeroname(Rooms room)
        {
            lock (Heronames)
            {
                // PokerMaster is refused because its names live in the set, and IsHero checks that
                // set directly so it never reaches this throw.
                if (room == Rooms.PokerMaster)
                {
                    throw new InvalidOperationException("PokerMaster may have several heronames");
                }
                return Heronames.GetValue(room);
            }
        }

        public void SetHeroname(Rooms room, string heroname)
        {
            lock (Heronames)
            {
                if (room == Rooms.PokerMaster)
                {
                    // Returning early keeps PokerMaster out of the dictionary.
                    PokerMasterHeronames.AddIfNotContains(heroname);
                    return;
                }
                Heronames.AddOrSet(room, heroname);
            }
        }

        public List<NicknameRoom> GetAllHeros()
        {
            lock (Heronames)
            {
                var book = new List<NicknameRoom>();
                foreach (var roomAndHeroname in Heronames)
                {
                    book.Add(roomAndHeroname.Value.ToNicknameRoom(roomAndHeroname.Key));
                }

                foreach (var heroName in PokerMasterHeronames)
                {
                    book.Add(heroName.ToNicknameRoom(Rooms.PokerMaster));
                }

                return book;
            }
        }

        /// <summary>
        /// Reads the PokerMaster set under the lock; a hero is matched by either the room setting or the learned name.
        /// </summary>
        public bool IsHero(string nickname, Rooms room)
        {
            if (room == Rooms.PokerMaster)
            {
                lock (Heronames)
                {
                    return PokerMasterHeronames.Contains(nickname);
                }
            }
            // A match with either the name configured in ConfigRooms or the learned name counts as
            // the hero.
            return ConfigRooms.I.GetHeroname(room) == nickname || GetSingleHeroname(room) == nickname;
        }

        public void SubscribeToAutoImport()
        {
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnAutoImported);
        }

        private void OnAutoImported(Hand hand)
        {
            lock (Heronames)
            {
                if (hand.Room == Rooms.PokerMaster)
                {
                    if (hand.Heroname != null && !PokerMasterHeronames.Contains(hand.Heroname))
                    {
                        // SetHeroname locks Heronames again; C# lock is re-entrant for the thread
                        // already holding it, so this does not block.
                        SetHeroname(Rooms.PokerMaster, hand.Heroname);
                        Save();
                    }

                    return;
                }

                // && binds before ||, so this returns on a null name or an unchanged one; if the
                // room holds "A" and the hand says "B", then "B" replaces it and is saved.
                if (hand.Heroname == null || Heronames.ContainsKey(hand.Room) && Heronames[hand.Room] == hand.Heroname)
                {
                    return;
                }

                SetHeroname(hand.Room, hand.Heroname);
                Save();
            }
        }
    }
}
