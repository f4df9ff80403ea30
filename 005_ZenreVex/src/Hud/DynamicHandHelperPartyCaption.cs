/*
 * Turns a raw dynamic hand-history message that carries a window handle into a parsed Hand for the
 * HUD, or null when the message is not usable. OnReceived runs under one lock because the
 * 20-second game-number set is shared between calls. The message is read as a handle line, an
 * optional SITOUT line, an optional "#Game" line and then the hand text. Seat sit-out flags from
 * the mask are then applied, and hands whose game number is not yet in the set are flagged as
 * startup hands.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand OnReceived(string msg)
        {
            // The lock serializes parsing, so two messages cannot both see the same game number as
            // new and both flag it as a startup hand.
            lock (lck)
            {
                Hand hand_ = null;

                try
                {
                    LogSessions.Hud.LogString("PP Dynamic", msg);
                    // Messages without "Dealt to " are ignored and return null.
                    if (msg.Contains("Dealt to "))
                    {
                        // The handle is read as hex text, so "HANDLE=1A2B" gives the window handle
                        // 0x1A2B.
                        var handle = new IntPtr(long.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n"), System.Globalization.NumberStyles.HexNumber));
                        // Moves msg past the handle line so that the next StartsWith checks look
                        // at the following line.
                        msg = msg.FromFirstToEnd("\r\n");
                        string sitoutHex = null;
                        if (msg.StartsWith("SITOUT"))
                        {
                            sitoutHex = msg.BetweenFirstAndNext("SITOUT=", "\r\n");
                            msg = msg.FromFirstToEnd("\r\n");
                        }

                        if (msg.StartsWith("#Game"))
                        {
                            msg = msg.FromFirstToEnd("\r\n");
                        }

                        var hand = Hand.FromPartyPokerDynamicHhOrCatch(msg, regHelper, handle);

                        // A parsed hand is accepted only if some player posted the big blind first
                        // and some player posted the small blind first; otherwise null is
                        // returned.
                        if (hand != null && hand.Players.Any(x => x.PostedBigBlindFirst) && hand.Players.Any(x => x.PostedSmallBlindFirst))
                        {
                            hand.IsDynamic = true;

                            hand.TableHwnd = handle;

                            // The hand counts as being in its initial state while it has no
                            // actions yet.
                            hand.IsInInitialState = !hand.GetAllActions().Any();

                            // dynamic hand histories do not contain hero info or nick
                            if (hand.Heroname == null)
                            {
                                hand.Heroname = heronameProvider.GetHeroname(hand.Room, hand.Players.ToList(x => x.Nickname));
                            }

                            if (sitoutHex != null)
                            {
                                // The mask is hex, so "5" gives 0b101 and tests true for indexes 0
                                // and 2, that is seats 1 and 3.
                                int sitoutInt = int.Parse(sitoutHex, System.Globalization.NumberStyles.HexNumber);

                                for (int i = 0; i < hand.TableSize; i++)
                                {
                                    if (Common.BitHelper.GetBits(sitoutInt, 1, i) > 0)
                                    {
                                        // In tourneys a flagged player stays in the hand and is
                                        // only marked as sitting out.
                                        if (hand.IsTourney)
                                        {
                                            var player = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                            if (player != null)
                                            {
                                                player.IsSittingOut = true;
                                            }
                                        }
                                        else
                                        {
                                            var player = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                            // In cash games a flagged player is removed, but only
                                            // if they have no action on any street, so players who
                                            // acted are kept.
                                            if (player != null && !hand.StreetDatas.Any(s => s.Actions.Any(y => y.Nickname == player.Nickname)))
                                            {
                                                hand.Players.Remove(player);
                                            }
                                        }
                                    }
                                }
                            }

                            hand.SideSoftware = SideSoftware.PartyCaption;

                            // A game number not seen within its expiry window marks the hand as a
                            // startup hand; later messages for the same game within that window do
                            // not.
                            if (!gameNumbers.Contains(hand.GameNumber))
                            {
                                hand.IsStartupDynamicHand = true;
                                gameNumbers.AddExpirable(hand.GameNumber);
                            }

                            hand_ = hand;
                        }
                    }
                } catch (Exception e)
                {
                    LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, e, null, Level.Error);
                }

                return hand_;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandDynamicId(string msg)
        {
            // The dynamic id is the first element msg.GetStrokes() returns.
            return msg.GetStrokes()[0];
        }

        public DynamicHandHelperPartyCaption()
        {
            heronameProvider = Workflow.Get<IHeronameProvider>();
            // Each entry's expiry is its time plus 20 seconds, as the lambda gives it.
            gameNumbers = new ExpirableHashSet<long>((x) => x.AddSeconds(20));
            regHelper = Workflow.Get<IRegHelper>();
            lck = new object();
        }

        private readonly IHeronameProvider heronameProvider;

        private readonly ExpirableHashSet<long> gameNumbers;

        private readonly IRegHelper regHelper;

        /// <summary>
        /// The lock object is used only by OnReceived.
        /// </summary>
        private object lck;
    }
}
