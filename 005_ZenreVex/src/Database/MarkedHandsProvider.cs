using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps the marked hands in the program's database, as one key_value entry listing
    /// "room:gamenumber" pairs in the order they were marked, rewritten on every change. Marking
    /// publishes HandMarked and unmarking HandUnmarked.
    /// </summary>
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        public const string MarkedHandsKey = "marked_hands";

        private readonly List<string> _markedHands = new List<string>();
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
                    _markedHands.AddRange(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct());
            }

            return this;
        }

        public void Mark(Hand hand)
        {
            lock (_sync)
            {
                var key = GetKey(hand);
                if (_markedHands.Contains(key))
                    return;
                _markedHands.Add(key);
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

        /// <summary>
        /// Reads the marked hands from handhistory in one query; marks whose hand is not stored, or
        /// does not parse, are left out.
        /// </summary>
        public List<Hand> GetMarkedHands()
        {
            List<string> keys;
            lock (_sync)
            {
                keys = _markedHands.ToList();
            }

            var hands = new Dictionary<string, Hand>();
            if (keys.Count > 0)
            {
                var rooms = keys.Select(x => short.Parse(x.Split(':')[0])).ToArray();
                var gameNumbers = keys.Select(x => long.Parse(x.Split(':')[1])).ToArray();

                using (var conn = ConnectionProvider.GetOpened())
                using (var cmd = new NpgsqlCommand(
                    @"SELECT hh_id, room_id, hh FROM handhistory
                      WHERE (room_id, gamenumber) IN (SELECT * FROM unnest(@rooms, @gamenumbers))", conn))
                {
                    cmd.Parameters.AddWithValue("rooms", rooms);
                    cmd.Parameters.AddWithValue("gamenumbers", gameNumbers);
                    using (var dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            try
                            {
                                var hand = Hand.FromDatabaseHh(dr[0].ToInt(), (Rooms)dr[1].ToInt(), dr[2].ToString());
                                if (hand != null)
                                    hands[GetKey(hand)] = hand;
                            }
                            catch (Exception e)
                            {
                                LogSessions.Database.LogExceptionUnique("in MarkedHandsProvider.GetMarkedHands", e);
                            }
                        }
                    }
                }
            }

            return Enumerable.Reverse(keys).Where(hands.ContainsKey).Select(x => hands[x]).ToList();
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
