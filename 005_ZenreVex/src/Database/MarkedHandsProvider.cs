using System;
using System.Collections.Generic;
using Common;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps the marked hands in the program's database, as one key_value entry listing
    /// "room:gamenumber" pairs, rewritten on every change. Marking publishes HandMarked and
    /// unmarking HandUnmarked.
    /// </summary>
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        public const string MarkedHandsKey = "marked_hands";

        private readonly HashSet<string> _markedHands = new HashSet<string>();
        private readonly object _sync = new object();

        /// <summary>
        /// Reads the stored marks and returns this provider.
        /// </summary>
        public MarkedHandsProvider Load()
        {
            lock (_sync)
            {
                _markedHands.Clear();
                var value = DatabaseService.GetValue(MarkedHandsKey);
                if (!string.IsNullOrEmpty(value))
                    _markedHands.UnionWith(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }

            return this;
        }

        public void Mark(Hand hand)
        {
            lock (_sync)
            {
                if (!_markedHands.Add(GetKey(hand)))
                    return;
                Save();
            }

            Workflow.EventAggregator.GetEvent<HandMarked>().Publish(hand);
        }

        public void Unmark(Hand hand)
        {
            lock (_sync)
            {
                if (!_markedHands.Remove(GetKey(hand)))
                    return;
                Save();
            }

            Workflow.EventAggregator.GetEvent<HandUnmarked>().Publish(hand);
        }

        public bool IsHandMarked(Hand hand)
        {
            lock (_sync)
            {
                return _markedHands.Contains(GetKey(hand));
            }
        }

        private static string GetKey(Hand hand)
        {
            return (int)hand.Room + ":" + hand.GameNumber;
        }

        private void Save()
        {
            DatabaseService.SetValue(MarkedHandsKey, string.Join(",", _markedHands));
        }
    }
}
