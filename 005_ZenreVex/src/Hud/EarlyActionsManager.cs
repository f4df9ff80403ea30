using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Holds back the actions and deals of a hand that reach a table before the hand's start
    /// (a StartHand or HandHistory message), and hands them over with the start. Only the latest
    /// game number of each table is kept: a message of a new game drops what was held for the old one.
    /// </summary>
    public static class EarlyActionsManager
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The game number whose start has been received, per table.
        /// </summary>
        private static readonly Dictionary<IntPtr, long> StartedGames = new Dictionary<IntPtr, long>();

        /// <summary>
        /// The game number and the actions held back for it, per table.
        /// </summary>
        private static readonly Dictionary<IntPtr, Tuple<long, List<IDynamicMessageData>>> HeldActions =
            new Dictionary<IntPtr, Tuple<long, List<IDynamicMessageData>>>();

        /// <summary>
        /// False when the message is an action of a hand whose start has not come yet: it is held
        /// back. Otherwise true; for a start, earlyActions are the actions held back for its hand
        /// in the order they came (null when there are none).
        /// </summary>
        public static bool OnMessageReceived(IDynamicMessageData message, out List<IDynamicMessageData> earlyActions)
        {
            earlyActions = null;

            lock (SyncRoot)
            {
                Tuple<long, List<IDynamicMessageData>> held;
                HeldActions.TryGetValue(message.TableHwnd, out held);

                if (message.Type == DynamicMessageTypes.StartHand || message.Type == DynamicMessageTypes.HandHistory)
                {
                    StartedGames[message.TableHwnd] = message.GameNumber;

                    if (held != null)
                    {
                        HeldActions.Remove(message.TableHwnd);
                        if (held.Item1 == message.GameNumber)
                            earlyActions = held.Item2;
                    }

                    return true;
                }

                if (StartedGames.TryGetValue(message.TableHwnd, out long startedGame) && startedGame == message.GameNumber)
                    return true;

                if (held == null || held.Item1 != message.GameNumber)
                    HeldActions[message.TableHwnd] = held = Tuple.Create(message.GameNumber, new List<IDynamicMessageData>());

                held.Item2.Add(message);
                return false;
            }
        }
    }
}
