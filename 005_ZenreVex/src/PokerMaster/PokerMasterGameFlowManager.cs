/*
 * Turns game-room state-change messages into live hand states and hand results, keyed per game
 * (game number plus uuid) and per table. HandleSCState first records the message. If the table has
 * moved to a new game number, it closes out the previous hand. It then converts the message into a
 * hand frame through a cached per-game converter and applies it to a cached per-game live hand
 * state. One lock guards all four dictionaries, and once a hand finishes, every entry with its
 * game number is dropped through RemoveFromCache. Results come from an iterator, so no work runs
 * until the caller enumerates.
 */
using System;
using System.Collections.Generic;
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterGameFlowManager
    {
        /// <summary>
        /// Holds one converter per game; GetHandStateConverter replaces it when it reports a
        /// joining player for the same key.
        /// </summary>
        private readonly Dictionary<GameIdentifier, SCStateToHandFrameConverter> stateConverters = new Dictionary<GameIdentifier, SCStateToHandFrameConverter>();
        private readonly Dictionary<GameIdentifier, HandStateLive> handStatesLive = new Dictionary<GameIdentifier, HandStateLive>();
        /// <summary>
        /// Holds every message received for a game until RemoveFromCache drops that game number.
        /// </summary>
        private readonly Dictionary<GameIdentifier, List<SCGameRoomStateChange>> messageProcessed = new Dictionary<GameIdentifier, List<SCGameRoomStateChange>>();
        /// <summary>
        /// Holds the last game seen on each table per uuid, so a change of game number marks the
        /// end of the previous hand.
        /// </summary>
        private readonly Dictionary<TableIdentifier, GameIdentifier> tablesToGames = new Dictionary<TableIdentifier, GameIdentifier>();
        private readonly object cacheLock = new object();
        /// <summary>
        /// A single yielded item: the built Hand, the live state it was built from, and whether
        /// that hand is finished.
        /// </summary>
        public class HandleSCStateResult
        {
            public Hand Hand;
            public HandStateLive HandState;
            public bool IsHandCompleted;
        }

        /// <summary>
        /// Yields up to two results: first the previous hand on this table, forced to completed,
        /// when the game number changed; then the hand updated by this message, when a frame and a
        /// live state exist. For example, a table recorded at game 100 receiving a message for game
        /// 101 yields game 100 completed, then game 101.
        /// </summary>
        public IEnumerable<HandleSCStateResult> HandleSCState(SCGameRoomStateChange scState)
        {
            lock (cacheLock)
            {
                messageProcessed.AddOrAddToList(GameIdentifier.FromState(scState), scState);

                var currentIdentifier = tablesToGames.GetValue(TableIdentifier.FromState(scState));
                // An identifier equal to the default struct means this table has no recorded game
                // yet.
                if (!currentIdentifier.Equals(new GameIdentifier()) && currentIdentifier.GameNumber != scState.GameNumber) // different game
                {
                    // The previous game may already have been removed from the cache, in which
                    // case nothing is yielded for it.
                    var currentHandStateLive = handStatesLive.GetValue(currentIdentifier);
                    if (currentHandStateLive != null)
                    {
                        currentHandStateLive.IsHandCompleted = true; // Mark the hand as completed

                        yield return new HandleSCStateResult()
                        {
                            Hand = Hand.FromHandStateLive(currentHandStateLive),
                            IsHandCompleted = currentHandStateLive.IsHandCompleted,
                            HandState = currentHandStateLive
                        };
                    }
                }

                // The table's current game is updated only after the comparison above, so the next
                // message sees this game.
                tablesToGames.AddOrSet(TableIdentifier.FromState(scState), GameIdentifier.FromState(scState));
            }

            // Conversion runs outside the lock; the lock is taken only to fetch or create the
            // converter.
            var handFrame = GetHandStateConverter(scState).HandleStateChange(scState);

            if (handFrame != null)
            {
                // Round-end and complete durations mark the frame completed whatever the converter
                // set.
                if (scState.HandStateInfo.HandState == HandStates.HAND_ROUND_END_DURATION ||
                    scState.HandStateInfo.HandState == HandStates.HAND_COMPLETE_DURATION)
                {
                    handFrame.IsCompleted = true;
                }

                var handStateLive = GetHandStateLive(handFrame, scState.Uuid);

                if (handStateLive != null)
                {
                    // Action types are filled from the live state before the frame is applied to
                    // it.
                    PokerMasterHandFrameActionHelper.FillActionTypes(handFrame, handStateLive);

                    handStateLive.HandleHandFrame(handFrame);

                    // The cache is cleared before yielding, but the result still references the
                    // live state.
                    if (handFrame.IsCompleted || handStateLive.IsHandCompleted)
                    {
                        // Remove the cached state of the finished game.
                        RemoveFromCache(handFrame.HandInfo.GameNumber);
                    }

                    yield return new HandleSCStateResult()
                    {
                        Hand = Hand.FromHandStateLive(handStateLive),
                        IsHandCompleted = handStateLive.IsHandCompleted,
                        HandState = handStateLive
                    };
                }
            }
        }

        private SCStateToHandFrameConverter GetHandStateConverter(SCGameRoomStateChange scState)
        {
            lock (cacheLock)
            {
                var key = GameIdentifier.FromState(scState);
                if (!stateConverters.TryGetValue(key, out var converter))
                {
                    // cache entry doesn't exists, create new converter
                    stateConverters.Add(key, converter = new SCStateToHandFrameConverter(scState));
                }
                else if (converter.IsAnyPayerJoined(scState))
                {
                    // cache entry seems to refer to other game, create new one
                    stateConverters[key] = converter = new SCStateToHandFrameConverter(scState);
                }

                return converter;
            }
        }

        /// <summary>
        /// Keyed by the frame's game number and the message uuid; like converters, an entry is
        /// rebuilt from this frame when a player joins.
        /// </summary>
        private HandStateLive GetHandStateLive(HandFrame handFrame, long uuid)
        {
            lock (cacheLock)
            {
                var key = new GameIdentifier { GameNumber = handFrame.HandInfo.GameNumber, Uuid = uuid };

                if (!handStatesLive.TryGetValue(key, out var handStateLive))
                {
                    handStatesLive.Add(key, handStateLive = HandStateLive.FromInitialHandFrame(handFrame, Common.LogSessions.PokerMaster));
                }
                else if (handStateLive.IsAnyPlayerJoined(handFrame))
                {
                    handStatesLive[key] = handStateLive = HandStateLive.FromInitialHandFrame(handFrame, Common.LogSessions.PokerMaster);
                }

                return handStateLive;
            }
        }

        /// <summary>
        /// Returns the messages HandleSCState recorded for this message's game number and uuid.
        /// </summary>
        public List<SCGameRoomStateChange> GetProcessedMessages(SCGameRoomStateChange scState)
        {
            lock (cacheLock)
                return messageProcessed.GetValue(GameIdentifier.FromState(scState));
        }

        /// <summary>
        /// Removes matching entries for every uuid but leaves tablesToGames intact, so the next
        /// message on that table can still detect a game change.
        /// </summary>
        public void RemoveFromCache(long gameNumber)
        {
            lock (cacheLock)
            {
                stateConverters.RemoveAll(x => x.Key.GameNumber == gameNumber);
                messageProcessed.RemoveAll(x => x.Key.GameNumber == gameNumber);
                handStatesLive.RemoveAll(x => x.Key.GameNumber == gameNumber);
            }
        }

        /// <summary>
        /// Dictionary key; default struct equality compares both fields.
        /// </summary>
        private struct GameIdentifier
        {
            public long GameNumber;
            public long Uuid;

            public static GameIdentifier FromState(SCGameRoomStateChange scState)
            {
                GameIdentifier output = new GameIdentifier();
                output.GameNumber = scState.GameNumber;
                output.Uuid = scState.Uuid;
                return output;
            }
        }

        /// <summary>
        /// The same table id under different uuids is tracked separately.
        /// </summary>
        private struct TableIdentifier
        {
            public long TableId;

            public long Uuid;

            public static TableIdentifier FromState(SCGameRoomStateChange scState)
            {
                TableIdentifier output = new TableIdentifier();

                output.TableId = scState.HandStateInfo.TableInfo.TableId;

                output.Uuid = scState.Uuid;
                
                return output;
            }
        }
    }
}
