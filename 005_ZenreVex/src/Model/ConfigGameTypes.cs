using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using Microsoft.ApplicationInsights;
using ProtoBuf;

namespace ZenreVex.Model {
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(Config.ConfigGameTypesViewModel))]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>, IHasDefault<ConfigGameTypes> {
        /// <summary>
        /// Cached instance behind I; it stays null until the first get, and the setter can replace
        /// it.
        /// </summary>
        private static ConfigGameTypes map;

        /// <summary>
        /// The ProtoMember tag numbers fix the wire layout of saved files, so changing or reusing a
        /// tag stops existing files from reading back into the same fields.
        /// </summary>
        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes;

        [ProtoMember(2)]
        public bool RequiresProfilesDialog;

        [ProtoMember(3)]
        public ExpirableList<GameTypeOption> PreviousGameTypesInPopup;

        [ProtoMember(4)]
        public ExpirableList<GameTypeOption> PreviousGameTypesInHud;

        public static ConfigGameTypes I {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (map != null) {
                    return map;
                }

                // Loading happens only on the first access; every later get returns the cached
                // object, even one assigned through the setter.
                map = new ConfigGameTypes().Load();
                // IsMapValid writes a warning to the main log when an option has id 0 or shares
                // its id with another option.
                if (IsMapValid(map)) {
                    return map;
                }

                map.Save();

                return map;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                map = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption FindGameType(int gameTypeOptionId) {
            // Returns null when no option has this id; the two methods below throw instead.
            return GameTypes.FirstOrDefault(x => x.Id == gameTypeOptionId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption GetGameType(int gameTypeOptionId) {
            GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.Id == gameTypeOptionId);
            if (gameTypeOption == null) {
                // Throws InvalidOperationException when no option matches; GetGameTypeOrThrow does
                // the same through FindGameType with a different message.
                throw new InvalidOperationException("No gametype with id = " + gameTypeOptionId);
            }

            return gameTypeOption;
        }

        public IEnumerable<GameTypeOption> CashGameTypes {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // A deferred query over the live list, so each enumeration reflects the options as
                // they are at that moment.
                return GameTypes.Where(x => x.GameType.IsCash);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption GetGameTypeOrThrow(int gameTypeOptionId) {
            GameTypeOption gameType = FindGameType(gameTypeOptionId);
            if (gameType == null) {
                throw new InvalidOperationException(string.Format("Gametype with id = {0} not found", gameTypeOptionId));
            }

            return gameType;
        }

        public GameTypeOption FirstGameType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Null when the list is empty.
                return GameTypes.FirstOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<GameTypeOption> GetSubtypes(GameTypeOption gameTypeOption) {
            // Returns the other options whose game type is a subtype of the given option's game
            // type; the given option itself is excluded through NotEqual.
            return GameTypes.NotEqual(gameTypeOption).Where(x => x.GameType.IsSubtypeOf(gameTypeOption.GameType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<GameType> GetParentGametypes(GameType gameType) {
            // The reverse direction: collects the game types of all options that the given game
            // type is a subtype of, leaving out an equal game type.
            return GameTypes.Select(x => x.GameType).NotEqual(gameType).Where(gameType.IsSubtypeOf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsGameTypeIdValid(int id) {
            return GameTypes.Any(x => x.Id == id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPopupProfileId(GameType gameType) {
            // Matches by GameType equality rather than by id, so when two options carry equal game
            // types the earlier one in the list decides.
            GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
            if (gameTypeOption == null) {
                // Zero is the answer for a game type that has no option; GetHudProfileId below
                // follows the same rule for the HUD profile id.
                return 0;
            }

            return gameTypeOption.PopupProfileId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHudProfileId(GameType gameType) {
            GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
            if (gameTypeOption == null) {
                return 0;
            }

            return gameTypeOption.HudProfileId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption NewGameTypeOptionUniqueId() {
            // The new option gets an id not already used by any existing option, but it is not
            // added to GameTypes; the caller must add it.
            return new GameTypeOption {Id = IdHelper.GenerateUniqueShortId(GameTypes.ToList(x => x.Id))};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRequiresPopupDialog(bool value) {
            // Returning early on an unchanged value avoids writing the config file when nothing
            // changed.
            if (RequiresProfilesDialog == value) {
                return;
            }

            RequiresProfilesDialog = value;

            Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsMapValid(ConfigGameTypes config) {
            bool valid = false;
            // Stops at the first option that has id 0 or whose id also appears on another option;
            // only then is the warning logged.
            foreach (GameTypeOption gameTypeOption in config.GameTypes) {
                if (gameTypeOption.Id == 0) {
                    valid = true;
                    break;
                }

                if (!config.GameTypes.NotEqual(gameTypeOption).Any(x => x.Id == gameTypeOption.Id)) {
                    continue;
                }

                valid = true;
                break;
            }

            if (valid) {
                ((Session) LogSessions.Main).LogWarning(
                    "Game Types config is corrupted. Reset Config - Game Types is required. Otherwise stats will not be built correctly.");
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigGameTypes Default() {
            // Options 1 to 3 use 3 to 10 players in hand, their HU counterparts 5 to 8 use exactly
            // 2, and Omaha Tourney (11) sets no player range. Limit 3-10 max is the only option
            // given explicit FishRegOption ranges; the HU options get a default FishRegOption and
            // the others pass null.
            return new ConfigGameTypes {
                GameTypes = new List<GameTypeOption> {
                    new GameTypeOption(1, "NL Cash 3-10 max", new GameType {PlayersInHandRange = new Range(3, 10)}, "default", "default", null),
                    new GameTypeOption(2, "Tourney 3-10 max", new GameType {IsTourney = true, IsCash = false, PlayersInHandRange = new Range(3, 10)}, "default", "default", null),
                    new GameTypeOption(3, "Cap 3-10 max", new GameType {IsCap = true, IsNoLimitOrPotLimit = false, PlayersInHandRange = new Range(3, 10)}, "default", "default", null),
                    new GameTypeOption(4, "Limit 3-10 max", new GameType {IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(3, 10)}, "default", "default",
                        new FishRegOption {LimpRange = new Range(0, 2), VpipRange = new Range(20, 40), PfrRange = new Range(15, 30), VpipPfrDifference = new Range(0, 15)}),
                    new GameTypeOption(5, "NL Cash HU", new GameType {PlayersInHandRange = new Range(2, 2)}, "default", "default", new FishRegOption()),
                    new GameTypeOption(6, "Tourney HU", new GameType {IsTourney = true, IsCash = false, PlayersInHandRange = new Range(2, 2)}, "default", "default", new FishRegOption()),
                    new GameTypeOption(7, "Cap HU", new GameType {IsCap = true, IsNoLimitOrPotLimit = false, PlayersInHandRange = new Range(2, 2)}, "default", "default", new FishRegOption()),
                    new GameTypeOption(8, "Limit HU", new GameType {IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(2, 2)}, "default", "default", new FishRegOption()),
                    new GameTypeOption(9, "Omaha Cash 3-10 max", new GameType {IsOmaha = true, IsHoldem = false, PlayersInHandRange = new Range(3, 10)}, "default", "default", null),
                    new GameTypeOption(10, "Omaha Cash HU", new GameType {IsOmaha = true, IsHoldem = false, PlayersInHandRange = new Range(2, 2)}, "default", "default", null),
                    new GameTypeOption(11, "Omaha Tourney", new GameType {IsOmaha = true, IsHoldem = false, IsTourney = true, IsCash = false}, "default", "default", null)
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileDeleted(PopupProfile x) {
            // Sets RequiresProfilesDialog to true when no game type points at this popup profile's
            // id, and to false otherwise, saving only on change.
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileAdded(PopupProfile x) {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileCloned(MultiEntityClonedEventArgs<PopupProfile> x) {
            // For a clone, the check uses the id of the new copy, not of the source profile.
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Clon.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudProfileDeleted(HudProfile x) {
            // The HUD handlers update the same RequiresProfilesDialog flag, comparing against
            // HudProfileId instead of PopupProfileId.
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.HudProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudProfileAdded(HudProfile x) {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.HudProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudProfileCloned(MultiEntityClonedEventArgs<HudProfile> x) {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Clon.Id == y.HudProfileId));
        }
    }
}
