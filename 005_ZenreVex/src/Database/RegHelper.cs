/*
 * Decides whether a player or an alias counts as a reg and caches each answer behind one lock. For
 * one player it checks, in order, the cache, the hero names, a colour marker's IsReg flag, and
 * finally base stats against the game type's FishRegOption. For an alias it weighs its members'
 * answers by hand count. Event subscriptions clear the cache when the game types config or a
 * colour marker changes.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using CalsaLiaLive.Common;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Database
{
    public class RegHelper : IRegHelper
    {
        PlayersBaseStatsRepository _bsRepo => PlayersBaseStatsRepository.Instance;
        private IColorMarkersProvider _colorMarkersProvider;
        /// <summary>
        /// Resolved from Workflow on first use and kept for later calls.
        /// </summary>
        IColorMarkersProvider _cmProvider => _colorMarkersProvider ?? (_colorMarkersProvider = global::Common.Workflow.Get<IColorMarkersProvider>());

        /// <summary>
        /// Keyed by nickname and room only, so a later call with a different gameTypeOption gets
        /// the first cached answer until the entry is removed.
        /// </summary>
        public Dictionary<NicknameRoom, bool> _cache = new Dictionary<NicknameRoom, bool>();
        public Dictionary<int, bool> _aliasCache = new Dictionary<int, bool>();


        /// <summary>
        /// Guards both caches; every read and write of them takes this lock.
        /// </summary>
        public object _lockObject = new object();

        /// <summary>
        /// Cached answers are dropped when the game types config changes, and a player's or
        /// alias's answer when its colour marker changes.
        /// </summary>
        public RegHelper()
        {
            global::Common.Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(ConfigGameTypes_OnConfigClear);
            global::Common.Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(DatabaseViewFilterControl_OnColorMarkerUpdated);
        }

        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            lock (_lockObject)
            {
                if (_cache.TryGetValue(nickname.ToNicknameRoom(room), out var v))
                {
                    return v;
                }

                //-=-=- герои всегда рег, даже в регента! -=-=-=
                if (ConfigRooms.I.GetHeroname(room) == nickname)
                {
                    return true;
                }

                if (ConfigHeronames.I.IsHero(nickname, room))
                    return true;

                // A colour marker set by the user overrides the stats-based answer.
                var marker = _cmProvider.GetMarkerSetByUser(nickname.ToNicknameRoom(room).ToPlayerAliasKey());

                if (marker != null)
                {
                    v = marker.IsReg;
                }
                else
                {
                    // Runs inside the lock, so other IsReg callers wait while it completes.
                    _bsRepo.WaitLoadingPlayers();
                    var stats = _bsRepo.Get(nickname, room);

                    // A player with no stats is treated as not a reg.
                    v = stats != null && gameTypeOption.FishRegOption.IsReg(stats);
                }

                _cache.Add(nickname.ToNicknameRoom(room), v);
                return v;
            }
        }

        public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
        {
            lock (_lockObject)
            {
                if (_aliasCache.TryGetValue(aliasId, out var tag))
                {
                    return tag;
                }

                // An unknown alias answers false, and that answer is not cached.
                var alias = aliasId.GetEntity<PlayerAlias>();
                if (alias == null)
                {
                    return false; ;
                }

                int regCount = 0;
                int fishCount = 0;
                foreach (var p in alias.Players)
                {
                    // The nested IsReg call takes the same lock again on the same thread, which C#
                    // lock allows, and fills the per-player cache as it goes.
                    bool isReg = IsReg(p.Nickname, p.Room, gameTypeOption);
                    var bs = _bsRepo.Get(p.Nickname, p.Room);

                    if (isReg)
                    {
                        regCount += bs?.Hands ?? 0;
                    }
                    else
                    {
                        fishCount += bs?.Hands ?? 0;
                    }
                }

                // Hands act as votes: members with 300 reg hands and 500 fish hands give false. A
                // tie, including 0 against 0 when no member has stats, gives true.
                tag = regCount >= fishCount;

                _aliasCache.Add(aliasId, tag);
                return tag;
            }
        }

        /// <summary>
        /// Sends the removal to the alias cache or the player cache, depending on the key.
        /// </summary>
        public void RemoveFromCache(PlayerAliasKey playerAliasKey)
        {
            if (playerAliasKey.IsAlias)
            {
                RemoveFromCache(playerAliasKey.AliasId);
            }
            else
            {
                RemoveFromCache(playerAliasKey.SinglePlayer);
            }
        }

        public void RemoveFromCache(int aliasId)
        {
            lock (_lockObject)
            {
                _aliasCache.RemoveIfExists(aliasId);
            }
        }

        public void RemoveFromCache(NicknameRoom player)
        {
            lock (_lockObject)
            {
                _cache.RemoveIfExists(player);
            }
        }

        private void ConfigGameTypes_OnConfigClear(ConfigGameTypes obj)
        {
            lock (_lockObject)
            {
                _cache.Clear();
            }
        }

        /// <summary>
        /// Drops only the changed player's or alias's entry, so its next IsReg call reads the new
        /// marker.
        /// </summary>
        private void DatabaseViewFilterControl_OnColorMarkerUpdated(ColorMarkerChangedEventArgs arg)
        {
            RemoveFromCache(arg.PlayerAliasKey);
        }
    }
}
