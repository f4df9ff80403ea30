/*
 * Moves saved filters from the old model to the current one. ConvertFilters takes each old filter
 * handed over by RefactoredObjectConverter and turns it into a new Filter through ConvertFilter.
 * It saves the result into a folder taken from the old editor's ".f" marker files, then removes
 * those markers. ConvertFilter calls small converters for each part. They mostly map enum values
 * by name, split combined or renamed flags into their new parts, and throw NotImplementedException
 * for values they do not know. The hand-strength part parses the old text expression:
 * AddScopesForOr first puts each side of every '|' in parentheses, then ConvertExpressionToCard
 * scans the text recursively into a tree of cells and operators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib
{
    public static class FilterConverter
    {
        /// <summary>
        /// Order matters here. The markers are read before any filter is saved, and the whole
        /// marker folder is deleted only after the last filter has been converted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConvertFilters()
        {
            // Folder of the old editor's marker files. Where a "<filter name>.f" file sits below
            // this folder decides which subfolder the converted filter is saved into.
            string filterFilePath = Environment.CurrentDirectory + @"\Config\Editor\FilterList";

            List<string> filterTreeMarkers = new List<string>();
            // The markers are collected once, recursively, before any filter is converted. When
            // the folder is absent the list stays empty and every filter is saved to the root
            // directory.
            if (Directory.Exists(filterFilePath))
            {
                filterTreeMarkers = Directory.GetFiles(filterFilePath, "*.f", SearchOption.AllDirectories).ToList();
            }

            // The last argument supplies a SaveLoadObjectProto built on the old protobuf model.
            // The callback converts each filter it receives and saves the result itself.
            RefactoredObjectConverter.ConvertAll<Old.Filter>(Environment.CurrentDirectory + @"\Config\Filters\", ".filter", oldFilter =>
            {
                Filter newFilter = ConvertFilter(oldFilter);
                // The first marker whose file name is "<name>.f" decides the target folder. If
                // there is none, the filter is saved in the root filter directory.
                string filterTreeMarker = filterTreeMarkers.FirstOrDefault(x => Path.GetFileName(x) == oldFilter.Name + ".f");
                // Root directory for new-model filters. A subfolder taken from the marker may be
                // appended to it.
                string newdDir = PathsProvider.GetAbsoluteDir<Filter>();

                if (filterTreeMarker != null)
                {
                    // The marker file is deleted as soon as it is matched. The list was built up
                    // front, so deleting the file does not change lookups for later filters.
                    File.Delete(filterTreeMarker);
                    // Example: a marker at <current
                    // dir>\Config\Editor\FilterList\Group\Sub\MyFilter.f leaves \Group\Sub\ once
                    // the root and the file name are removed, and '%' characters are removed from
                    // what remains.
                    filterTreeMarker = filterTreeMarker.Remove(Environment.CurrentDirectory + @"\Config\Editor\FilterList").Remove(oldFilter.Name + ".f").Remove(@"%");
                    // Dropping the last character removes the trailing separator, giving
                    // \Group\Sub. A marker placed directly in FilterList leaves only \, which
                    // becomes empty, so the root directory is used.
                    filterTreeMarker = filterTreeMarker.RemoveLast(1);

                    if (filterTreeMarker.Length > 0)
                    {
                        newdDir += filterTreeMarker;
                    }
                }

                // The subfolder may not exist yet, so it is created before saving.
                DirectoryHelper.CreateIfNotExists(newdDir);
                // Saving uses a default SaveLoadObjectProto, unlike the one passed to ConvertAll
                // below, which is built on the old model.
                new SaveLoadObjectProto().SaveObject(newdDir + @"\" + newFilter.GetFileName(), newFilter);
            }, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));

            // Runs after all filters are handled and removes the marker tree, including markers
            // that no filter matched. A later run therefore finds no markers and saves every
            // filter into the root.
            DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + @"\Config\Editor\FilterList");
        }

        /// <summary>
        /// Builds a new Filter field by field. Where the old filter marked a group setting as
        /// default (postflop diagram groups, board groups, bet sizing), the stored values are
        /// dropped and an empty list or a fresh ConfigBetSizing is used instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Filter ConvertFilter(Old.Filter oldFilter)
        {
            Filter filter = new Filter();
            filter.Id = oldFilter.Id;
            filter.Name = oldFilter.Name;
            filter.IsBase = oldFilter.IsBase;
            filter.Streets = oldFilter.Streets.Select(ConvertStreetFilterOptions).ToList();
            filter.GroupsIds = oldFilter.IsPostflopDiagramGroupsDefault ? new List<int>() : oldFilter.GroupsIds;
            filter.HandStregth = ConvertHandStrengthFilter(oldFilter.HandStregth);
            // Keys are renamed by enum name. ToDictionary throws ArgumentException if two old keys
            // map to the same new key.
            filter.HandOptions = oldFilter.HandOptions.ToDictionary(kv => ConvertHandOptionParameter(kv.Key), kv => kv.Value);
            filter.BoardGroupsIds = oldFilter.IsBoardGroupsDefault ? new List<int>() : oldFilter.BoardGroupsIds;
            filter.BetSizing = oldFilter.IsBetSizingGroupsDefault ? new ConfigBetSizing() : ConvertConfigBetSizing(oldFilter.BetSizing);
            // The old negative flag DoNotBuildSecondDiagram is inverted into a positive one.
            filter.BuildSecondDiagram = !oldFilter.BuildStatRules.DoNotBuildSecondDiagram;
            return filter;
        }

        /// <summary>
        /// Maps by name, ignoring case. Enum.Parse throws ArgumentException when the new enum has
        /// no member with that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandOptionParameters ConvertHandOptionParameter(Old.HandOptionParameters oldPar)
        {
            return (HandOptionParameters)Enum.Parse(typeof(HandOptionParameters), oldPar.ToString(), true);
        }

        /// <summary>
        /// Round-trips the rules through a serialized string. It writes them with the old protobuf
        /// model and reads them back through ProtoHelper.Deserialize with no model argument, which
        /// yields a new Old.BuildStatRules instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Old.BuildStatRules ConvertBuildStatRules(Old.BuildStatRules oldRules)
        {
            return ProtoHelper.Deserialize<Old.BuildStatRules>(ProtoHelper.SerializeToString(oldRules, Old.ProtobufOldModel.Model));
        }

        /// <summary>
        /// Each bet sizing option is serialized with the old model and the text is deserialized as
        /// the new BetSizingOption. This relies on both types having the same serialized field
        /// layout. DoNotCalculateBetSizingStats is copied as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConfigBetSizing ConvertConfigBetSizing(Old.ConfigBetSizing oldConfigBetSizing)
        {
            return new ConfigBetSizing()
            {
                DoNotCalculateBetSizingStats = oldConfigBetSizing.DoNotCalculateBetSizingStats,
                BetSizingOptions = oldConfigBetSizing.BetSizingOptions.Select(x => ProtoHelper.Deserialize<BetSizingOption>(ProtoHelper.SerializeToString(x, Old.ProtobufOldModel.Model))).ToList()
            };
        }

        /// <summary>
        /// Copies one action, renaming IsHerosAction to IsPlayersAction and converting its stat
        /// ranges and parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionInFilter ConvertActionInFilter(Old.ActionInFilter oldAction)
        {
            ActionInFilter actionInFilter;
            actionInFilter = new ActionInFilter
            {
                Type = oldAction.Type,
                IsPlayersAction = oldAction.IsHerosAction,
                Pars = new Dictionary<ActionParameters, double>(),
                Positions = oldAction.Positions,
                StatRanges = oldAction.StatRanges.Select(ConvertFilterStatRange).ToList(),
                IsStatRangesAppliedToLeftVillains = oldAction.IsStatRangesAppliedToLeftVillains
            };

            foreach (KeyValuePair<Old.ActionParameters, double> kv in oldAction.Pars)
            {
                // A value almost equal to -1 is stored as PositiveInfinity, the same rule
                // ConvertRange uses for open right ends; for example -1 becomes infinity while 2.5
                // stays 2.5. Dictionary.Add throws if two old parameters convert to the same new
                // one.
                actionInFilter.Pars.Add(ConvertActionParameter(kv.Key), kv.Value.IsAlmostEqual(-1) ? double.PositiveInfinity : kv.Value);
            }

            return actionInFilter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FilterStatRange ConvertFilterStatRange(Old.FilterStatRange oldFilterStatRange)
        {
            return new FilterStatRange()
            {
                FilterId = oldFilterStatRange.FilterId,
                Range = ConvertRange(oldFilterStatRange.Range),
                MinOpportuniesCount = oldFilterStatRange.MinOpportuniesCount
            };
        }

        /// <summary>
        /// First tries an exact, case-sensitive name match, so only renamed members reach the
        /// switch. Any other unmatched value throws NotImplementedException, so every old member
        /// without a same-named counterpart must be listed in the switch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionParameters ConvertActionParameter(Old.ActionParameters par)
        {
            ActionParameters res;
            if (Enum.TryParse(par.ToString(), out res)) return res;

            switch (par)
            {
                case Old.ActionParameters.IsFirstOnStreet:
                    return ActionParameters.IsFirstNonFoldActionOnStreet;
                case Old.ActionParameters.IsLastOnStreet:
                    return ActionParameters.IsLastNonFoldActionOnStreet;
                case Old.ActionParameters.IsLastInRoundOnStreet:
                    return ActionParameters.IsInPositionToEveryone;
                case Old.ActionParameters.IsFirstHerosActionOnStreet:
                    return ActionParameters.IsFirstPlayersActionOnStreet;
                case Old.ActionParameters.IsLastHerosActionOnStreet:
                    return ActionParameters.IsLastPlayersActionOnStreet;
            }

            throw new NotImplementedException("Should convert " + par.ToString());
        }

        /// <summary>
        /// Each old nested action list becomes one ActionRow, keeping the order of rows and of
        /// actions. StreetDetails may end up null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreetFilterOptions ConvertStreetFilterOptions(Old.StreetFilterOptions oldStreetOptions)
        {
            StreetFilterOptions streetFilterOptions = new StreetFilterOptions()
            {
                Street = oldStreetOptions.Street,
                StreetDetails = ConvertStreetDetails(oldStreetOptions.StreetDetails),
                ActionRows = new List<ActionRow>(),
            };

            foreach (NestedList<Old.ActionInFilter> actionInFilterRow in oldStreetOptions.Actions)
            {
                ActionRow actionRow = new ActionRow();

                // The row is added before its actions are filled in. The list holds the same
                // object, so the later assignment shows up in the result.
                streetFilterOptions.ActionRows.Add(actionRow);

                actionRow.Actions = actionInFilterRow.List.Select(ConvertActionInFilter).ToList();
            }

            return streetFilterOptions;
        }

        /// <summary>
        /// Returns null for a missing or default details object, so callers must accept a null
        /// StreetDetails. The left/right pairs are wrapped in Old.Range so that ConvertRange
        /// applies its open-end rule to them too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreetDetails ConvertStreetDetails(Old.StreetDetails oldStreetDetails)
        {
            if (oldStreetDetails == null || oldStreetDetails.IsDefault) return null;

            return new StreetDetails()
            {
                InitialPlayersCountRange = ConvertRange(new Old.Range(oldStreetDetails.PlayersLeft, oldStreetDetails.PlayersRight)),
                InitialPotRange = ConvertRange(new Old.Range(oldStreetDetails.InitialPotLeft, oldStreetDetails.InitialPotRight))
            };
        }

        /// <summary>
        /// Extension method. Left is kept as is, and a right end almost equal to -1 or to
        /// double.MaxValue becomes PositiveInfinity. Example: (2, -1) and (2, double.MaxValue) both
        /// become (2, infinity), while (0, 5) is unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Range ConvertRange(this Old.Range oldRange)
        {
            return new Range(oldRange.Left, oldRange.Right.IsAlmostEqual(-1) || oldRange.Right.IsAlmostEqual(double.MaxValue) ? double.PositiveInfinity : oldRange.Right);
        }

        /// <summary>
        /// IsFullPreflopRange is true when every entry of PreflopRange is true, which includes an
        /// empty range. A blank SystemStr gives an empty card.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStrengthFilter ConvertHandStrengthFilter(Old.HandStrengthFilter oldHs)
        {
            var filter = new HandStrengthFilter
            {
                PreflopRange = oldHs.PreflopRange,
                IsFullPreflopRange = oldHs.PreflopRange.All(x => x),
                Card = !string.IsNullOrWhiteSpace(oldHs.SystemStr) ? ConvertExpressionToCard(oldHs.SystemStr, oldHs.DicId_HandStrengthCell) : new HandStrengthCard()
            };

            // When the parsed top card holds only one nested card, its wrapper is removed. For
            // example, "(1&2)" parses to a card whose single item is card(1, And, 2), and that
            // inner card becomes the filter's card.
            if (filter.Card != null && filter.Card.Items.Count == 1 && filter.Card.Items.First() is HandStrengthCard)
            {
                filter.Card = filter.Card.Items[0] as HandStrengthCard;
            }

            return filter;
        }

        /// <summary>
        /// Recursive descent over the expression text. Spaces are removed and each '|' operand is
        /// put in parentheses first. Each character then adds one item: a parenthesized group
        /// becomes a nested card, a negated cell or a plain cell; '&amp;', '!' and '|' add operator
        /// items; a run of digits is a cell id looked up in dicCells. Example: "1&amp;2|3" becomes
        /// "(1&amp;2)|(3)" and yields [card(1, And, 2), Or, cell 3].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStrengthCard ConvertExpressionToCard(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            expression = expression.Replace(" ", "");
            expression = AddScopesForOr(expression);
            HandStrengthCard handStrengthCard = new HandStrengthCard();

            string inScopesExpression;

            for (int i = 0; i < expression.Length; i++)
            {
                string sybol = expression[i].ToString();

                switch (sybol)
                {
                    case "(":
                        inScopesExpression = GetExpressionInScopes(expression, i);
                        // Jumps to the matching ')', and the loop increment then moves past it.
                        // For "(12&3)" at index 0 the inner text has length 4, so i becomes 5, the
                        // closing parenthesis.
                        i += inScopesExpression.Length + 1;

                        if (IsExpressionConvertableToCard(inScopesExpression))
                        {
                            handStrengthCard.Items.Add(ConvertExpressionToCard(inScopesExpression, dicCells));
                        }
                        else if (IsEpressionNotAndSingleCell(inScopesExpression))
                        {
                            // A negated single cell such as "!5" is folded into the operator
                            // before it: And becomes AndNot, Or becomes OrNot, and a preceding Not
                            // is removed, so two negations cancel. With no operator before it, a
                            // Not item is added instead.
                            if (handStrengthCard.Items.LastOrDefault() is HandStrengthCardOperator)
                            {
                                HandStrengthCardOperator op = handStrengthCard.Items.Last().Cast<HandStrengthCardOperator>();
                                if (op.Operator == HandStrengthOperators.And)
                                {
                                    op.Operator = HandStrengthOperators.AndNot;
                                }
                                else if (op.Operator == HandStrengthOperators.Or)
                                {
                                    op.Operator = HandStrengthOperators.OrNot;
                                }
                                else if (op.Operator == HandStrengthOperators.Not)
                                {
                                    handStrengthCard.Items.Remove(op);
                                }
                            }
                            else
                            {
                                handStrengthCard.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.Not });
                            }

                            // The cell itself is added without negation, since the negation now
                            // lives in the operator item.
                            handStrengthCard.Items.Add(ConvertExpressionToCell(inScopesExpression.Remove("!"), dicCells));
                        }
                        else
                        {
                            handStrengthCard.Items.Add(ConvertExpressionToCell(inScopesExpression, dicCells));
                        }
                        break;

                    case "&":
                        handStrengthCard.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.And });
                        break;

                    case "!":
                        handStrengthCard.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.Not });
                        break;

                    case "|":
                        handStrengthCard.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.Or });
                        break;

                    default:
                        // Any other character starts a cell id. The index moves on by the number
                        // of digits minus one so that the increment lands just after the id; for
                        // example, id 12 at index 3 leaves i at 4, and the next pass reads index
                        // 5. An unknown id makes dicCells throw KeyNotFoundException.
                        int cellId = ReadInt(expression, i);
                        i += cellId.ToString().Length - 1;
                        handStrengthCard.Items.Add(ConvertHandStrengthCell(dicCells[cellId]));
                        break;
                }
            }

            return handStrengthCard;
        }

        /// <summary>
        /// Reads the first number in the text, skipping anything before it, and converts that cell.
        /// It is used for a parenthesized group holding a single cell, with or without '!'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStrengthCardCell ConvertExpressionToCell(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            return ConvertHandStrengthCell(dicCells[ReadInt(expression, 0)]);
        }

        /// <summary>
        /// Skips characters until the first digit, then collects the digits that follow and stops
        /// at the next non-digit. Example: "!45&amp;3" from index 0 gives 45. With no digit from
        /// index onward, int.Parse receives null and throws ArgumentNullException; too many digits
        /// throw OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadInt(string systemStr, int index)
        {
            string symbols = "0123456789";
            bool readed = false;
            string readInt = null;

            for (int i = index; i < systemStr.Length; i++)
            {
                if (symbols.Contains(systemStr[i]))
                {
                    readInt += systemStr[i];
                    readed = true;
                }
                else if (readed)
                {
                    break;
                }
            }

            return int.Parse(readInt);
        }

        /// <summary>
        /// Returns the text between the '(' at openScopeIndex and its matching ')', leaving both
        /// out. A count of nested '(' keeps inner ')' in the result: for "(1&amp;(2|3))&amp;4" at 0
        /// the result is "1&amp;(2|3)". Without a matching ')', the rest of the string is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExpressionInScopes(string systemStr, int openScopeIndex)
        {
            int subScopesOpen = 0;
            string res = null;

            for (int i = openScopeIndex + 1; i < systemStr.Length; i++)
            {
                if (systemStr[i] == '(') subScopesOpen++;
                else if (systemStr[i] == ')')
                {
                    if (subScopesOpen == 0)
                    {
                        break;
                    }
                    else
                    {
                        subScopesOpen--;
                    }
                }

                res += systemStr[i];
            }

            return res;
        }

        /// <summary>
        /// Gives '|' the lowest precedence by putting each side in its own parentheses. For each
        /// '|' it inserts ')' before it and '(' after it. It then scans right for the first ')'
        /// that does not close a '(' met on the way and inserts ')' there, or appends one at the
        /// end. It scans left the same way to insert the matching '(' or prepend one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddScopesForOr(string systemStr)
        {
            string newStr = systemStr;

            for (int i = 0; i < newStr.Length; i++)
            {
                if (newStr[i] == '|')
                {
                    // The '(' is inserted first so that inserting ')' at i does not shift its
                    // position. After both inserts, '|' is at i+1 and the new '(' at i+2, so the
                    // right scan starts at i+3.
                    newStr = newStr.Insert(i + 1, "(");
                    newStr = newStr.Insert(i, ")");
                    bool closeScopeAdded = false;

                    for (int y = i + 3; y < newStr.Length; y++)
                    {
                        if (newStr[y] == '(')
                        {
                            closeScopeAdded = true;
                        }
                        else if (newStr[y] == ')')
                        {
                            if (!closeScopeAdded)
                            {
                                newStr = newStr.Insert(y, ")");
                                break;
                            }

                            closeScopeAdded = false;
                        }

                        if (y == newStr.Length - 1)
                        {
                            newStr = newStr.Insert(y + 1, ")");
                            break;
                        }
                    }

                    bool openScopeAdded = false;

                    for (int y = i - 1; y >= 0; y--)
                    {
                        if (newStr[y] == ')')
                        {
                            openScopeAdded = true;
                        }
                        else if (newStr[y] == '(')
                        {
                            if (!openScopeAdded)
                            {
                                newStr = newStr.Insert(y, "(");
                                break;
                            }

                            openScopeAdded = false;
                        }

                        if (y == 0)
                        {
                            newStr = newStr.Insert(y, "(");
                            break;
                        }
                    }

                    // The left insert moved '|' to i+2, so skipping two plus the loop increment
                    // resumes at the '(' after it. Example: "1&2|3" becomes "(1&2)|(3)", and
                    // scanning continues at index 6.
                    i += 2;
                }
            }

            return newStr;
        }

        /// <summary>
        /// True when the group contains a binary operator, so it must become a nested card rather
        /// than a single cell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsExpressionConvertableToCard(string expression)
        {
            return expression.Contains("|") || expression.Contains("&");
        }

        /// <summary>
        /// True for a group that has '!' but no '&amp;' or '|', such as "!7", which is read as one
        /// negated cell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEpressionNotAndSingleCell(string expression)
        {
            return !expression.Contains("|") && !expression.Contains("&") && expression.Contains("!");
        }

        /// <summary>
        /// Board masks are converted for all three streets. The hand value mask goes only into the
        /// slot of the street named by HandValueStreet; for any other street no hand value mask is
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStrengthCardCell ConvertHandStrengthCell(Old.HandStrengthFilterCell oldCell)
        {
            var handStrengthCell = new HandStrengthCardCell
            {
                FlopBoardMask = ConvertFlopBoardMask(oldCell.FlopBoardMask),
                TurnBoardMask = ConvertTurnBoardMask(oldCell.TurnBoardMask),
                RiverBoardMask = ConvertRiverBoardMask(oldCell.RiverBoardMask)
            };

            if (oldCell.HandValueStreet == Streets.Flop)
            {
                handStrengthCell.FlopHandValueMask = ConvertHandValueMask(oldCell.HandValueMask);
            }
            else if (oldCell.HandValueStreet == Streets.Turn)
            {
                handStrengthCell.TurnHandValueMask = ConvertHandValueMask(oldCell.HandValueMask);
            }
            else if (oldCell.HandValueStreet == Streets.River)
            {
                handStrengthCell.RiverHandValueMask = ConvertHandValueMask(oldCell.HandValueMask);
            }

            return handStrengthCell;
        }

        /// <summary>
        /// Converts flag by flag. Flags with the same name in the new enum are OR-ed in,
        /// TwoPairOrTrips expands to TwoPairs, Trips and Set, and any other flag throws
        /// NotImplementedException. The result starts at default, so a mask that yields no flags
        /// converts to the default value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HandValues ConvertHandValueMask(Old.HandValues mask)
        {
            HandValues result = default(HandValues);

            foreach (Old.HandValues flag in EnumHelper.GetFlags(mask))
            {
                HandValues converted;

                if (Enum.TryParse(flag.ToString(), out converted))
                {
                    result |= converted;
                }
                else if (flag == Old.HandValues.TwoPairOrTrips)
                {
                    result |= HandValues.TwoPairs;
                    result |= HandValues.Trips;
                    result |= HandValues.Set;
                }
                else throw new NotImplementedException("Should convert " + flag);
            }

            return result;
        }

        /// <summary>
        /// Same-named flags map directly, and combined old card ranges are split into one flag per
        /// card; for example SecondCardT8 becomes SecondCardT, SecondCard9 and SecondCard8. Any
        /// other unmatched flag throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FlopBoard ConvertFlopBoardMask(Old.FlopBoard mask)
        {
            FlopBoard result = default(FlopBoard);

            foreach (Old.FlopBoard flag in EnumHelper.GetFlags(mask))
            {
                FlopBoard converted;

                if (Enum.TryParse(flag.ToString(), out converted))
                {
                    result |= converted;
                    continue;
                }

                switch (flag)
                {
                    case Old.FlopBoard.SecondCardQJ: result |= FlopBoard.SecondCardQ; result |= FlopBoard.SecondCardJ; break;
                    case Old.FlopBoard.SecondCardT8: result |= FlopBoard.SecondCardT; result |= FlopBoard.SecondCard9; result |= FlopBoard.SecondCard8; break;
                    case Old.FlopBoard.ThirdCardQJ: result |= FlopBoard.ThirdCardQ; result |= FlopBoard.ThirdCardJ; break;
                    case Old.FlopBoard.ThirdCardT8: result |= FlopBoard.ThirdCardT; result |= FlopBoard.ThirdCard9; result |= FlopBoard.ThirdCard8; break;
                    case Old.FlopBoard.HighCard98:
                        result |= FlopBoard.HighCard9;
                        result |= FlopBoard.HighCard8;
                        break;
                    case Old.FlopBoard.HighCardT8:
                        result |= FlopBoard.HighCardT;
                        result |= FlopBoard.HighCard9;
                        result |= FlopBoard.HighCard8;
                        break;
                    case Old.FlopBoard.HighCardQJ:
                        result |= FlopBoard.HighCardQ;
                        result |= FlopBoard.HighCardJ;
                        break;
                    case Old.FlopBoard.SecondCard98: result |= FlopBoard.SecondCard9; result |= FlopBoard.SecondCard8; break;
                    default: throw new NotImplementedException("Should convert " + flag);
                }
            }
            return result;
        }

        /// <summary>
        /// Old turn card groups are split into the new per-card flags: TLower becomes T, 72, 9 and
        /// 8, and KJ becomes K, Q and J. A maps to TurnCardA when the name match fails. Other
        /// unmatched flags throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TurnBoard ConvertTurnBoardMask(Old.TurnBoard mask)
        {
            TurnBoard result = default(TurnBoard);

            foreach (Old.TurnBoard flag in EnumHelper.GetFlags(mask))
            {
                TurnBoard converted;

                if (Enum.TryParse(flag.ToString(), out converted))
                {
                    result |= converted;
                    continue;
                }

                switch (flag)
                {
                    case Old.TurnBoard.TLower: result |= TurnBoard.TurnCardT; result |= TurnBoard.TurnCard72; result |= TurnBoard.TurnCard9; result |= TurnBoard.TurnCard8; break;
                    case Old.TurnBoard.KJ: result |= TurnBoard.TurnCardK; result |= TurnBoard.TurnCardQ; result |= TurnBoard.TurnCardJ; break;
                    case Old.TurnBoard.A: result |= TurnBoard.TurnCardA; break;
                    default: throw new NotImplementedException("Should convert " + flag);
                }
            }

            return result;
        }

        /// <summary>
        /// Works the same way as the turn conversion, for river cards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static RiverBoard ConvertRiverBoardMask(Old.RiverBoard mask)
        {
            RiverBoard result = default(RiverBoard);

            foreach (Old.RiverBoard flag in EnumHelper.GetFlags(mask))
            {
                RiverBoard converted;

                if (Enum.TryParse(flag.ToString(), out converted))
                {
                    result |= converted;
                    continue;
                }

                switch (flag)
                {
                    case Old.RiverBoard.TLower: result |= RiverBoard.RiverCardT; result |= RiverBoard.RiverCard72; result |= RiverBoard.RiverCard9; result |= RiverBoard.RiverCard8; break;
                    case Old.RiverBoard.KJ: result |= RiverBoard.RiverCardK; result |= RiverBoard.RiverCardQ; result |= RiverBoard.RiverCardJ; break;
                    case Old.RiverBoard.A: result |= RiverBoard.RiverCardA; break;
                    default: throw new NotImplementedException("Should convert " + flag);
                }
            }
            return result;
        }
    }
}
