/*
 * Reads a PokerStars tournament summary into a TournamentSummaryParseData by walking the header
 * lines in a fixed order: id, an optional satellite line, buy-in, player count, an optional
 * target-tournament line and the start time. The finishing table begins at the first line starting
 * with "1:", and each later row becomes a player entry with place, nickname, an optional entry
 * count and a prize. A "You finished in" line marks the hero among the rows already read; if no
 * such line appears outside a satellite, the first row is taken as the hero. ParseDateTime reads
 * only the start time from raw text, using the same format.
 */
using System;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament summary parser
    /// </summary>
    public class PokerStarsSummaryParser : ITournamentSummaryParser
    {
        /// <summary>
        /// Checks filename is tournament summary file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsTournamentSummary(string fileName)
        {
            return fileName.ToLower().Contains("summary") || fileName.StartsWith("TS");
        }

        /// <summary>
        /// Checks engine can parse text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool CanParse(string text)
        {
            return text.Trim().StartsWith("PokerStars Tournament");
        }

        /// <summary>
        /// Parses summary
        /// </summary>
        /// <param name="hhStokes"></param>
        /// <returns></returns>
        public TournamentSummaryParseData Parse(List<string> hhStokes)
        {
            var data = new TournamentSummaryParseData
            {
                Room = Rooms.PokerStars
            };

            var reader = new StrokesReader(hhStokes);

            reader.SkipUntil(x => !string.IsNullOrWhiteSpace(x));

            // The header line itself holds the id after "PokerStars Tournament #"; a missing id
            // throws.
            data.TournamentId = reader.Current.Skip("PokerStars Tournament #".Length).ReadLongFromCurrent(true) ?? throw new InvalidOperationException("Can't read tournament id from " + reader.Current);
            reader.Next();

            // A satellite line is optional, so the reader advances past it only when it is
            // present; this keeps the buy-in line current either way.
            if (reader.CurrentStroke.Contains("Satellite"))
            {
                data.IsSatellite = true;
                reader.Next();
            }

            //replace wrong indian currency symbol
            if (reader.Current.ContainsNext("Rs.\u00A0"))
                reader.ReplaceInEachStroke("Rs.\u00A0", "₹");

            // Currency, buy-in and rake are read in sequence from one cursor on the buy-in line,
            // so their order must match the line.
            data.Currency = reader.Current.Skip("Buy-In: ".Length).ReadCurrencyFromStart() ?? Currencies.Undefined;
            data.BuyIn = reader.Current.ReadDouble();
            data.Rake = reader.Current.ReadDouble();
            data.TotalPlayers = reader.Next().ReadIntFromCurrent(true) ?? throw new InvalidOperationException($"Can't read total player from \"{reader.Current}\"");
            // This skips the two lines that follow the player count before the optional
            // target-tournament line is checked.
            reader.Skip(2);

            double targetPrize = 0;
            if (reader.CurrentStroke.StartsWith("Target Tour"))
            {
                // In a satellite, every row ending in ")" gets this amount as its prize; it stays
                // 0 when the line is absent.
                targetPrize = reader.Current.SkipAfter("Buy-In").ReadDouble();
                reader.Next();
            }

            data.StartDate = reader.Current.Skip("Tournament started ".Length).ReadDateTime("yyyy/MM/dd H:mm:ss") ?? throw new InvalidOperationException($"Failed to read datetime from \"{reader.Current.Stroke}\"");
            // Positions the reader on the first finishing row so that the loop below starts with
            // place 1.
            reader.SkipUntil(x => x.TrimStart().StartsWith("1:"));
            PlayerTournamentSummaryParseData heroPlayer = null;
            bool isHero = false;
            foreach (var stroke in reader.NextStrokesUntilEnd().Select(x => new StringReader(x.Stroke.Trim())))
            {
                // Blank lines and lines ending in "g" are not treated as player rows.
                if (stroke.Stroke.EndsWith("g") || string.IsNullOrWhiteSpace(stroke.Stroke))
                    continue;

                if (stroke.Stroke.StartsWith("You finished in "))
                {
                    var place = stroke.Skip("You finished in ".Length).ReadInt();
                    // In a satellite several rows are set to place 1 below, so a lookup by place 1
                    // could not single out one row and is skipped. The lookup searches only rows
                    // added so far, so this line must come after the hero's row or it throws.
                    if (place != 1 || !data.IsSatellite)
                    {
                        var heroPlayerData = data.PlayerDatas.FirstOrDefault(x => x.Place == place) ?? throw new InvalidOperationException("Failed to find hero player at place #" + place);
                        heroPlayerData.IsHero = true;
                    }

                    isHero = true;
                    continue;
                }

                // The entry is added before its place is checked, so a row whose place reads as 0
                // stays in the list with Place 0 and no nickname.
                var playerData = new PlayerTournamentSummaryParseData();
                data.PlayerDatas.Add(playerData);

                // The first row added is kept as the fallback hero that is applied after the loop.
                if (heroPlayer == null)
                    heroPlayer = playerData;

                playerData.Place = stroke.ReadIntFromCurrent(true) ?? 0;
                //skip satellite restarts
                if (playerData.Place == 0)
                    continue;

                // When the row ends with ")", the last "(" opens that trailing group, so the one
                // before it marks the nickname's end; in "1: abc (X), 2 (y)" the last "(" is at 14
                // and the search from 13 finds 7.
                var baseSplitterIndex = stroke.Stroke.EndsWith(")") ? stroke.Stroke.LastIndexOf("(", stroke.Stroke.LastIndexOf("(", StringComparison.InvariantCulture) - 1, StringComparison.InvariantCulture) : stroke.Stroke.LastIndexOf("(", StringComparison.InvariantCulture);
                playerData.Nickname = stroke.Skip(2).ReadUntil(baseSplitterIndex).TrimEnd(Array.Empty<char>());
                if (string.IsNullOrWhiteSpace(playerData.Nickname))
                    throw new InvalidOperationException("Parsed nickname is null");

                if (playerData.Nickname.EndsWith("]"))
                {
                    // A trailing "[n]" becomes EntriesCount and is cut off: "abc [3]" gives
                    // entriesIndex 4, parses "3" and leaves "abc ". A nickname starting with "["
                    // or a non-numeric bracket is left unchanged.
                    var entriesIndex = playerData.Nickname.LastIndexOf('[');
                    if (entriesIndex > 0 && int.TryParse(playerData.Nickname.Substring(entriesIndex + 1, playerData.Nickname.Length - entriesIndex - 2), out var entriesCount))
                    {
                        playerData.EntriesCount = entriesCount;
                        playerData.Nickname = playerData.Nickname.Substring(0, entriesIndex);
                    }
                }

                if (!data.IsSatellite)
                {
                    if (stroke.Stroke.EndsWith(")"))
                        playerData.Prize = stroke.ReadDouble();
                }
                else
                {
                    if (stroke.Stroke.EndsWith(")"))
                    {
                        // A satellite row ending in ")" is a seat winner, so it takes the target
                        // prize and place 1 whatever place it was read with.
                        playerData.Prize = targetPrize;
                        playerData.IsSatelliteWinner = true;
                        playerData.Place = 1;
                    }
                    else
                    {
                        // Other satellite rows are read after their last ")", and only a positive
                        // amount is kept as the prize.
                        stroke.SkipTo(stroke.Stroke.LastIndexOf(')'));
                        var prize = stroke.ReadDouble();
                        if (prize > 0)
                            playerData.Prize = prize;
                    }
                }
            }

            // The fallback applies only when no "You finished in" line appeared and the summary is
            // not a satellite.
            if (!isHero && heroPlayer != null && !data.IsSatellite)
                heroPlayer.IsHero = true;

            return data;
        }

        /// <summary>
        /// Parses datetime from start of summary file
        /// </summary>
        /// <param name="summaryText"></param>
        /// <returns></returns>
        public DateTime? ParseDateTime(string summaryText)
        {
            // The start-time marker is searched anywhere in the text, so no header layout is
            // assumed here.
            return new StringReader(summaryText).SkipAfter("Tournament started ").ReadDateTime("yyyy/MM/dd H:mm:ss");
        }
    }
}
