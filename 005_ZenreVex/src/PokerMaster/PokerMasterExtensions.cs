/*
 * Builds the shared hand model from PokerMaster room-state packets: a hand header with stakes,
 * table, game type and hero comes from the whole packet, and each seated player entry gives an
 * initial frame with stack, bet and last action. ExtractInitialPlayerFrame combines
 * ExtractInitialPlayerInfo and ExtractLiveActionType for the same player entry. It passes along
 * the enclosing packet so the hero can be matched by Uuid and the hand stage and ante can be read.
 * No state is kept between calls.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Poker;
using ZenreVex.Live;

namespace ZenreVex.PokerMaster
{
    public static class PokerMasterExtensions
    {
        #region SCGameRoomStateChange

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo ExtractHandInfo(this SCGameRoomStateChange scState)
        {
            var newHand = new HandInfo();

            HandStateInfo hand = scState.HandStateInfo;

            newHand.Room = Rooms.PokerMaster;
            newHand.Ante = hand.TableInfo.Ante;
            newHand.BBAmount = hand.TableInfo.BigBlind;
            newHand.SBAmount = hand.TableInfo.SmallBlind;
            newHand.Currency = Currencies.Yuan;
            // The start time is the local clock at the moment of extraction, not a time carried by
            // the packet.
            newHand.StartDate = DateTime.Now;
            newHand.GameNumber = hand.FullGameNumber;
            newHand.IsOmaha = hand.TableInfo.GameType.IsOmaha();
            newHand.IsTourney = hand.TableInfo.GameType.IsTourney();
            newHand.TableSize = hand.TableInfo.TableSize;
            newHand.TableName = hand.TableInfo.TableId.ToString();
            // A flagged straddle is taken as twice the big blind, so a big blind of 2 gives a
            // straddle of 4; without the flag it is 0.
            newHand.Straddle = hand.HasStraddle ? hand.TableInfo.BigBlind * 2 : 0;

            PMPlayerHandStateInfo hero = hand.FindHero(scState.Uuid);

            // When no player matches the packet Uuid, HasHero and Heroname keep their defaults.
            if (hero != null)
            {
                newHand.HasHero = true;
                newHand.Heroname = hero.Nickname;
            }

            return newHand;
        }



        #endregion

        #region PMPlayerHandStateInfo

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerFrame ExtractInitialPlayerFrame(this PMPlayerHandStateInfo scState,
                SCGameRoomStateChange SCGameRoomStateChange)
        {
            // LastAction and LastActionOnStreet come from the same call, so a fresh frame starts
            // with both equal.
            return new PlayerFrame
            {
                Player = scState.ExtractInitialPlayerInfo(SCGameRoomStateChange),
                BetAmount = scState.BetAmount,
                LastAction = scState.ExtractLiveActionType(),
                LastActionOnStreet = scState.ExtractLiveActionType(),
                Stacksize = scState.LRemainStacks
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LiveActionType ExtractLiveActionType(this PMPlayerHandStateInfo scPlayerState)
        {
            UserGameStates state;

            state = scPlayerState.GameState;

            ActionTypes? actionType;

            // Only all-in, bet, call and raise produce an action type. Waiting, sit-out and
            // waiting-for-blind states give an empty action, and any other state returns the
            // default struct.
            switch (state)
            {
                case UserGameStates.AllIn:
                case UserGameStates.Bet:
                case UserGameStates.Call:
                case UserGameStates.Raise:
                    var action = scPlayerState.GameState.ToAction();

                    // A null result from ToAction still yields a LiveActionType, but with no
                    // action type.
                    actionType = action != null
                            ? (ActionTypes?)((CalsaLiaLive.ActionType)action).ToActionTypes()
                            : null;

                    break;
                case UserGameStates.Waiting:
                case UserGameStates.SitOut:
                case UserGameStates.WaitBB:
                case UserGameStates.WaitSB:
                    return new LiveActionType(null, false);
                default:
                    return default(LiveActionType);
            }

            return new LiveActionType(actionType, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo ExtractInitialPlayerInfo(this PMPlayerHandStateInfo scState,
            SCGameRoomStateChange SCGameRoomStateChange)
        {
            PlayerInfo playerInfo = new PlayerInfo
            {
                InitialStacksize = scState.LRemainStacks,
                IsDealer = scState.IsDealer,
                Nickname = $"{scState.UserInfo.SShowID}",
                IsHero = scState.IsHero(SCGameRoomStateChange.Uuid),
                PostedBigBlind = scState.EGameRoles == UserGameRoles.BigBlind,
                PostedSmallBlind = scState.EGameRoles == UserGameRoles.SmallBlind,
                PostedStraddle = scState.EGameRoles == UserGameRoles.Straddle
            };

            // For example, a remaining stack of 95 with ante 1 and bet 4 restores an initial stack
            // of 100.
            if (SCGameRoomStateChange.HandStateInfo.HandState > HandStates.NewBetting)
                // PM returns BetAmount of player before it resets,
                // but CalsaLia posts debt after blinds
                playerInfo.InitialStacksize +=
                            SCGameRoomStateChange.HandStateInfo.TableInfo.Ante + scState.BetAmount;

            return playerInfo;
        }
        #endregion
    }
}
