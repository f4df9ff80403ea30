using System;
using System.Linq;
using System.Text;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the current hand of a table from the dynamic messages one side software sends for
    /// it. The messages of a game number are hand history text: a HandHistory message holds the
    /// whole history so far, the other messages add their lines to it. The hand is returned parsed
    /// but not processed. Hero name and table title data, which dynamic histories lack, are taken
    /// from the room's hero name provider and from the table window's title.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly ITableTitleDataHelper _tableTitleDataHelper;
        private readonly IVerifyTableTitle _verifyTableTitle;
        private readonly object _lock = new object();

        private long _gameNumber;
        private StringBuilder _handHistory = new StringBuilder();
        private TableTitleData _titleData;

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle ?? new VerifyTableTitleAlwaysTrue();
        }

        public Hand GetHand(DynamicMessagesSequence msg)
        {
            if (msg == null)
                throw new ArgumentNullException(nameof(msg));

            lock (_lock)
            {
                if (msg.GameNumber != _gameNumber)
                {
                    _gameNumber = msg.GameNumber;
                    _handHistory = new StringBuilder();
                    _titleData = null;
                }

                foreach (var message in msg.Messages)
                {
                    if (string.IsNullOrEmpty(message.OriginalMessage))
                        continue;

                    if (message.Type == DynamicMessageTypes.HandHistory)
                        _handHistory = new StringBuilder(message.OriginalMessage);
                    else
                        _handHistory.AppendLine(message.OriginalMessage.TrimEnd('\r', '\n'));
                }

                // A side software that serves several rooms leaves the format to be found in the
                // text.
                var hand = Hand.FromHandHistoryUnprocessed(new StringBuilder(_handHistory.ToString()),
                    _room == Rooms.Unknown || _room == Rooms.Unrecognized ? (Rooms?)null : _room);
                hand.TableHwnd = msg.TableHwnd;
                hand.IsDynamic = true;
                hand.IsPartial = msg.FirstMessage.Type != DynamicMessageTypes.HandHistory;
                hand.DynamicMessage = msg;
                hand.SideSoftware = _sideSoftware;
                hand.IsInInitialState = !hand.GetAllActions().Any();

                // Dynamic histories carry no hero, so the provider picks one of the seated players.
                if (hand.Heroname == null && _heronameProvider != null)
                    hand.Heroname = GetHeroname(hand);

                var titleData = GetTitleData(msg.TableHwnd);
                if (titleData != null && !titleData.IsOutOfLicenseLimits)
                    DynamicParseHelper.ReadTitleData(hand, titleData);

                return hand;
            }
        }

        private string GetHeroname(Hand hand)
        {
            try
            {
                return _heronameProvider.GetHeroname(hand.Room, hand.Players.Select(x => x.Nickname).ToList());
            }
            catch (InvalidOperationException)
            {
                // The provider serves another room than the hand's.
                return null;
            }
        }

        /// <summary>
        /// The title of the table window is read once per game number.
        /// </summary>
        private TableTitleData GetTitleData(IntPtr tableHwnd)
        {
            if (_tableTitleDataHelper == null || tableHwnd == IntPtr.Zero)
                return null;

            if (_titleData == null)
            {
                var title = new TableTitleReader().ReadTitleUntilVerified(() => WinApiHelper.GetWindowTitle(tableHwnd), _verifyTableTitle);
                if (string.IsNullOrWhiteSpace(title))
                    return null;

                try
                {
                    _titleData = _tableTitleDataHelper.GetData(title);
                }
                catch (Exception e)
                {
                    LogSessions.Hud.LogExceptionUnique($"in HandFromMessageManager.GetTitleData for \"{title}\"", e);
                }
            }

            return _titleData;
        }
    }
}
