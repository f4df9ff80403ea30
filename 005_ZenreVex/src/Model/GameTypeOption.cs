using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A game type of the config (for example "NL Cash 3-10 max"): which hands belong to it
    /// (GameType), the HUD and popup profiles used for it, and how it tells regulars from fish.
    /// Stats are kept per game type, under Id. Two options are equal when their ids are.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class GameTypeOption : IEquatable<GameTypeOption>
    {
        /// <summary>
        /// Game type of hands that fit none of the config.
        /// </summary>
        public static readonly GameTypeOption Unrecognized = new GameTypeOption { Id = 0, Name = "Unrecognized", GameType = GameType.Empty };

        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public GameType GameType = new GameType();

        [ProtoMember(4)]
        public int HudProfileId;

        [ProtoMember(5)]
        public int PopupProfileId;

        [ProtoMember(6)]
        public FishRegOption FishRegOption = new FishRegOption();

        public GameTypeOption()
        {
        }

        /// <summary>
        /// The profiles are given by name and looked up among the stored ones; a name not found
        /// leaves the id 0. A null fishRegOption keeps the default one.
        /// </summary>
        public GameTypeOption(int id, string name, GameType gameType, string hudProfileName, string popupProfileName, FishRegOption fishRegOption)
        {
            Id = id;
            Name = name;
            GameType = gameType;
            HudProfileId = Workflow.Get<Repository<HudProfile>>().GetByName(hudProfileName)?.Id ?? 0;
            PopupProfileId = Workflow.Get<Repository<PopupProfile>>().GetByName(popupProfileName)?.Id ?? 0;
            if (fishRegOption != null)
                FishRegOption = fishRegOption;
        }

        public PopupProfile PopupProfile => PopupProfileId.GetEntity<PopupProfile>();

        public bool Equals(GameTypeOption other)
        {
            return !ReferenceEquals(other, null) && other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GameTypeOption);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
