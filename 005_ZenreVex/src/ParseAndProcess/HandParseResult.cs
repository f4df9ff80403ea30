/*
 * Holds what a parser extracts from one hand history: the raw text, the room and game settings,
 * the players, and an ordered list of streets with their actions. Parsers fill it through the
 * setters and by appending streets one after another with AddNextStreet or AddStreet. A board
 * given as two characters is added onto the last stored street's board, so streets must be added
 * in play order. Lookup helpers then find players, streets and actions by nickname or street.
 * CheckPlanetConverter and SubstitutePlayerNickname rewrite fields after parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess.Fluent;
// ReSharper disable All

namespace ZenreVex.ParseAndProcess
{
    public class HandParseResult
    {
        private StringBuilder _hh;
        private Rooms _room;
        private DateTime? _datePlayed;
        private long _gameNumber;
        private double? _bbAmount;
        private double? _sbAmount;
        private double? _ante;
        private double? _bigBetAmount;
        private double? _smallBetAmount;
        private double? _straddle;
        private Currencies? _currency;
        private int? _tableSize;
        private string _tableName;
        private string _heroName;
        private bool? _isTourney;
        private bool? _isOmaha;
        private bool? _isLimit;
        private bool? _isZoom;
        private bool? _isCap;
        private bool? _isPotLimit;
        private int? _buttonSeatNmb;
        /// <summary>
        /// Public field with no accessor that defaults to false; nothing in this class reads or
        /// writes it.
        /// </summary>
        public bool BBPosterFoundPacificProxy = false;
        private TournamentInfoParsed _tournamentInfo;
        private int? _tableNumber;
        private double? _rake;
        private string _runItTwiceFirstBoard;
        private string _runItTwiceSecondBoard;
        private Streets _runItTwiceStreet;
        private bool? _isAnonimousTable;
        private bool? _containsRunItTwice;
        private bool? _potWonIncludesReturnedBet;
        public string ClientVersion;
        private HhConverters? _converter;
        /// <summary>
        /// Room whose text format the hand is written in; it starts equal to _room and stays put
        /// when CheckPlanetConverter changes Room, so the two can differ afterwards.
        /// </summary>
        private Rooms _hhFormatRoom;
        public List<PlayerParsedData> PlayersParseData = new List<PlayerParsedData>();
        public List<StreetParsedData> StreetsParseData = new List<StreetParsedData>();

        /// <summary>
        /// The text format is taken to be the room's own until a parser finds otherwise.
        /// </summary>
        public HandParseResult(Rooms room, StringBuilder hh)
        {
            _room = room;
            _hhFormatRoom = room;
            _hh = hh;
        }

        public StringBuilder Hh { get => _hh; set => _hh = value; }
        public Rooms Room { get => _room; set => _room = value; }
        public DateTime? DatePlayed { get => _datePlayed; set => _datePlayed = value; }
        public long GameNumber { get => _gameNumber; set => _gameNumber = value; }
        public double? BBAmount { get => _bbAmount; set => _bbAmount = value; }
        public double? SBAmount { get => _sbAmount; set => _sbAmount = value; }
        public double? Ante { get => _ante; set => _ante = value; }
        public double? BigBetAmount { get => _bigBetAmount; set => _bigBetAmount = value; }
        public double? SmallBetAmount { get => _smallBetAmount; set => _smallBetAmount = value; }
        public double? Straddle { get => _straddle; set => _straddle = value; }
        /// <summary>
        /// A null Straddle makes the comparison false, and so does any amount of 0.01 or less, so
        /// both count as no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0.01;
        public Currencies? Currency { get => _currency; set => _currency = value; }
        public int? TableSize { get => _tableSize; set => _tableSize = value; }
        public string TableName { get => _tableName; set => _tableName = value; }
        public string HeroName { get => _heroName; set => _heroName = value; }
        public bool? IsTourney { get => _isTourney; set => _isTourney = value; }
        /// <summary>
        /// An unknown tournament flag (null) is treated as cash.
        /// </summary>
        public bool IsCash => IsTourney.GetValueOrDefault() == false;
        public bool? IsOmaha { get => _isOmaha; set => _isOmaha = value; }
        public bool? IsLimit { get => _isLimit; set => _isLimit = value; }
        public bool? IsZoom { get => _isZoom; set => _isZoom = value; }
        public bool? IsCap { get => _isCap; set => _isCap = value; }
        public bool? IsPotLimit { get => _isPotLimit; set => _isPotLimit = value; }
        public int? ButtonSeatNmb { get => _buttonSeatNmb; set => _buttonSeatNmb = value; }

        public bool? IsAnonimousTable { get => _isAnonimousTable; set => _isAnonimousTable = value; }
        public bool? ContainsRunItTwice { get => _containsRunItTwice; set => _containsRunItTwice = value; }
        public string RunItTwiceFirstBoard { get => _runItTwiceFirstBoard; set => _runItTwiceFirstBoard = value; }
        public string RunItTwiceSecondBoard { get => _runItTwiceSecondBoard; set => _runItTwiceSecondBoard = value; }
        public Streets RunItTwiceStreet { get => _runItTwiceStreet; set => _runItTwiceStreet = value; }
        /// <summary>
        /// An unset game type counts as Hold'em, just as an explicit false does.
        /// </summary>
        public bool IsHoldem => IsOmaha == false || IsOmaha == null;

        public HhConverters? Converter { get => _converter; set => _converter = value; }
        public Rooms HhFormatRoom { get => _hhFormatRoom; set => _hhFormatRoom = value; }
        /// <summary>
        /// Created on first read, so the getter returns an instance even when the field is null,
        /// including after null was assigned.
        /// </summary>
        public TournamentInfoParsed TournamentInfo { get => _tournamentInfo ?? (_tournamentInfo = new TournamentInfoParsed()); set => _tournamentInfo = value; }
        public int? TableNumber { get => _tableNumber; set => _tableNumber = value; }
        public double? Rake { get => _rake; set => _rake = value; }
        /// <summary>
        /// this will be null for rooms/HH versions that does not report it (e.g. Pokerstars)
        /// </summary>
        public bool? PotWonIncludesReturnedBet { get => _potWonIncludesReturnedBet; set => _potWonIncludesReturnedBet = value; }

        public PlayerParsedData GetPlayerData(string nickname)
        {
            // Exact string match, and the first match wins if nicknames repeat; returns null when
            // no player matches.
            return PlayersParseData.FirstOrDefault(x => x.Nickname == nickname);
        }

        public IEnumerable<ActionParsedData> GetPlayerActions(string nickname, Streets street)
        {
            // Joins the actions of every street entry with this street type, in list order, and
            // then filters them by nickname; the query runs lazily, so it sees streets and actions
            // added after the call.
            return StreetsParseData
                .Where(x => x.Street == street)
                .SelectMany(x => x.Actions)
                .Where(x => x.Nickname == nickname);
        }

        public StreetParsedData GetStreetData(Streets street)
        {
            return StreetsParseData.FirstOrDefault(x => x.Street == street);
        }

        /// <summary>
        /// This is for RIT/Run It Twice.
        /// It might break when diversive boards happen across 3 streets.
        /// </summary>
        /// <param name="runItTwiceStreet"></param>
        public void FillRunItTwiceStreets(Streets runItTwiceStreet)
        {
            // Adds one entry with no board and no actions for each street that EnumerateStreets
            // yields and that ranks after runItTwiceStreet in the enum order, e.g. the streets
            // after the flop when the board ran twice from the flop.
            var remainingStreets = StreetsHelper.EnumerateStreets().Where(x => x > runItTwiceStreet);
            foreach (var remainingStreet in remainingStreets)
            {
                StreetsParseData.Add(new StreetParsedData(remainingStreet, null, null));
            }
        }

        public StreetParsedData AddNextStreet(string streetBoardCards, List<ActionParsedData> actions = null)
        {
            var lastStreet = StreetsParseData.LastOrDefault();
            // With no streets yet, the default (first) Streets value is used; otherwise it is the
            // street after the last one added.
            var currentStreetType = lastStreet?.Street.NextStreet() ?? default;
            // Two characters mean one new card, which is appended to the previous board, e.g.
            // "AhKd7c" plus "2s" gives "AhKd7c2s". The combined string is longer than two, so
            // AddStreet does not append it a second time.
            return AddStreet(currentStreetType, streetBoardCards.Length == 2 ? StreetsParseData.Last().Board + streetBoardCards : streetBoardCards, actions);
        }

        public StreetParsedData AddStreet(Streets street, string streetBoardCards, List<ActionParsedData> actions)
        {
            // Same card rule as AddNextStreet, but the caller picks the street: a two-character
            // string is appended to the last street's board, and anything else is stored as the
            // full board.
            var data = new StreetParsedData(street, streetBoardCards.Length == 2 ? StreetsParseData.Last().Board + streetBoardCards : streetBoardCards, actions);
            StreetsParseData.Add(data);
            return data;
        }

        /// <summary>
        /// Every action of the hand, street by street in list order.
        /// </summary>
        public IEnumerable<ActionParsedData> Actions() => StreetsParseData.SelectMany(x => x.Actions);
         
        /// <summary>
        /// Returns null rather than an empty sequence when no entry exists for the street.
        /// </summary>
        public IEnumerable<ActionParsedData> Actions(Streets street) => StreetsParseData.FirstOrDefault(x => x.Street == street)?.Actions;

        public void CheckPlanetConverter()
        {
            // Reads the source room from the table name. Only when a room is found are Room and
            // Converter changed; HhFormatRoom keeps the format the text is actually in.
            var room = PlanetConverterHelper.ReadRoomConvertedFrom(TableName);
            if (room.HasValue)
            {
                Room = room.Value;
                Converter = HhConverters.PlanetConverter;
            }
        }

        public void FillBlinds(LimitHoldemBlinds blinds)
        {
            SBAmount = blinds.SbAmount;
            BBAmount = blinds.BbAmount;
            BigBetAmount = blinds.BigBetAmount;
            // The small bet is set from the big blind amount, as in limit games, where the small
            // bet equals the big blind.
            SmallBetAmount = blinds.BbAmount;
        }

        /// <summary>
        /// This is here to account for Anonimity feature.
        /// </summary>
        /// <param name="oldNickname"></param>
        /// <param name="newNickname"></param>
        public void SubstitutePlayerNickname(string oldNickname, string newNickname)
        {
            // First throws when no player has oldNickname, and only the first matching player is
            // renamed; every action with the old nickname on any street is then renamed too.
            PlayersParseData.First(x => x.Nickname == oldNickname).Nickname = newNickname;
            Actions().Where(x => x.Nickname == oldNickname).ForEach(x => x.Nickname = newNickname);
        }
    }
}
