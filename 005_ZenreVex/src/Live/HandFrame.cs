/*
 * Holds the state of one hand: its HandInfo and the current StreetFrame. Every player lookup,
 * listing and removal goes through StreetFrame.PlayerFramesSet, so StreetFrame must be set before
 * any of them is used. FromHand is the path that sets HandInfo and StreetFrame together.
 */
using ZenreVex.ParseAndProcess;
using CalsaLiaLive.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class HandFrame
    {
        public HandInfo HandInfo;
        public StreetFrame StreetFrame;
        public PotFrame Pot;
        public PotFrame PotFrame;
        public bool IsCompleted;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(int seatNmb) => StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(string nickname) => StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);

        /// <summary>
        /// The Find overloads return whatever the set returns when no player matches. The Get
        /// overloads turn a null result into an InvalidOperationException that names the seat or
        /// nickname.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame GetPlayerFrame(int seatNmb)
        {
            PlayerFrame player = StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);
            if(player == null) throw new InvalidOperationException($"Player on seat {seatNmb} not found in the frame");
            return player;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame GetPlayerFrame(string nickname)
        {
            PlayerFrame player = StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);
            if (player == null) throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found in the frame");
            return player;
        }

        public IEnumerable<PlayerFrame> PlayerFrames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetFrame.PlayerFramesSet.PlayerFrames; }
        }

        public PlayerFrame Dealer
        {
            // Returns null when no player in the current street frame has IsDealer set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetFrame.PlayerFramesSet.PlayerFrames.FirstOrDefault(x => x.Player.IsDealer); }
        }

        public IEnumerable<PlayerFrame> EnumeratePlayersAfterDealer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The list is sorted by seat so the order follows the table and not the set's own
                // order. For seats 2, 5 and 9 with the dealer on seat 5, index 1 is passed to
                // RoundEnumerateNext.
                IList<PlayerFrame> players = StreetFrame.PlayerFramesSet.PlayerFrames.OrderBy(x => x.Player.SeatNmb).ToList();
                return players.RoundEnumerateNext(players.IndexOf(x => x.Player.IsDealer));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandFrame FromHand(Hand hand)
        {
            // FromHand leaves Pot, PotFrame and IsCompleted at their defaults: null, null and
            // false.
            var result = new HandFrame();
            result.HandInfo = HandInfo.FromHand(hand);
            result.StreetFrame = StreetFrame.FromHand(hand);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayer(PlayerInfo player)
        {
            // Only the current street frame's player set is changed.
            StreetFrame.PlayerFramesSet.RemovePlayer(player);
        }
    }
}
