/*
 * Decides which colour marker to show for a single player or an alias, and stores the markers the
 * user picks. Single players are kept in a repository keyed by nickname and room, and aliases in a
 * separate one keyed by alias id; the PlayerAliasKey overloads send each call to the matching
 * repository. A stored marker counts only while the current config still holds a marker with the
 * same Id; otherwise GetMarker falls back to the reg or enemy marker, chosen by the reg helper.
 * Those fallbacks and the config are refreshed whenever the ConfigColorMarkers singleton changes.
 */
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        /// <summary>
        /// Fallback for players the reg helper reports as reg: the first config marker with IsReg
        /// set, or the default config's one.
        /// </summary>
        private ColorMarker regFishColorMarker;
        /// <summary>
        /// Fallback for all other players: the first config marker with IsReg cleared, or the
        /// default config's one.
        /// </summary>
        private ColorMarker regEnemyColorMarker;
        /// <summary>
        /// Stored markers are matched against this list by Id; it is assigned only in
        /// ReloadRegFishMarkers.
        /// </summary>
        private ConfigColorMarkers Config;
        private IRegHelper regFishHelper;
        private ColorMarkersRepository repository;
        private readonly AliasColorMarkersRepository aliasColorMarkersRepository;

        /// <summary>
        /// Loads the saved markers and follows changes of the colour markers config.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarkersProvider(IRegHelper regFishHelper)
        {
            this.regFishHelper = regFishHelper;

            repository = new ColorMarkersRepository();
            // Both repositories are loaded before any lookup so that Get can find markers saved in
            // earlier runs.
            repository.LoadAll();
            aliasColorMarkersRepository = new AliasColorMarkersRepository();
            aliasColorMarkersRepository.LoadAll();

            // Must run before any GetMarker call, since it sets Config and both fallback markers,
            // which GetMarker reads.
            ReloadRegFishMarkers(ConfigColorMarkers.I);
            EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(ConfigOnConfigChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMarker(PlayerAliasKey playerAliasKey, ColorMarker marker)
        {
            if (!playerAliasKey.IsAlias)
            {
                SetMarker(playerAliasKey.SinglePlayer, marker);
                return;
            }

            SetMarker(playerAliasKey.AliasId, marker);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMarker(int aliasId, ColorMarker marker)
        {
            AliasColorMarker savedMarker = new AliasColorMarker {AliasId = aliasId, ColorMarker = marker};
            aliasColorMarkersRepository.Save(savedMarker);

            EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs(aliasId, marker));

            // After the alias marker is saved and announced, the same marker is copied to every
            // player in the alias, so single-player lookups match it; each copy publishes its own
            // ColorMarkerChanged.
            PlayerAlias alias = ZenreVex.Common.MultyEntityExtensions.GetEntity<PlayerAlias>(aliasId);

            // If no PlayerAlias entity exists for the id, only the alias-level marker is saved.
            if (alias != null)
            {
                foreach (NicknameRoom player in alias.Players)
                {
                    SetMarker(player.Nickname.ToNicknameRoom(player.Room), marker);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMarker(NicknameRoom player, ColorMarker marker)
        {
            PlayerColorMarker savedMarker = new PlayerColorMarker {ColorMarker = marker, Player = player};
            repository.Save(savedMarker);

            EventAggregator.GetEvent<ColorMarkerChanged>().Publish(new ColorMarkerChangedEventArgs(player, marker));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarkerResult GetMarker(PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOptionToCheckReg)
        {
            if (!playerAliasKey.IsAlias)
            {
                return GetMarker(playerAliasKey.SinglePlayer, gameTypeOptionToCheckReg);
            }

            return GetMarker(playerAliasKey.AliasId, gameTypeOptionToCheckReg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarkerResult GetMarker(int aliasId, GameTypeOption gameTypeToCheckReg)
        {
            AliasColorMarker res =aliasColorMarkersRepository.Get(aliasId);
            // Matching by Id means a marker deleted from the config is ignored, and an edited one
            // comes back with its current settings. For example, a saved Id 3 with no config
            // marker of Id 3 falls through to the reg check.
            ColorMarker marker = res != null ? Config.ColorMarkers.FirstOrDefault(x => x.Id.Equals(res.ColorMarker.Id)) : null;
                
            if (marker != null)
            {
                return new ColorMarkerResult(marker, false);
            }

            // The flag is false for a user-set marker and true for either reg or enemy fallback.
            return regFishHelper.IsReg(aliasId, gameTypeToCheckReg) ? new ColorMarkerResult(regFishColorMarker, true) : new ColorMarkerResult(regEnemyColorMarker, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg)
        {
            ColorMarker marker = null;
            PlayerColorMarker res = repository.Get(player);

            if (res != null)
            {
                marker = Config.ColorMarkers.FirstOrDefault(x => x.Id.Equals(res.ColorMarker.Id));

                if (marker != null)
                {
                    return new ColorMarkerResult(marker, false);
                }
            }

            // Same fallback as the alias overload, except that the reg check takes nickname and
            // room.
            return regFishHelper.IsReg(player.Nickname, player.Room, gametypeToCheckReg) ? new ColorMarkerResult(regFishColorMarker, true) : new ColorMarkerResult(regEnemyColorMarker, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarker GetMarkerSetByUser(PlayerAliasKey playerAliasKey)
        {
            if (!playerAliasKey.IsAlias)
            {
                return GetMarkerSetByUser(playerAliasKey.SinglePlayer);
            }

            return GetMarkerSetByUser(playerAliasKey.AliasId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarker GetMarkerSetByUser(int aliasId)
        {
            AliasColorMarker marker = aliasColorMarkersRepository.Get(aliasId);

            // Returns the marker exactly as saved, without checking it against the config, or null
            // when nothing was saved for the alias.
            return marker?.ColorMarker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorMarker GetMarkerSetByUser(NicknameRoom player)
        {
            PlayerColorMarker marker = repository.Get(player);

            return marker?.ColorMarker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReloadRegFishMarkers(ConfigColorMarkers config)
        {
            // If the config lacks a reg marker, the default config supplies one; First throws if
            // the default also has none.
            regFishColorMarker = config.ColorMarkers.FirstOrDefault(x => x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => x.IsReg);
            regEnemyColorMarker = config.ColorMarkers.FirstOrDefault(x => !x.IsReg) ?? new ConfigColorMarkers().Default().ColorMarkers.First(x => !x.IsReg);

            Config = config;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigOnConfigChanged(ConfigColorMarkers config)
        {
            // The event argument is ignored and the current singleton is read instead.
            ReloadRegFishMarkers(ConfigColorMarkers.I);
        }
    }
}
