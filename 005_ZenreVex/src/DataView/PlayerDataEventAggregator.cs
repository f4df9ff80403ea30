/*
 * Lets views register callbacks for one player's data item in one game type, and runs them when a
 * derived class reports that the item changed. A change also reaches subscribers of the parent
 * game types. Subjects are held only weakly, so entries whose subject was collected are dropped
 * the next time their key fires.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public class PlayerDataEventAggregator
    {
        private object _sync = new object();
        protected readonly Dictionary<DataKey, List<SubjectAction>> Subscribers
            = new Dictionary<DataKey, List<SubjectAction>>();

        public void Subscribe<T>(int dataId, PlayerAliasKey player, GameType gameType, T subject, Action<T> action)
        {
            lock (_sync)
            {
                // The typed action is wrapped so it can be stored as Action<object>, and the
                // subject is cast back to T when it fires.
                Subscribers.AddOrAddToList(new DataKey { Dataid = dataId, Player = player, GameType = gameType }, new SubjectAction(subject, x => action((T)x)));
            }
        }

        protected void OnDataChanged(PlayerAliasKey player, int dataId, GameType originGameType)
        {
            // Union puts the origin game type first, then its parents, and drops duplicates, so no
            // key is notified twice in one change.
            foreach (GameType gameType in originGameType.ToIEnumerableWithSingleItem().Union(ConfigGameTypes.I.GetParentGametypes(originGameType)))
            {
                DataKey key = new DataKey { Player = player, Dataid = dataId, GameType = gameType };
                if (Subscribers.TryGetValue(key, out var subjectActions))
                    foreach (SubjectAction subjectAction in subjectActions.ToList())
                    {
                        object subject = subjectAction.SubjectWeakReference.Target;
                        if (subject == null)
                        {
                            subjectActions.Remove(subjectAction);
                            continue;
                        }
                        subjectAction.Action(subject);
                    }
            }
        }

        protected struct SubjectAction
        {
            /// <summary>
            /// A weak reference, so a subscription alone does not keep its subject alive.
            /// </summary>
            public WeakReference SubjectWeakReference;
            public Action<object> Action;

            public SubjectAction(object subject, Action<object> action)
            {
                SubjectWeakReference = new WeakReference(subject);
                Action = action;
            }
        }

        /// <summary>
        /// Used as a dictionary key; struct equality compares all three fields, so a change matches
        /// only subscriptions with the same data id, player and game type.
        /// </summary>
        protected struct DataKey
        {
            public int Dataid;
            public PlayerAliasKey Player;
            public GameType GameType;
        }
    }
}
