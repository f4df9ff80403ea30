/*
 * Protobuf-serializable summary of one street for a hand plot. FromStreetData copies the starting
 * pot, the pot in big blinds, the board abbreviations, and the number of active plus all-in
 * players. It then walks the actions in order and merges each run of consecutive folds into one
 * MultipleFoldsActionHandPlotInfo placed where the run occurred. Every other action becomes a
 * SingleActionHandPlotInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class StreetHandPlotInfo
    {
        /// <summary>
        /// The member numbers define the serialized layout, so renumbering them breaks reading of
        /// data that was already written.
        /// </summary>
        [ProtoMember(1)]
        public Streets Street;
        [ProtoMember(2)]
        public double Pot;
        [ProtoMember(3)]
        public double PotInBb;
        [ProtoMember(4)]
        public string Board;
        [ProtoMember(5)]
        public int PlayersCount;
        [ProtoMember(6)]
        public List<IActionHandPlotInfo> Actions;

        public static StreetHandPlotInfo FromStreetData(StreetData streetData)
        {
            var result = new StreetHandPlotInfo
            {
                Street = streetData.Street,
                Pot = streetData.InitialPot,
                PotInBb = streetData.InitialPotInBB,
                PlayersCount = streetData.ActivePlayersCount + streetData.PlayersInAllinCount,
                Board = streetData.BoardCards?.AggregateToStr(c => c.Abbreviation),
                Actions = new List<IActionHandPlotInfo>()
            };

            var foldsCount = 0;
            // The folds list and foldsCount grow together; the list is cleared after each flush so
            // that separate runs do not mix.
            var folds = new List<ActionInHand>();
            foreach (var action in streetData.Actions)
            {
                if (action.Type == ActionTypes.Fold)
                {
                    foldsCount++;
                    folds.Add(action);
                    continue;
                }

                if (foldsCount > 0)
                {
                    result.Actions.Add(new MultipleFoldsActionHandPlotInfo
                    {
                        FoldsCount = foldsCount,
                        FoldActions = folds.Select(SingleActionHandPlotInfo.FromActionInHand).ToList()
                    });
                    folds.Clear();
                }

                result.Actions.Add(SingleActionHandPlotInfo.FromActionInHand(action));
                foldsCount = 0;
            }

            // Trailing folds still get their own group: the actions Fold, Fold, Call, Fold give
            // group(2), Call, group(1).
            if (foldsCount > 0)
            {
                result.Actions.Add(new MultipleFoldsActionHandPlotInfo
                {
                    FoldsCount = foldsCount,
                    FoldActions = folds.Select(SingleActionHandPlotInfo.FromActionInHand).ToList()
                });
            }

            return result;
        }
    }
}
