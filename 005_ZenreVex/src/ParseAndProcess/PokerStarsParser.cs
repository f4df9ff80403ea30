/*
 * Turns the lines of one PokerStars-format hand history into a HandParseResult, or into a lighter
 * HandLightParseResult. A single StrokesReader cursor walks the lines in order: header, table
 * line, seat lines, blind posts, hole cards, street and action lines, showdown, then summary.
 * Every read starts where the previous one stopped, so the order of steps in Parse and LightParse
 * cannot be changed freely. Street changes and uncalled bets are handled by callbacks registered
 * before the action loop; these callbacks update local state that the loop reads. ReadPlayerOnSeat
 * and ReadActionOnStreet are shared by both parse paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.ParseAndProcess.Fluent;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using ZenreVex.Omaha;

namespace ZenreVex.ParseAndProcess
{
    public class PokerStarsParser : IHHParser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanParse(StringBuilder hh, IList<string> strokes)
        {
            // Only the first line is checked, against a prefix shorter than the full room name.
            return strokes[0].StartsWith("PokerSt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandParseResult Parse(StringBuilder hh, IList<string> ss)
        {
            var result = new HandParseResult(Rooms.PokerStars, hh);
            var strokes = new StrokesReader(ss, result);
            // The rupee prefix is replaced in every line, not just the header, so later currency
            // and amount reads see a single-character symbol.
            if (strokes.Current.ContainsNext("Rs.\u00A0"))
            {
                strokes.ReplaceInEachStroke("Rs.\u00A0", "₹");
            }
            // Index 11 sits just past an 11-character prefix such as "PokerStars ". A 'Z' there
            // moves the cursor 16 characters instead of 11, to the same field further along.
            if (strokes.Current.Stroke[11] == 'Z')
            {
                result.IsZoom = true;
                strokes.Current.Index += 16;
            }
            else
            {
                strokes.Current.Index += 11;
            }
            // The game number follows six characters after the prefix. The cursor then stays on
            // the character after the number.
            result.GameNumber = strokes.Current.Skip(6)
                    .ReadLongFromCurrent().Value;
            result.IsTourney = strokes.Current.Skip(2).Current == 'T';
            // A 'Z' here is a second way of marking a Zoom hand. A tournament marker may follow
            // five characters later.
            if (strokes.Current.Current == 'Z')
            {
                result.IsZoom = true;
                if (strokes.Current.Skip(5).Current == 'T')
                {
                    result.IsTourney = true;
                }
            }
            else if (strokes.Current.Current == '5')
            {
                throw new InvalidOperationException("5 Card Draw is not supported");
            }

            result.IsOmaha = strokes.Current.ContainsNext("Omaha");
            result.IsCap = strokes.Current.ContainsNext("Cap ");
            result.IsLimit = strokes.Current.ContainsNext("'em Limit");
            result.IsPotLimit = strokes.Current.ContainsNext("Pot Limit");

            if (result.IsTourney.Value)
            {
                // Tournament headers carry the tournament id, buy-in and level in place of cash
                // blinds, so they take a separate path.
                result.TournamentInfo = new TournamentInfoParsed();
                result.TournamentInfo.TournamentId = strokes.Current.Skip(12)
                    .ReadLongFromCurrent().Value;

                if (strokes.Current.ContainsNext("Freeroll"))
                {
                    result.TournamentInfo.BuyIn = 0;
                    result.TournamentInfo.Rake = 0;
                }
                else
                {
                    // When no currency symbol is read, the currency defaults to dollars.
                    result.TournamentInfo.Currency = strokes.Current.Skip(2).ReadCurrencyFromStart() ?? Currencies.Dollar;
                    result.TournamentInfo.BuyIn = strokes.Current.ReadDouble();

                    // An 'F' or " SC" right after the buy-in overrides the currency to points.
                    if (strokes.Current.Current == 'F' || strokes.Current.Next(" SC"))
                    {
                        result.TournamentInfo.Currency = Currencies.Points;
                    }

                    // With two '+' parts, the middle one is a bounty and is added into BuyIn; with
                    // one '+' part, that part is the rake. For example, 4.40+0.50+0.10 gives BuyIn
                    // 4.90, Bounty 0.50 and Rake 0.10.
                    if (strokes.Current.SkipSpaces().Current == '+')
                    {
                        var bountyParsed = strokes.Current.Skip(1).ReadDouble();
                        if (strokes.Current.SkipSpaces().Current == '+')
                        {
                            result.TournamentInfo.HasBounty = true;
                            result.TournamentInfo.Bounty = bountyParsed;
                            result.TournamentInfo.BuyIn += bountyParsed;
                            result.TournamentInfo.Rake = strokes.Current.Skip(1).SkipSpaces().ReadDouble();
                        }
                        else
                        {
                            result.TournamentInfo.Rake = bountyParsed;
                        }
                    }
                }

                if (strokes.Current.ContainsNext("Match Round"))
                {
                    result.TournamentInfo.IsShootout = true;
                }

                // In tournaments the blinds follow the word "Level". The date is read after the
                // next '-'.
                strokes.Current.SkipAfter("Level").ReadSBAmount().ReadBBAmount();

                result.DatePlayed = strokes.Current.SkipAfter('-').Skip(1)
                    .ReadDateTime("yyyy/MM/dd H:mm:ss");
            }
            else
            {
                // A cash header such as "($0.01/$0.02 USD)" yields a dollar currency, SB 0.01 and
                // BB 0.02. The date is taken after the last '-' on the line.
                result.Currency = strokes.Current.SkipAfter('(').ReadCurrencyFromStart() ?? Currencies.Dollar;
                result.SBAmount = strokes.Current.ReadDouble();
                result.BBAmount = strokes.Current.ReadDouble();

                result.DatePlayed = strokes.Current.SkipTo(strokes.CurrentStroke.LastIndexOf('-')).Skip(1)
                    .ReadDateTime("yyyy/MM/dd H:mm:ss");
            }

            if (result.IsLimit.Value)
            {
                // For limit games, the stakes read from the header are replaced with the blinds
                // the helper derives from them.
                result.FillBlinds(LimitHoldemBlindsHelper.GetBlinds(result.BBAmount.Value, result.SBAmount.Value));
            }

            // A second, bracketed date overrides the first one, but only if it parses.
            if (strokes.Current.SkipAfter('[').HasCurrent)
            {
                DateTime? dateLoc = strokes.Current.SkipSpaces().ReadDateTime("yyyy/MM/dd H:mm:ss");
                if (dateLoc.HasValue)
                {
                    result.DatePlayed = dateLoc;
                }
            }

            // The second line is the table line; seven characters are skipped before the table
            // name.
            strokes.Next().Skip(7);
            if (strokes.Current.ContainsNext("Play Money"))
            {
                result.Currency = Currencies.PlayMoney;
            }

            if (result.IsTourney.Value)
            {
                // Tournament table names are split into the tournament part before the space and a
                // numeric table number.
                result.TableName = strokes.Current.ReadUntil(' ');
                result.TableNumber = strokes.Current.Skip(1).ReadUntil('\'').ToInt();
            }
            else
            {
                result.TableName = strokes.Current.ReadUntil('\'');
            }

            // A further quote means the name itself contained an apostrophe, so the rest of the
            // name is appended together with that quote.
            if (strokes.Current.Skip(1).ContainsNext('\''))
            {
                result.TableName += "'" + strokes.Current.ReadUntil('\'');
                strokes.Current.Skip(1);
            }

            // The table size is read before the '#', and the button seat number after it.
            result.ButtonSeatNmb = strokes.Current.Skip(1).ReadTableSize().SkipAfter('#')
                .ReadIntFromCurrent().Value;

            // Three-handed tournament tables are labelled Spin & Go.
            if (result.TableSize == 3 && result.IsTourney.HasValue && result.IsTourney.Value)
            {
                result.TournamentInfo.UniqueTournamentName = "Spin & Go";
            }

            // Each consecutive "Seat " line becomes a player. Binding them lets later ReadPlayer
            // calls match names on action lines.
            result.PlayersParseData = strokes.NextStartedWith("Seat ").ToList(x => ReadPlayerOnSeat(x, result.Currency.HasValue));
            strokes.BindPlayers(result.PlayersParseData);
            // True when any seat nickname contains "folded". The summary loop below uses it to
            // decide whether to skip seat lines containing "folded".
            bool hasHero = result.PlayersParseData.Any(x => x.Nickname.Contains("folded"));

            bool starred = false, bigStarred = false;
            // Covers the posting lines before the first "*** " marker. Only lines whose text after
            // the name starts with 'p' are treated as posts.
            foreach (var r in strokes.PlayersStrokesUntil(x => x.Stroke.StartsWith("*** ")))
            {
                r.Skip(2);
                if (r.Reader.Current != 'p')
                {
                    continue;
                }

                r.Reader.Skip(6);
                if (r.Reader.Next("the ante"))
                {
                    var ante = r.Reader.Skip(9).ReadDouble();
                    // Only the largest ante is kept. If 10 is posted and then 5, Ante stays 10.
                    if (result.Ante.HasValue && result.Ante >= ante)
                    {
                        continue;
                    }
                    result.Ante = ante;
                }
                else if (!starred && r.Reader.Next("small"))
                {
                    starred = true;
                    r.Player.PostedSmallBlind = true;
                }
                else if (!bigStarred & starred && r.Reader.Next("big"))
                {
                    bigStarred = true;
                    r.Player.PostedBigBlind = true;
                }
                else if (bigStarred)
                {
                    if (!result.IsTourney.Value)
                    {
                        if (r.Reader.Next("small b"))
                        {
                            r.Player.PostedSmallBlindOutOfQueue = true;
                        }
                        else if (r.Reader.Next("big b"))
                        {
                            r.Player.PostedBigBlindOutOfQueue = true;
                        }
                        else if (r.Reader.Next("small &"))
                        {
                            r.Player.PostedBigBlindOutOfQueue = true;
                            r.Player.PostedSmallBlindOutOfQueue = true;
                        }
                    }
                }
            }

            // Remembers the position before the hole-card line. The rebuy scan at the end starts
            // from here.
            int afterEnterIndex = strokes.Index;
            
            // The "Dealt to" line may be absent, for example in an observed hand. In that case no
            // hero is set.
            var hero = strokes.MoveNext().CurrentStroke.StartsWith("Dealt to")
                    ? strokes.Current.Skip(9).ReadPlayer(strokes.PlayersSorted)
                    : null;
            if (hero != null)
            {
                // Omaha hole cards are taken as the whole bracket contents without spaces. Hold'em
                // hole cards are read as two separate cards.
                hero.PocketCards = result.IsOmaha.HasValue && result.IsOmaha.Value
                        ? PocketCardsOmaha.FromCardsString(strokes.Current.SkipAfter('[').ReadUntil(']').RemoveSpaces())
                        : (IPocketCards)new PocketCardsHoldem(strokes.Current.SkipAfter('[').ReadCard(), strokes.Current.Skip(1).ReadCard());
                hero.IsHero = true;
                result.HeroName = hero.Nickname;
            }

            // A preflop street is added first, so actions before any flop line land on it.
            StreetParsedData streetData = new StreetParsedData
            {
                Street = Streets.Preflop
            };
            result.StreetsParseData.Add(streetData);
            // Run-it-twice boards are captured when their lines appear. The second-river handler
            // is registered only once the first river has been seen.
            strokes.OnStartsWith("*** FIRST RIVER ***", r =>
            {
                result.RunItTwiceFirstBoard = ReadRunItTwiceCards(r.Current);

                strokes.OnStartsWith("*** SECOND RIVER ***", r1 =>
                {
                    result.RunItTwiceSecondBoard = ReadRunItTwiceCards(r1.Current);

                    // Both boards are spaceless strings with two characters per card. The first
                    // differing character i gives card index i / 2, so a difference at i = 6
                    // yields (Streets)3. If the first ten characters match, no street is set.
                    for (int i = 0; i < 10; i++)
                    {
                        if (result.RunItTwiceFirstBoard[i] != result.RunItTwiceSecondBoard[i])
                        {
                            result.RunItTwiceStreet = (Streets)(i / 2);
                            result.FillRunItTwiceStreets(result.RunItTwiceStreet);
                            return;
                        }
                    }
                });
                result.ContainsRunItTwice = true;
            });
            // The handlers are nested, so the turn is looked for only after the flop, and the
            // river only after the turn. Each one reassigns streetData, so the action loop below
            // adds actions to the most recently opened street.
            strokes.OnStartsWith("*** FL", r =>
            {
                streetData = result.AddNextStreet(r.Current.Skip(14).ReadUntil(']').RemoveSpaces());
                strokes.OnStartsWith("*** T", r1 =>
                {
                    streetData = result.AddNextStreet(r1.Current.Skip(14).SkipAfter('[').ReadUntil(']').RemoveSpaces());
                    strokes.OnStartsWith("*** R", r2 =>
                    {
                        streetData = result.AddNextStreet(r2.Current.Skip(15).SkipAfter('[').ReadUntil(']').RemoveSpaces());
                    });
                });
            });

            bool actionsCompleted = false;
            // An "Uncalled bet" line stores the returned amount on the named player. It also ends
            // normal action parsing, so later lines are only checked for shown cards.
            strokes.OnStartsWith("Uncalled bet", r =>
            {
                r.Current.Skip(14).ReadDouble(x =>
                {
                    r.Current.Skip(14).ReadPlayer(strokes.PlayersSorted).ReturnedBet = x;
                });
                actionsCompleted = true;
            });
            foreach (var actionReader in strokes.ActionStrokesUntil(
                x => x.Next("*** SHOW") || x.Next("*** SUM")))
            {
                // The reader position is saved so that a line not parsed as an action can be
                // re-read from just after the name for "shows".
                var j = actionReader.Reader.Index;
                ActionParsedData action = null;
                if (!actionsCompleted)
                {
                    action = ReadActionOnStreet(actionReader, result.Currency.HasValue, true);
                    if (action != null)
                    {
                        streetData.AddAction(action);
                        continue;
                    }
                }

                // The position is reset to two characters past the saved point, which skips the
                // separator after the player's name.
                actionReader.Reader.Index = j + 2;
                if (actionReader.Reader.Next("shows"))
                {
                    var card1 = actionReader.Reader.Skip(7).ReadCard();
                    var card2Parsed = actionReader.Reader.Skip(1).ReadCard();
                    // If either card fails to read, the line is ignored and the player's cards
                    // stay unchanged.
                    if (card1 == null || card2Parsed == null)
                    {
                        continue;
                    }

                    if (result.IsHoldem)
                    {
                        actionReader.Player.PocketCards = new PocketCardsHoldem(card1, card2Parsed);
                        // Once any cards are shown, actionsCompleted stops further lines from
                        // being parsed as actions.
                        actionsCompleted = true;
                    }
                    else
                    {
                        var card3 = actionReader.Reader.Skip(1).ReadCard();
                        var card4Parsed = actionReader.Reader.Skip(1).ReadCard();
                        if (card3 == null || card4Parsed == null)
                        {
                            continue;
                        }

                        actionReader.Player.PocketCards = PocketCardsOmaha.FromCards(card1, card2Parsed, card3, card4Parsed);
                        actionsCompleted = true;
                    }
                }
            }

            if (strokes.Current.Stroke.StartsWith("*** SHOW"))
            {
                // The showdown section is only used for tournament results: finishing places,
                // prizes, outright wins and bounties.
                foreach (var reader in strokes.MoveNext().PlayersStrokesUntil(r => r.Next("*** SUM")))
                {
                    reader.Skip(1);
                    if (result.IsTourney.Value)
                    {
                        if (reader.Reader.Next("fin"))
                        {
                            reader.Reader.Skip(27);
                            reader.ReadTournamentPlace();
                            // A prize is read only if text remains after the next 'd'; a finish
                            // without a prize leaves it unset.
                            reader.Reader.Skip(3).SkipAfter('d');
                            if (reader.Reader.HasCurrent)
                            {
                                reader.ReadPrize();
                            }
                            
                            continue;
                        }

                        // The tournament winner gets place 1 and is marked as having left. A prize
                        // is read only when "ives" appears on the line.
                        if (reader.Reader.Next("wins the tournament"))
                        {
                            reader.Player.TournamentInfo.Place = 1;
                            reader.Player.TournamentInfo.LeftTournament = true;
                            reader.Reader.SkipAfter("ives");
                            if(reader.Reader.HasCurrent)
                            {
                                reader.ReadPrize();
                            }

                            continue;
                        }

                        // This check comes after "wins the tournament", so it only handles lines
                        // such as a bounty won for eliminating a player.
                        if (reader.Reader.Next("wins the"))
                        {
                            if (reader.Reader.ContainsNext("bounty for eliminating"))
                            {
                                reader.Skip(9).ReadBounty();
                            }

                            continue;
                        }

                        if (reader.Reader.Next("wins ") && reader.Reader.ContainsNext("for eliminating"))
                        {
                            reader.Skip(4).ReadBounty();
                            continue;
                        }
                    }
                }
            }

            bool readWinners = false;
            if (strokes.Current.Stroke.StartsWith("*** SUM"))
            {
                // The first summary line carries the rake. Seat lines follow after any other
                // lines.
                strokes.Next().ReadRakeAfter("Rake ");
                foreach (var reader in strokes.SkipUntil(x => x.StartsWith("Seat ")).StartedWith("Seat "))
                {
                    if (!hasHero && reader.Stroke.Contains("folded"))
                    {
                        continue;
                    }
                    // Skips to the text after "Seat N: ". The player name must then match a bound
                    // player, or the line is ignored.
                    reader.Skip(5).SkipAfter(':').Skip(1);
                    var player = reader.ReadPlayer(strokes.PlayersSorted);
                    if (player == null)
                    {
                        continue;
                    }

                    reader.Skip(1);
                    var index = reader.Index;
                    // "ected " matches "collected". The amount is added to PotWonAtSd, and the
                    // line counts as a winner line.
                    if (reader.SkipAfter("ected ").HasCurrent)
                    {
                        player.PotWonAtSd += reader.ReadDouble();
                        readWinners = true;
                        continue;
                    }
                    reader.Index = index;
                    if (reader.SkipAfter("showed").HasCurrent)
                    {
                        // Cards from the summary are used only if none were set earlier. The reads
                        // run in argument order: two cards for Hold'em, four for Omaha.
                        player.PocketCards = player.PocketCards ?? 
                                (result.IsHoldem ? (IPocketCards)PocketCardsHoldem.FromCards(reader.Skip(2).ReadCard(), reader.Skip(1).ReadCard())
                                    : PocketCardsOmaha.FromCards(reader.Skip(2).ReadCard(), reader.Skip(1).ReadCard(), reader.Skip(1).ReadCard(),
                                            reader.Skip(1).ReadCard()));
                        reader.Index = index;
                        if (reader.SkipAfter("and won ").HasCurrent)
                        {
                            readWinners = true;
                            player.PotWonAtSd += reader.ReadDouble();
                            // A run-it-twice hand can list a second win on the same line, and it
                            // is added to the first.
                            if (result.ContainsRunItTwice == true && reader.SkipAfter(", and won").HasCurrent)
                            {
                                player.PotWonAtSd += reader.ReadDouble();
                            }
                        }
                        continue;
                    }

                    reader.Index = index;
                    if (reader.SkipAfter("mucked").HasCurrent)
                    {
                        player.PocketCards = player.PocketCards ?? 
                            (result.IsHoldem ? (IPocketCards)PocketCardsHoldem.FromCards(reader.Skip(2).ReadCard(), reader.Skip(1).ReadCard())
                            : PocketCardsOmaha.FromCards(reader.Skip(2).ReadCard(), reader.Skip(1).ReadCard(), reader.Skip(1).ReadCard(),
                                    reader.Skip(1).ReadCard()));
                    }
                }
            }

            // A hand in which no collected or won amount was read is rejected as incomplete.
            if (!readWinners)
            {
                throw new InvalidOperationException("Hand History is incomplete");
            }

            if (result.IsTourney.HasValue && result.IsTourney.Value)
            {
                // The raw lines from after the hole-card position are scanned for rebuys,
                // independently of the cursor.
                for (int i = afterEnterIndex + 1; i < ss.Count; i++)
                {
                    if (ss[i].Contains("re-buys and receives "))
                    {
                        var reader = new StringReader(ss[i]);
                        var player = reader.ReadPlayer(strokes);
                        if (player == null)
                        {
                            continue;
                        }
                        player.TournamentInfo.DidRebuy = true;
                        player.TournamentInfo.RebuyAmount = reader.Skip("re-buys and receives ".Length).SkipAfter("for").ReadDouble();
                        // The 0.01 margin absorbs rounding. With a buy-in plus rake of 11, a rebuy
                        // of 22 counts as a double rebuy, while 11 does not.
                        if (player.TournamentInfo.RebuyAmount > result.TournamentInfo.BuyInWithRake + 0.01)
                        {
                            player.TournamentInfo.DidDoubleRebuy = true;
                        }
                    }
                }
            }
            
            result.CheckPlanetConverter();

            // Hands whose first line starts with "PokerMaster" are relabelled to that room, keep
            // PokerStars as their format room, and get a different converter.
            if ((strokes.Strokes[0]).StartsWith("PokerMaster"))
            {
                result.Room = Rooms.PokerMaster;
                result.Converter = HhConverters.PokerMasterHMConverter;
                result.HhFormatRoom = Rooms.PokerStars;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandLightParseResult LightParse(StringBuilder hh, IList<string> ss)
        {
            var result = new HandLightParseResult(Rooms.PokerStars, hh);
            var strokes = new StrokesReader(ss);
            result.GameNumber = strokes.Current.Skip(11).SkipAfter('#').ReadLong().Value;
            // The hand has a currency when the character after the first '/' is a currency symbol;
            // this flag decides how amounts are parsed.
            bool hasCurrency = strokes.Current.SkipAfter('/').Current.IsCurrencyChar();
            // The date starts two characters past the last '-', which skips the dash and the
            // following space.
            result.DatePlayed = strokes.Current.SkipTo(strokes.Current.Stroke.LastIndexOf('-') + 2)
                    .ReadDateTime("yyyy/MM/dd H:mm:ss");

            if (strokes.Current.SkipAfter('[').HasCurrent)
            {
                DateTime? dateLoc = strokes.Current.SkipSpaces().ReadDateTime("yyyy/MM/dd H:mm:ss");
                if (dateLoc.HasValue)
                {
                    result.DatePlayed = dateLoc;
                }
            }

            string tableNick = null;
            // The table-name prefix before '_' can name another room. When it is shorter than six
            // characters and a known abbreviation, that room is used, with PokerStars kept as the
            // format.
            strokes.Next().SkipAfter('\'').ReadUntil('_', out tableNick);
            if (tableNick != null && tableNick.Length < 6 && tableNick.IsRoomAbbreviation())
            {
                result.Room = tableNick.RoomFromAbbreviation();
                result.HhFormatRoom = Rooms.PokerStars;
            }

            List<PlayerParsedData> players = strokes.NextStartedWith("Seat ").ToList(x => ReadPlayerOnSeat(x, hasCurrency, false));
            strokes.BindPlayers(players);

            string heroName = null;
            // Takes the nickname of the first poster whose line has "small" eight characters after
            // the name, and passes it to GetPlayerLightParseData as heroName.
            foreach (var smallBlind in strokes.NextStrokesUntil(x => x.Stroke.StartsWith("*** ")))
            {
                if (!smallBlind.ContainsNext("small"))
                {
                    continue;
                }

                PlayerParsedData smallBlindPlayerParsedData = smallBlind.ReadPlayer(strokes);
                if (smallBlindPlayerParsedData != null && smallBlind.Skip(8).Next("small"))
                {
                    heroName = smallBlindPlayerParsedData.Nickname;
                    break;
                }
            }

            // Actions are read from after the "*** HO" line up to the next "*** " marker, without
            // amounts. Lines that are not actions are dropped.
            result.PlayersParseData = strokes.SkipAfter(x => x.StartsWith("*** HO")).ActionStrokesUntil(x => x.Next("*** "))
                    .Select(x => ReadActionOnStreet(x, hasCurrency, false)).NotNull().ToList().GetPlayerLightParseData(heroName);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool hasCurrency, bool readStacksize = true)
        {
            var result = new PlayerParsedData();
            result.SeatNmb = reader.Skip(5).ReadInt().Value;

            int bracketPos = reader.Stroke.LastIndexOf('(', reader.Stroke.Length - 10);
            if (reader.Stroke[bracketPos + 1] == 'm')
            {
                bracketPos = reader.Stroke.LastIndexOf('(', bracketPos - 10);
            }

            result.Nickname = reader.Skip(2).ReadUntil(bracketPos - 1).Trim();
            if (readStacksize)
            {
                result.Stacksize = reader.Skip(2).ReadDouble();
            }

            // Sitting out is detected by "out" or "is s" in the text after the stack.
            if (reader.Skip(10).ContainsNext("out") || reader.ContainsNext("is s"))
            {
                result.IsSittingOut = true;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string ReadRunItTwiceCards(StringReader of)
        {
            return of.Skip(16).SkipAfter('[').ReadUntil(']').RemoveSpaces() + of.SkipAfter('[').ReadUntil(']').RemoveSpaces();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ActionParsedData ReadActionOnStreet(ActionStrokeReader actionStrokeReader, bool hasCurrency, bool readAmount = true)
        {
            // The action type is decided by the characters after the name separator. A null type
            // means the line is not a player action, and callers use that to try other
            // interpretations.
            actionStrokeReader.Action.Type = ParseHhHelper.ReadActionTypeByChars(actionStrokeReader.Reader
                .Skip(2));
            if (actionStrokeReader.Action.Type == null)
            {
                return null;
            }

            if (readAmount)
            {
                if (actionStrokeReader.Action.Type == ActionTypes.Raise)
                {
                    // A raise stores the total it raises to: the figure after the next 'o'. For
                    // "raises 10 to 30", this gives 30.
                    actionStrokeReader.Action.Amount = actionStrokeReader.Reader.SkipAfter('o').Skip(1)
                        .ReadDouble();
                }
                else if (!actionStrokeReader.Action.Type.Value.IsFoldOrCheck())
                {
                    actionStrokeReader.Action.Amount = actionStrokeReader.Reader.Skip(1).ReadDouble();
                }
            }

            // " and is" right after the amount marks an all-in. Any parsed action also clears the
            // player's sitting-out flag.
            actionStrokeReader.Action.IsAllin = actionStrokeReader.Reader.Next(" and is");
            actionStrokeReader.Player.IsSittingOut = false;
            return actionStrokeReader.Action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IHHParser Clone()
        {
            return new PokerStarsParser();
        }
    }
}
