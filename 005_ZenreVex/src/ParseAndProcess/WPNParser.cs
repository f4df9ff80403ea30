/*
 * Parses a Winning Poker Network hand history, given as separate lines, into structured hand data,
 * with a full parse and a lighter one. Parse walks the lines in a fixed order: header date, game
 * number and blinds, then the table or tournament line, button seat, seats, blind and ante posts,
 * preflop and street actions, rake, and finally the per-player summary. A WPNStrokesReader cursor
 * is shared by every step, so each read starts where the previous one stopped. LightParse reads
 * only enough to find the players, their first actions and the small blind poster. Both methods
 * use the private ReadPlayerOnSeat and ReadAction helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Omaha;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.ParseAndProcess
{
    public class WPNParser : IHHParser
    {
        /// <summary>
        /// Accepts a history only when its first line starts with "Game started at:" and its last
        /// non-blank line starts with "Game ended at".
        /// </summary>
        public bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            return strokes[0].StartsWith("Game started at:") && strokes.Last(x => !string.IsNullOrWhiteSpace(x)).StartsWith("Game ended at");
        }

        /// <summary>
        /// The parser keeps no instance state, so a fresh instance is a full copy.
        /// </summary>
        public IHHParser Clone()
        {
            return new WPNParser();
        }

        #region Parse WPN
        //Hand: 483465 | Holdem No Limit ($0.02/$0.02 USD) 
        private static readonly string[] dateTimeFormats = {
            "yyyy/MM/dd H:mm:ss",
            "yyyy/M/d H:m:s",
        };

        public HandParseResult Parse(StringBuilder hh, IList<string> strokesArray)
        {
            // The returned result is filled step by step as the shared reader advances through the
            // lines.
            HandParseResult result = new HandParseResult(Rooms.WinningPokerNetwork, hh);
                

            WPNStrokesReader strokes = new WPNStrokesReader(strokesArray, result);

            // Skipping 17 characters passes "Game started at: " (16 characters plus a space) to
            // reach the timestamp, which must match one of dateTimeFormats.
            result.DatePlayed = strokes.Current.Skip(17).ReadDateTime(dateTimeFormats);
            // The second line holds the game number after a fixed 9-character prefix, and its text
            // marks capped and Omaha games.
            strokes.Next()
                .Skip(9).ReadGameNumber()
                .On("(Cap)", r=> result.IsCap = true)
                .On("Omaha", r => result.IsOmaha = true);

            strokes.Current
                .ReadSBAmount()
                .ReadBBAmount();

            // A line without ", Table" (checked from the second character on) is treated as a cash
            // table; otherwise the hand is a tournament.
            if (!(strokes.Current.Skip(1).ContainsNext(", Table")))
            {
                // The cash table name is everything before the last '(', which opens the buy-in
                // part as in the example below.
                result.TableName = strokes.Current.ReadUntil(strokes.CurrentStroke.LastIndexOf('('));
                if (strokes.Current.ContainsNext("-max"))
                {
                    //6 max stars-con T1-T0502-14 ng (282.5 USD);
                    strokes.Current.SkipTo(strokes.Current.Stroke.LastIndexOf("-max", StringComparison.InvariantCulture)).MoveBack(2).ReadTableSize();
                }
            }
            else
            {
                result.IsTourney = true;
                result.TournamentInfo = new TournamentInfoParsed();

                // Tournament tags on the same line: "Jackpot Poker" marks a spin-and-go, "Hyper
                // Turbo" sets super-turbo speed, and "-Max" reads the table size starting six
                // characters back.
                strokes.Current.On("Jackpot Poker", a=> result.TournamentInfo.IsSpinNGo = true)
                        .On("Hyper Turbo", a => result.TournamentInfo.SpeedType = TournamentSpeedTypes.SuperTurbo)
                        .On("-Max", r => r.MoveBack(6).ReadTableSize());

                // A '$' marks a tournament with a dollar buy-in; the name is read up to ", ", then
                // the reader steps back by the name's length so the buy-in can be read from the
                // same text.
                if (strokes.Current.Next('$'))
                {
                    result.TableName = strokes.Current.ReadUntil(", ");
                    strokes.Current.MoveBack(result.TableName.Length);

                    strokes.Current.Skip(1).ReadBuyin();
                    // A buy-in above 500, or text such as "500 GTD" matching the buy-in just read,
                    // is taken as a guarantee rather than a buy-in, so the buy-in is cleared.
                    if (result.TournamentInfo.BuyIn > 500 || strokes.CurrentStroke.Contains($"{result.TournamentInfo.BuyIn} GTD"))
                    {
                        //Gtd tourneys - $5/3.5/1.5 GTD $500
                        result.TournamentInfo.BuyIn = null;
                    }
                    result.TournamentInfo.Currency = Currencies.Dollar;
                    strokes.Current.SkipAfter("Table ").ReadTableNumber();
                }
                else
                {
                    // Without '$', only the table name (up to ',') and the number after ", Table "
                    // are read.
                    strokes.Current.ReadTableNameUntil(',').Skip(", Table ".Length).ReadTableNumber();
                }
            }

            // The button seat number follows a fixed 5-character prefix on the next line.
            strokes.Next()
                .Skip(5)
                .ReadButtonSeatNumber();

            // Each following line starting with "Seat " becomes one player, and binding them lets
            // later lines be matched to these players.
            result.PlayersParseData = strokes.NextStartedWith("Seat ").Select(x => ReadPlayerOnSeat(x)).ToList();
            strokes.BindPlayers(result.PlayersParseData);

            List<Card> heroPocketCards = new List<Card>();

            Boolean sbPosterFound = false;
            Boolean bbPosterFound = false;
            Boolean straddlePosterFound = false;
            // Scans the blind and ante lines. The big blind is only recognized after the small
            // blind, an ante keeps the largest value seen, and a straddle is recorded as twice the
            // big blind (0.02 becomes 0.04).
            foreach (PlayerStrokeReader playerStroke in strokes.PlayersStrokesUntilEnd())
            {
                if (!sbPosterFound)
                    playerStroke.Reader
                        .On("ante", r => r.Skip(2).ReadDouble(x =>
                        {
                            if (result.Ante == null || x > result.Ante)
                                result.Ante = x;
                        }));

                if (!sbPosterFound)
                    playerStroke.Reader
                        .On("small", r =>
                        {
                            sbPosterFound = true;
                            playerStroke.Player.PostedSmallBlind = true;
                        });

                if (!bbPosterFound & sbPosterFound)
                    playerStroke.Reader
                        .On("big", delegate
                        {
                            bbPosterFound = true;
                            playerStroke.Player.PostedBigBlind = true;
                        });

                if (!straddlePosterFound)
                    playerStroke.Reader
                        .On(" straddle ", delegate
                        {
                            straddlePosterFound = true;
                            playerStroke.Player.PostedStraddle = true;

                            result.Straddle = 2 * result.BBAmount;
                        });

                // Once the big blind is found, an extra "posts" is classed by amount. With blinds
                // 0.01/0.02, posting 0.02 is a big blind out of queue, 0.01 a small blind, and
                // 0.03 both. With the header example $0.02/$0.02, a 0.02 post matches the big
                // blind check first.
                if (bbPosterFound)
                    playerStroke.Reader
                        .On("posts", delegate(Parsers.StringReader r)
                        {
                            double amount = r.Skip(2).ReadDouble();
                            if (amount.IsAlmostEqual(result.BBAmount.Value, 1e-06))
                                playerStroke.Player.PostedBigBlindOutOfQueue = true;
                            else if (amount.IsAlmostEqual(result.SBAmount ?? 0d, 1e-06))
                                playerStroke.Player.PostedSmallBlindOutOfQueue = true;
                            else if (amount.IsAlmostEqual(result.BBAmount.Value + result.SBAmount.Value, 1e-06))
                            {
                                playerStroke.Player.PostedBigBlindOutOfQueue = true;
                                playerStroke.Player.PostedSmallBlindOutOfQueue = true;
                            }
                        })
                        .On("received card: [", delegate (Parsers.StringReader r)
                        {
                            // Only the hero's dealt cards appear as "received card", so the first
                            // such line also names the hero; a card that cannot be read is
                            // ignored.
                            Card nextCard = playerStroke.Reader.ReadCardTenAsDigit();
                            if (nextCard == null)
                                return;

                            heroPocketCards.Add(nextCard);
                            playerStroke.Player.IsHero = true;
                            result.HeroName = playerStroke.Player.Nickname;
                        });


                // The first real action ends the blind scan, and the reader is rewound so the
                // action loop below reads that line again. The exception is an all-in while the
                // big blind amount is still unknown, which is taken as the big blind post.
                if (playerStroke.Skip(1).Reader.Next("folds") || playerStroke.Reader.Next("raises") || playerStroke.Reader.Next("calls") || playerStroke.Reader.Next("checks")
                    || playerStroke.Reader.Next("allin") || playerStroke.Reader.Next("caps"))
                {
                    // we dont know who is the other blind have to check
                    if (result.BBAmount == null && playerStroke.Reader.Next("allin"))
                    {
                        bbPosterFound = true;
                        playerStroke.Player.PostedBigBlind = true;
                    }
                    else
                    { playerStroke.Reader.ReturnOnStart(); break; }
                }
            }

            // Hero cards are kept only when at least two were read; they are built as Hold'em or
            // Omaha pocket cards by game type.
            if (heroPocketCards.Count >= 2)
            {
                result.PlayersParseData.First(x => x.IsHero).PocketCards = result.IsHoldem ? (IPocketCards)new PocketCardsHoldem(heroPocketCards) : PocketCardsOmaha.FromCards(heroPocketCards);
            }

            StreetParsedData streetData = new StreetParsedData { Street = Streets.Preflop };
            result.StreetsParseData.Add(streetData);

            // An uncalled bet line gives its amount, then the player name 14 characters further
            // on, and the amount is stored as that player's returned bet.
            strokes.OnStartsWith("Uncalled bet", delegate (StrokesReader r)
            {
                r.Current.Skip("Uncalled bet ".Length).ReadDouble(delegate (double amount)
                {
                    PlayerParsedData player = r.Current.Skip(14).ReadPlayer(strokes.PlayersSorted);
                    if (player != null)
                        player.ReturnedBet = amount;
                });
            });

            // The handlers are nested, so the turn is only looked for inside the flop handler and
            // the river inside the turn handler. Each board is normalized by dropping spaces and
            // turning "10" into "T", e.g. "10h 9d 2c" becomes "Th9d2c", and streetData moves to
            // the newest street.
            strokes.OnStartsWith("*** F", delegate(StrokesReader r)
            {
                streetData = result.AddNextStreet(r.Current.Skip(15).ReadUntil(']').Remove(" ").Replace("10", "T"));
                strokes.OnStartsWith("*** T", delegate(StrokesReader r1)
                {
                    streetData = result.AddNextStreet(r1.Current.Skip(15).SkipAfter('[').ReadUntil(']').Remove(" ").Replace("10", "T"));
                    strokes.OnStartsWith("*** R", delegate(StrokesReader r2)
                    {
                        streetData = result.AddNextStreet(r2.Current.Skip(16).SkipAfter('[').ReadUntil(']').Remove(" ").Replace("10", "T"));
                    });
                });
            });

            // Actions are read up to the "----" separator line and added to whichever street
            // streetData currently points at.
            foreach (ActionStrokeReader actionStroke in strokes.ActionStrokesUntil(x => x.Next("----")))
            {
                ActionParsedData actionData = ReadAction(actionStroke);                

                // An action is kept only if it is an all-in, a cap, or has a recognized type.
                if (actionData != null && ((actionData.IsAllin != null && actionData.IsAllin.Value == true) || actionData.Type != null || (actionData.IsCapped != null && actionData.IsCapped.Value == true)))                    
                    streetData.AddAction(actionData);
            }

            // Example:   Rake 0.00 (0.00 in Jackpot), note that rake can be "$0.30(Ticket to $15 Jackpot)
            strokes.Next().Skip("Rake ".Length).SkipAfter(' ').ReadRakeAfter(' ');

            Boolean gotCollect = false;
            // In the summary lines, bracketed cards become the player's shown pocket cards,
            // normalized the same way as the board.
            foreach (PlayerStrokeReader playerStroke in strokes.PlayersStrokesUntilEnd())
            {
                playerStroke.Reader
                    .On('[', delegate (Parsers.StringReader r)
                    {
                        playerStroke.Player.PocketCards = r.ReadUntil(']').Remove(" ").Replace("10", "T").TryParsePocketCards();
                    });

                playerStroke.ReadPotWonAtSdAfter("Collects:");
                
                // "Loses:" stores a negative result. "Wins:" followed by " -" also stores a
                // negative one, otherwise a positive one.
                if (playerStroke.Reader.ContainsNext("Loses:"))
                {
                    playerStroke.Player.AmountWon = -playerStroke.Reader.SkipAfter(':').ReadDouble();
                    gotCollect = true;
                }
                else if (playerStroke.Reader.ContainsNext("Wins:"))
                {
                    playerStroke.Reader.SkipAfter(':');
                    if (playerStroke.Reader.Next(" -"))
                    { playerStroke.Player.AmountWon = -playerStroke.Reader.ReadDouble(); }
                    else
                    { playerStroke.Player.AmountWon = playerStroke.Reader.ReadDouble(); }

                    gotCollect = true;
                }
            }

            // At least one Loses or Wins line is required; without one the history is rejected as
            // incomplete.
            if (!gotCollect)
            {
                throw new InvalidOperationException("Hand History is incomplete");
            }

            result.CheckPlanetConverter();

            // A hand whose room is PokerMaster at this point always gets yuan as its currency.
            if (result.Room == Rooms.PokerMaster)
            {
                result.Currency = Currencies.Yuan;
            }

            return result;
        }
        #endregion

        #region Light Parse
        public HandLightParseResult LightParse(StringBuilder hh, IList<string> strks)
        {
            HandLightParseResult result = new HandLightParseResult(Rooms.WinningPokerNetwork, hh);

            WPNStrokesReader strokes = new WPNStrokesReader(strks);

            // Reads the same header date and game number as Parse, but the game number must be
            // present or the .Value read fails.
            result.DatePlayed = strokes.First.Skip(17).ReadDateTime(dateTimeFormats);
            result.GameNumber = strokes.Next().Skip(9).ReadLong().Value;

            //Hand: HD-10254-2-2 | Holdem No Limit~2€ [20]
            string abb = null;
            // Takes the text after '/' and the next space, up to '_'. If it is under 6 characters
            // and a known room abbreviation, the room is switched and the format is marked as
            // PokerStars.
            strokes.Current.SkipAfter('/').SkipAfter(' ').ReadUntil('_', out abb);
            if (abb != null && abb.Length < 6 && RoomsHelper.IsRoomAbbreviation(abb))
            {
                result.Room = RoomsHelper.RoomFromAbbreviation(abb);
                result.HhFormatRoom = Rooms.PokerStars; //convert from stars
            }

            // Players are read with skipStacksAndBadGuys set to false, so the seat reader runs in
            // its non-skipping mode.
            List<PlayerParsedData> players = strokes.MoveNext()
                .NextStartedWith("Seat ")
                .Select(x => ReadPlayerOnSeat(x, skipStacksAndBadGuys: false)).ToList();

            strokes.BindPlayers(players);

            //Find sb poster just to find hero
            String sbPlayerNickname = null;
            // Only the small blind poster's nickname is needed here; it is later used to find the
            // hero.
            foreach (PlayerStrokeReader playerStroke in strokes.PlayersStrokesUntilEnd())
            {
                if (playerStroke.Reader.ContainsNext("small"))
                {
                    sbPlayerNickname = playerStroke.Player.Nickname;
                    break;
                }
            }

            // Skips two lines plus two per seated player (six players skip 14), then reads actions
            // up to a "***" or "---" line, dropping those ReadAction rejects.
            var firstActions = strokes.Skip(2 + players.Count * 2)
                .ActionStrokesUntil(x => x.Next("***") || x.Next("---"))
                .Select(x => ReadAction(x, skipStacksAndBadGuys: false)).NotNull().ToList();

            result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(firstActions, sbPlayerNickname);

            return result;
        }
        #endregion

        private PlayerParsedData ReadPlayerOnSeat(Parsers.StringReader r, bool skipStacksAndBadGuys = true)
        {
            return new PlayerSeatReader().ReadPlayerOnSeat(r, skipStacksAndBadGuys);
        }

        /// <summary>
        /// Classifies the line as all-in, cap, or a typed action, returning null when no type can
        /// be read. In skip mode the amount in parentheses is read for every action except a plain
        /// fold or check, and the player is marked as not sitting out.
        /// </summary>
        private ActionParsedData ReadAction(ActionStrokeReader actionStroke, bool skipStacksAndBadGuys = true)
        {
            if (actionStroke.Reader.Skip(1).Next("allin"))
            {
                actionStroke.Action.IsAllin = true;
            }
            else if (actionStroke.Reader.Next("caps"))
            {
                actionStroke.Action.IsAllin = false;
                actionStroke.Action.IsCapped = true;
            }
            else
            {
                actionStroke.Action.IsAllin = false;
                actionStroke.ReadActionType();
                if (!actionStroke.Action.Type.HasValue)
                    return null;
            }

            if (skipStacksAndBadGuys)
            {
                if (actionStroke.Action.IsAllin.Value || actionStroke.Action.IsCapped.HasValue || !(actionStroke.Action.Type.Value.IsFoldOrCheck()))
                {
                    actionStroke.Action.Amount = actionStroke.Reader.SkipAfter('(').ReadDouble();
                }
            }

            actionStroke.Player.IsSittingOut = false;
            return actionStroke.Action;
        }
    }
}
