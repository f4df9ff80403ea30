using Common;
using CalsaLia.PokerMasterCore;
using CalsaLiaLive.Traffic;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Hud;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Persisted with protobuf-net. Only members 1 to 3 are written; the members marked ProtoIgnore
    /// are not stored.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPokerMaster : SingleFileObject<ConfigPokerMaster>, IPokerMasterSessionRepository
    {
        /// <summary>
        /// Traffic key bytes per session uuid, one entry per uuid.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<long, byte[]> Keys;

        [ProtoMember(2)]
        public Dictionary<long, string> Heronames;

        [ProtoMember(3)]
        public bool IsRelevantToUser;

        [ProtoIgnore]
        public List<string> SourceIPs;

        #region Read only config properties

        private const double SCREEN_HEIGHT = 720;
        private const double SCREEN_WIDTH = 1280;

        private const double HUD_WIDTH = 612;
        private const double HUD_HEIGHT = 14;
        private const double ANTE_HUD_SHIFT = 22;

        private const double SEAT_1_HUD_X_ST_6_MAX = 1131;
        private const double SEAT_1_HUD_Y_ST_6_MAX = 268;

        private const double SEAT_2_HUD_X_ST_6_MAX = 295;
        private const double SEAT_2_HUD_Y_ST_6_MAX = 464;

        private const double SEAT_3_HUD_X_ST_6_MAX = 195;
        private const double SEAT_3_HUD_Y_ST_6_MAX = 206;

        private const double SEAT_4_HUD_X_ST_6_MAX = 430;

        private const double SEAT_5_HUD_X_ST_6_MAX = 665;

        private const double SEAT_6_HUD_X_ST_6_MAX = 225;

        private const double FIRST_SEAT_X_HD_HUD_ST_2 = 650;

        #endregion

        #region Dynamic config properties

        [ProtoIgnore]
        public Dictionary<int, List<Point>> HudOrigins;

        [ProtoIgnore]
        public string TrafficFilter
        {
            get { return null; }
        }

        #endregion

        private static ConfigPokerMaster _i;

        /// <summary>
        /// Starts with no keys and no heronames. The HUD origins follow the layout used for the
        /// other rooms, one list of seat origins for every table size from 2 to 9.
        /// </summary>
        public ConfigPokerMaster()
        {
            Keys = new Dictionary<long, byte[]>();
            Heronames = new Dictionary<long, string>();
            HudOrigins = Enumerable.Range(2, 8).ToDictionary(tableSize => tableSize,
                tableSize => Enumerable.Range(1, tableSize).Select(seatNmb => HudOriginsProvider.GetOrigin(seatNmb, tableSize)).ToList());
        }

        private static readonly Size DevelopmentScreenSize;
        private static readonly Point FirstSeatHudOriginHdSt2;

        /// <summary>
        /// The first access loads the stored file, and later accesses reuse that instance.
        /// </summary>
        public static ConfigPokerMaster I => _i ?? (_i = new ConfigPokerMaster().Load());

        /// <summary>
        /// Seats are 1-based into the list for the table size. Seat 0 maps to one fixed origin for
        /// every size. Throws when the size has no entry or the seat is above the size.
        /// </summary>
        public Point GetHudOrigin(int tableSize, int seatNmb)
        {
            if (!this.HudOrigins.ContainsKey(tableSize))
            {
                throw new InvalidOperationException($"Hud origin options not found for table size \"{tableSize}\"");
            }

            if (seatNmb <= tableSize)
            {
                if (seatNmb != 0)
                {
                    return this.HudOrigins[tableSize][seatNmb - 1];
                }

                return FirstSeatHudOriginHdSt2;
            }

            throw new InvalidOperationException($"Invalid seatNmb = {seatNmb} for table size = {tableSize}");
        }

        /// <summary>
        /// Overwrites any key already held for the uuid, then saves the whole file.
        /// </summary>
        public void SaveKey(long uuid, TrafficKey key)
        {
            Keys.AddOrSet(uuid, key.KeyBytes);
            Save();
        }

        public IEnumerable<KeyValuePair<long, TrafficKey>> LoadKeys()
        {

            // Lazy iteration over the live dictionary, so adding to Keys while this is being
            // enumerated makes the enumeration throw.
            foreach (var item in Keys)
            {
                yield return new KeyValuePair<long, TrafficKey>(item.Key, new TrafficKey { KeyBytes = item.Value });
            }
        }

        public void SaveHeroname(long uuid, string heroname)
        {
            Heronames.AddOrSet(uuid, heroname);
            Save();
        }

        public IEnumerable<KeyValuePair<long, string>> LoadHeronames()
        {
            // Returns the stored dictionary itself, not a copy.
            return Heronames;
        }

        static ConfigPokerMaster()
        {
            DevelopmentScreenSize = new Size(SCREEN_HEIGHT, SCREEN_WIDTH);

            // Seat 0 origin, given in pixels of the development screen.
            FirstSeatHudOriginHdSt2 = new Point(630, 53).Divide(DevelopmentScreenSize);
        }
    }
}
