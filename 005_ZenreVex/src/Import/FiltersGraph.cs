using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Filters arranged so that a filter is checked only where it can hit: a filter whose
    /// opportunities all lie within another filter's opportunities (or cases) is a child of that
    /// filter and is checked only for the players who had that filter's opportunity (case). The
    /// root carries no filter; its children are always checked.
    /// </summary>
    public class FiltersGraph
    {
        public FiltersGraph(FiltersGraphNode rootNode)
        {
            RootNode = rootNode ?? throw new ArgumentNullException(nameof(rootNode));
        }

        public FiltersGraphNode RootNode { get; }

        /// <summary>
        /// Every node holding a filter.
        /// </summary>
        public IEnumerable<FiltersGraphNode> Nodes => RootNode.AllChildNodes;

        public int Count => Nodes.Count();

        /// <summary>
        /// Checks the filters for every player of the hand and adds each result with an
        /// opportunity to the player's statistics (for the hand's game type), the statistics being
        /// given by getPsd.
        /// </summary>
        public void BuildStats(HandAnalyzer analyzer, Func<PlayerInHand, PlayerStatisticsData> getPsd)
        {
            var hand = analyzer.Hand;
            foreach (var player in hand.Players)
            {
                var psd = getPsd(player);
                if (psd == null)
                    continue;

                foreach (var node in RootNode.ChildNodes)
                    Visit(node, analyzer, player, psd, hand.GameTypeOption.Id);
            }
        }

        /// <summary>
        /// The checks of the filters for the player of the hand, in graph order: only the results
        /// with an opportunity.
        /// </summary>
        public List<CheckFilterData> Check(HandAnalyzer analyzer, PlayerInHand player)
        {
            var result = new List<CheckFilterData>();
            foreach (var node in RootNode.ChildNodes)
                Collect(node, analyzer, player, result);
            return result;
        }

        private static void Visit(FiltersGraphNode node, HandAnalyzer analyzer, PlayerInHand player, PlayerStatisticsData psd, int gameTypeId)
        {
            if (node.FilterCheckProxy == null || node.Filter == null)
                return;

            var checkData = analyzer.CheckFilter(node.FilterCheckProxy, player);
            if (!checkData.HitCaseOpp.Opp)
                return;

            var fsd = psd.GetFilterStatDataOrCreate(node.Filter.Id, gameTypeId);
            psd.UpdateFilterStat(fsd, checkData);

            foreach (var child in node.ChildNodesOpp)
                Visit(child, analyzer, player, psd, gameTypeId);

            if (checkData.HitCaseOpp.Case)
            {
                foreach (var child in node.ChildNodesCase)
                    Visit(child, analyzer, player, psd, gameTypeId);
            }
        }

        private static void Collect(FiltersGraphNode node, HandAnalyzer analyzer, PlayerInHand player, List<CheckFilterData> result)
        {
            if (node.FilterCheckProxy == null)
                return;

            var checkData = analyzer.CheckFilter(node.FilterCheckProxy, player);
            if (!checkData.HitCaseOpp.Opp)
                return;

            result.Add(checkData);

            foreach (var child in node.ChildNodesOpp)
                Collect(child, analyzer, player, result);

            if (checkData.HitCaseOpp.Case)
            {
                foreach (var child in node.ChildNodesCase)
                    Collect(child, analyzer, player, result);
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var node in RootNode.ChildNodesCase)
                node.Print(sb, string.Empty, true);
            foreach (var node in RootNode.ChildNodesOpp)
                node.Print(sb, string.Empty, false);
            return sb.ToString();
        }
    }
}
