/*
 * Keeps a list of candidate actions for one player and narrows it by comparing the player's
 * current state with the next observed frame of the hand. Shrink drops every candidate that fails
 * the validity checks and pins each remaining open candidate to the amount implied by the stack
 * change. ShrinkStrict instead keeps only the most probable candidate. The validity checks also
 * tighten each candidate's amount ranges in place, so they change the actions they inspect. Once a
 * single candidate with point-like ranges remains, GetDefinedAction turns it into a live action.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalsaLiaLive;
using Common;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Database;

namespace ZenreVex.Live
{
  public class PossibleHandActionsSet
  {
    public List<PossibleHandAction> PossibleActions = new List<PossibleHandAction>();

    public bool IsDefined { 
      [MethodImpl(MethodImplOptions.NoInlining)]
      get {
        // An empty list, several candidates or any range that is still wide all count as
        // undefined.
        return PossibleActions.Count == 1
          && PossibleActions[0].AmountOnRange.IsAlmostPoint
          && PossibleActions[0].AmountToRange.IsAlmostPoint;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shrink(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
    {
      var playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
      if (playerNextFrame == null)
      {
        throw new InvalidHandLiveDataException("Can't find next player frame");
      }     

      // For example, a stack of 100 now and 85 in the next frame, pot winnings excluded, gives 15
      // invested.
      double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

      // Iterating over a copy lets candidates be removed from the list inside the loop.
      foreach (PossibleHandAction action in PossibleActions.ToList())
      {
        if (!CheckActionIsValid(playerState, action, playerNextFrame, handState, nextFrame))
        {
          PossibleActions.Remove(action);
          continue;
        }

        // Candidates whose amounts are already fixed keep them.
        if (action.AmountOnRange.IsAlmostPoint
          && action.AmountToRange.IsAlmostPoint)
        {
          continue;
        }

        // For example, 15 invested on top of a bet of 5 gives an amount on of 15 and an amount to
        // of 20.
        action.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
        action.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShrinkStrict(PlayerStateLive playerState, HandFrame nextFrame, 
      Streets currentStateStreet, HandStateLive handState)
    {
      var playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
      if (playerNextFrame == null)
      {
        throw new InvalidHandLiveDataException("Can't find next player frame");
      }

      // Only an empty list yields null, and in that case nothing changes.
      var mostProbableAction = FindMostProbableAction(playerState, PossibleActions, playerNextFrame, handState, nextFrame);
      if (mostProbableAction == null)
      {
        return;
      }

      PossibleActions.Remove(x => x != mostProbableAction);

      // The chosen candidate does not pass through CheckActionIsValid here, so its ranges are not
      // tightened before being pinned.
      double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

      if (mostProbableAction.AmountOnRange.IsAlmostPoint
        && mostProbableAction.AmountToRange.IsAlmostPoint)
      {
        return;
      }

      mostProbableAction.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
      mostProbableAction.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PossibleHandAction FindMostProbableAction(PlayerStateLive playerState,
      List<PossibleHandAction> possibleActions, PlayerFrame playerNextFrame, 
      HandStateLive handState, HandFrame nextHandFrame)
    {
      double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

      // Candidates are ranked in three steps: first a match on both type and amount, then a match
      // on either, then simply the first candidate.
      foreach (var action in possibleActions)
      {
        if (action.Type == playerNextFrame.LastActionType
          && action.AmountOnRange.Contains(amountInvested, 1E-5))
        {
          return action;
        }
      }
      
      return possibleActions.FirstOrDefault(x => x.Type == playerNextFrame.LastActionType
          || x.AmountOnRange.Contains(amountInvested, 1E-5))
        ?? possibleActions.FirstOrDefault();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CheckActionIsValid(PlayerStateLive playerState, PossibleHandAction action, 
      PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextFrame)
    {
      double currentBetAmount = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;

      // A candidate is rejected if its minimum exceeds what was actually put in; otherwise its
      // maximum is capped, so a range of 10 to 30 with 15 invested becomes 10 to 15.
      if (action.AmountOnRange.Left.IsGreater(currentBetAmount, 1E-5))
      {
        return false;
      }
      action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, currentBetAmount);

      if (action.Type == ActionTypes.Fold && playerNextFrame.LastActionType != ActionTypes.Fold)
      {
        return false;
      }

      if (handState.Street != nextFrame.StreetFrame.Street)
      {
        // When the street changed, the next frame's bet belongs to the new street, so only the
        // rest counts: 15 invested minus a new-street bet of 5 leaves 10.
        double changeAmountToCheck = currentBetAmount - playerNextFrame.BetAmount;
        if (action.AmountOnRange.Left.IsGreater(changeAmountToCheck, 1E-5))
        {
          return false;
        }
        action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, changeAmountToCheck);

        // If more than one street was skipped, no further checks apply.
        if (nextFrame.StreetFrame.Street != handState.Street.NextStreet())
        {
          return true;
        }

        if (action.Type != playerNextFrame.LastActionType
          || playerNextFrame.LastAction.IsGuessedFromPreviousKnownState)
        {
          return true;
        }

        if (playerNextFrame.LastActionOnStreetType == null
            && (playerNextFrame.LastActionType == ActionTypes.Check || playerNextFrame.LastActionType == ActionTypes.Bet))
        {
          return false;
        }

        return true;
      }

      // From here on, both the state and the next frame are on the same street.
      if (playerState.LastActionOnStreet.HasValue
        && (playerNextFrame.LastActionOnStreetType == ActionTypes.Check
          || playerNextFrame.LastActionOnStreetType == ActionTypes.Bet))
      {
        return false;
      }

      if (action.Type == playerNextFrame.LastActionType)
      {
        return true;
      }

      // With nothing invested, a candidate whose type differs from the observed one cannot explain
      // the frame.
      if (currentBetAmount.IsAlmostZero(1E-5))
      {
        return false;
      }

      if (playerNextFrame.LastActionType == ActionTypes.Bet || playerNextFrame.LastActionType == ActionTypes.Check)
      {
        return false;
      }

      if (nextFrame.PlayerFrames.Any(x => !x.IsFolded && !x.LastActionOnStreetType.HasValue))
      {
        return false;
      }

      // A candidate of a different type may account for at most half of the invested amount; for
      // example, 20 invested caps it at 10.
      if (action.AmountOnRange.Left.IsGreater(currentBetAmount / 2.0, 1E-5))
      {
        return false;
      }
      action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, currentBetAmount / 2.0);

      // Postflop with two active players, a differing call candidate is rejected.
      if (action.Type == ActionTypes.Call
        && handState.Street != Streets.Preflop && handState.PlayersStatesSet.ActivePlayersCount == 2)
      {
        return false;
      }

      if (action.Type == ActionTypes.Call && playerNextFrame.LastActionType == ActionTypes.Raise)
      {
        // For example, a frame bet of 40 against a state bet of 10 caps the call candidate at 10.
        double betAmountToCall = (playerNextFrame.BetAmount - playerState.BetAmount) / 3.0;
        if (action.AmountOnRange.Left.IsGreater(betAmountToCall, 1E-5))
        {
          return false;
        }
        action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, betAmountToCall);
      }

      // The first player after this one who has not folded decides the remaining checks; if every
      // such player folded, the candidate is rejected.
      PlayerFrame activePlayerFrame = FindActivePlayerFrame(playerState.PlayerInfo, handState, nextFrame);
      if (activePlayerFrame == null)
      {
        return false;
      }
      PlayerStateLive activePlayerState = handState.PlayersStatesSet.GetPlayerState(activePlayerFrame.Player.SeatNmb);

      if (action.Type == ActionTypes.Check
        && (activePlayerFrame.LastActionType == ActionTypes.Raise || activePlayerFrame.LastActionType == ActionTypes.Call))
      {
        return false;
      }

      if (action.Type == ActionTypes.Check
        && (activePlayerFrame.LastActionType == activePlayerState.LastAction))
      {
        return false;
      }

      if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Call || action.Type == ActionTypes.Raise)
      {
        // If that player's bet did not change between state and frame, an amount-changing
        // candidate cannot explain the frame.
        if ((handState.PlayersStatesSet.GetPlayerState(activePlayerFrame.Player.SeatNmb).BetAmount)
            .IsAlmostEqual(activePlayerFrame.BetAmount, 1E-6))
        {
          return false;
        }
      }

      if (activePlayerFrame.LastActionType == ActionTypes.Call)
      {
        // For example, a stack of 100, a bet of 10 and an opponent at 30 give a minimum on of 20
        // and a minimum to of 30; the stack caps the call when it is short.
        double amountToCall = Math.Min(playerState.Stacksize, activePlayerFrame.BetAmount - playerState.BetAmount);
        if (action.AmountOnRange.Right.IsLess(amountToCall, 1E-5))
        {
          return false;
        }
        action.AmountOnRange.Left = amountToCall;
        action.AmountToRange.Left = activePlayerFrame.BetAmount;
      }

      if (activePlayerFrame.LastActionType == ActionTypes.Raise
        && action.AmountToRange.Left.IsGreater(activePlayerFrame.BetAmount - action.AmountOnRange.Left, 1E-5))
      {
        return false;
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private PlayerFrame FindActivePlayerFrame(PlayerInfo playerInfo, 
      HandStateLive nextClientStateAfterActionLive, 
      HandFrame nextFrame)
    {
      // The walk stops after reaching this player again, so each seat is visited at most once.
      foreach (var activePlayerState in nextClientStateAfterActionLive.PlayersStatesSet.EnumeratePlayersToActAfter(playerInfo))
      {
        var activePlayerFrame = nextFrame.GetPlayerFrame(activePlayerState.SeatNmb);
        if (activePlayerFrame.LastActionType != ActionTypes.Fold)
          return activePlayerFrame;

        if (activePlayerFrame.Player.IsSame(playerInfo))
          break;
      }

      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CalsaLiaLive.ActionLive GetDefinedAction()
    {
      if (!IsDefined)
      {
        throw new InvalidOperationException("Action is not defined");
      }
      var possibleHandAction = PossibleActions[0];
      return new CalsaLiaLive.ActionLive
      {
        Type = possibleHandAction.Type.ToActionType(),
        SeatNmb = possibleHandAction.PlayerInfo.SeatNmb,
        Amount = possibleHandAction.Type == ActionTypes.Raise ? possibleHandAction.AmountToRange.Left : possibleHandAction.AmountOnRange.Left,
        RaiseAmountDifference = possibleHandAction.Type == ActionTypes.Raise ? possibleHandAction.AmountOnRange.Left : (double?)null
      };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PossibleHandAction AddPossibleAction(PossibleHandAction action)
    {
      PossibleActions.Add(action);
      // The same instance is returned, so callers can keep editing the added candidate.
      return action;
    }
  }
}
