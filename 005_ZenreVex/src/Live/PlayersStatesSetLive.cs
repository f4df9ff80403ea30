/*
 * Tracks the betting state of each seat in one live poker hand: stack, bet on the current street,
 * last actions and acting order. FromInitialHandFrame builds the set from a hand frame, fills
 * positions when a dealer seat is known, and sorts seats into acting order for the street.
 * HandleAction then moves chips from stack to bet and records who acted, while HandleDeal clears
 * bets and per-street actions before the next street. The Find and Enumerate methods walk the
 * sorted list from the last actor's index to answer who acts next, and use IsActionCapped to
 * return nothing once the betting round is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLiaLive.Common;

namespace ZenreVex.Live
{
  public class PlayersStatesSetLive
  {
    /// <summary>
    /// Kept sorted in acting order, which every Find and Enumerate method relies on;
    /// SetPlayerStates replaces it wholesale and re-sorts.
    /// </summary>
    private List<PlayerStateLive> PlayerStates;

    /// <summary>
    /// Assigned only when the set is built, so it holds the count at the start of the hand; the
    /// postflop comparer and CompareOrThrow read it.
    /// </summary>
    public int ActivePlayersCount;

    /// <summary>
    /// Last action before next street.
    /// </summary>
    public PlayerInfo LastActedPlayer { get; set; }

    /// <summary>
    /// Null means nobody has acted yet on this street (HandleDeal resets it), which makes the
    /// next-to-act methods start from the first active seat.
    /// </summary>
    public PlayerInfo LastActedPlayerOnStreet { get; set; }

    public static PlayersStatesSetLive FromInitialHandFrame(HandFrame handFrame)
    {
      if (handFrame == null)
      {
        throw new ArgumentNullException(nameof(handFrame));
      }

      if (handFrame.StreetFrame == null)
      {
        throw new ArgumentException($"{nameof(handFrame.StreetFrame)} can't be null", nameof(handFrame));
      }

      if (handFrame.StreetFrame.PlayerFramesSet == null)
      {
        throw new ArgumentException($"{nameof(handFrame.StreetFrame.PlayerFramesSet)} can't be null");
      }

      // The count comes from handFrame.PlayerFrames, while the states come from the street frame's
      // player set.
      PlayersStatesSetLive result = new PlayersStatesSetLive()
      {
        ActivePlayersCount = handFrame.PlayerFrames.Count(),
        PlayerStates = handFrame.StreetFrame.PlayerFramesSet.PlayerFrames.ToList(x => PlayerStateLive.FromInitialPlayerFrame(x, handFrame.HandInfo))
      };

      // With no dealer the seat is null and FillPositions leaves positions unchanged.
      result.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);

      // Must follow FillPositions, because sorting keys on Position.
      result.SortPlayersByPositions(handFrame.StreetFrame.Street);

      return result;
    }

    public double PotInCenter
    {
      get
      {
        // Counts only bets on the current street, because HandleDeal zeroes BetAmount; bets of 2,
        // 6 and 0 give 8.
        return PlayerStates.Sum(x => x.BetAmount);
      }
    }

    /// <summary>
    /// Throws when the seat is absent, whereas FindPlayerState returns null.
    /// </summary>
    public PlayerStateLive GetPlayerState(int seatNmb)
    {
      PlayerStateLive result = this.PlayerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);

      if (result == null)
      {
        throw new InvalidOperationException($"Player at seatNmb = {seatNmb} not found");
      }

      return result;
    }

    public PlayerStateLive GetPlayerState(string nickname)
    {
      PlayerStateLive result = this.PlayerStates.FirstOrDefault(x => x.PlayerInfo.Nickname == nickname);

      if (result == null)
      {
        throw new InvalidOperationException($"Player with nickname = {nickname} not found");
      }

      return result;
    }

    public PlayerStateLive FindPlayerState(int seatNmb)
    {
      return this.PlayerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
    }

    public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerInfo player)
    {
      return this.PlayerStates.Where(x => !x.PlayerInfo.IsSame(player));
    }

    public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerStateLive player)
    {
      return this.PlayerStates.Where(x => !x.PlayerInfo.IsSame(player.PlayerInfo));
    }

    /// <summary>
    /// Null when no state is flagged as hero.
    /// </summary>
    public PlayerInfo Hero => PlayerStates.FirstOrDefault(x => x.PlayerInfo.IsHero)?.PlayerInfo;

    public IEnumerable<PlayerStateLive> EnumeratePlayerStates => PlayerStates;

    public PlayersStatesSetLive SetPlayerStates(List<PlayerStateLive> playerStates, Streets street)
    {
      PlayerStates = playerStates;
      SortPlayersByPositions(street);
      return this;
    }

    private void SortPlayersByPositions(Streets street)
    {
      // Preflop and postflop acting orders differ, and the postflop comparer needs the player
      // count.
      PlayerStates.SortBy(
        x => x.PlayerInfo.Position,
        street == Streets.Preflop ?
          new PositionsPreflopComparer() as IComparer<Positions> :
          new PositionsPostflopComparer(ActivePlayersCount));
    }

    /// <summary>
    /// Needs dealer, big blind and small blind flags, and tolerates at most one seat with Unknown
    /// position; a second Unknown returns false at once, whatever the blinds.
    /// </summary>
    public bool IsBlindsAndPositionsFilled()
    {
      bool hasAnyDealerAndBB = false;
      bool hasBB = false;
      bool hasSB = false;
      int namesCount = 0;
      foreach (PlayerStateLive playerState in PlayerStates)
      {
        if (playerState.PlayerInfo.IsDealer) hasAnyDealerAndBB = true;
        if (playerState.PlayerInfo.PostedBigBlind) hasBB = true;
        if (playerState.PlayerInfo.PostedSmallBlind) hasSB = true;

        if (playerState.PlayerInfo.Position == Positions.Unknown)
        {
          ++namesCount;
          if (namesCount >= 2)
            return false;
        }
      }

      return hasAnyDealerAndBB && hasBB && hasSB;
    }

    /// <summary>
    /// With no actor yet, returns the first active seat; when the round is capped, null; otherwise
    /// the first active seat after the last actor.
    /// </summary>
    public PlayerStateLive FindNextPlayerStateToAct()
    {
      if (LastActedPlayerOnStreet == null)
      {
        return PlayerStates.FirstOrDefault(a => a.IsActive);
      }

      if (IsActionCapped())
      {
        // No one to act
        return null;
      }

      return PlayerStates
        .RoundEnumerateNext(PlayerStates.IndexOf(a => a.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
        .FirstOrDefault(a => a.IsActive);
    }

    public IEnumerable<PlayerStateLive> EnumerateNextPlayersToAct()
    {
      if (LastActedPlayerOnStreet == null)
      {
        return PlayerStates.Where(a => a.IsActive);
      }

      if (IsActionCapped())
      {
        // No one to act
        return Enumerable.Empty<PlayerStateLive>();
      }

      return PlayerStates
        .RoundEnumerateNext(PlayerStates.IndexOf(a => a.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
        .Where(a => a.IsActive);
    }

    /// <summary>
    /// Unlike EnumerateNextPlayersToAct, a capped round yields all active seats from the top
    /// instead of nothing.
    /// </summary>
    public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActIncludingNextStreet()
    {
      if (LastActedPlayerOnStreet == null || IsActionCapped())
      {
        return PlayerStates.Where(a => a.IsActive);
      }

      return PlayerStates
          .RoundEnumerateNext(PlayerStates.IndexOf(a => a.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
          .Where(a => a.IsActive);
    }

    /// <summary>
    /// The named player is excluded and ends the sequence; if it never appears, every next player
    /// is yielded.
    /// </summary>
    public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActUntil(string nickname)
    {
      foreach (PlayerStateLive playerState in EnumerateNextPlayersToAct())
      {
        if (playerState.PlayerInfo.Nickname == nickname)
        {
          yield break;
        }

        yield return playerState;
      }
    }

    /// <summary>
    /// Unlike FindPlayerToActAfter, inactive seats are not filtered out.
    /// </summary>
    public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfter(PlayerInfo player)
    {
      if (player == null) throw new ArgumentNullException(nameof(player));

      if (IsActionCapped())
      {
        // No one to act
        return Enumerable.Empty<PlayerStateLive>();
      }

      return PlayerStates
        .RoundEnumerateNext(PlayerStates.IndexOf(a => a.PlayerInfo.IsSame(player)));
    }

    public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfterInRound(PlayerInfo player)
    {
      // First throws when the player is not in the set.
      return PlayerStates
        .Where(a => a.IsActive)
        .EnumerateAfter(PlayerStates.First(a => a.PlayerInfo.IsSame(player)));
    }

    public IEnumerable<PlayerStateLive> EnumerateActivePlayersToActBefore(PlayerInfo player)
    {
      // Counts from the top of the sorted list, not from the last actor.
      foreach (PlayerStateLive playerState in PlayerStates.Where(a => a.IsActive))
      {
        if (playerState.PlayerInfo.IsSame(player))
        {
          yield break;
        }

        yield return playerState;
      }
    }

    public PlayerStateLive FindPlayerToActAfter(PlayerInfo player)
    {
      if (player == null) throw new ArgumentNullException(nameof(player));

      if (IsActionCapped())
      {
        // No one to act
        return null;
      }

      return PlayerStates
        .RoundEnumerateNext(PlayerStates.IndexOf(a => a.PlayerInfo.IsSame(player)))
        .FirstOrDefault(a => a.IsActive);
    }

    /// <summary>
    /// Max throws when the set is empty, and it includes the bets of inactive seats.
    /// </summary>
    public bool IsActionCapped()
    {
      var maxBetAmount = PlayerStates.Max(x => x.BetAmount);
      // Closed when every active seat has acted and matched the top bet within 0.001; with bets 6,
      // 6 and both acted this returns true. An empty active set also passes.
      if (PlayerStates
        .Where(a => a.IsActive)
        .All(x => x.LastActionOnStreet != null && x.BetAmount >= maxBetAmount - 0.001))
      {
        return true;
      }

      // Someone acted but not everyone matched, so action continues.
      if (!PlayerStates
        .All(a => a.LastActionOnStreet == null))
      {
        return false;
      }

      // Nobody has acted yet: the round counts as closed only if a single active seat remains.
      return PlayerStates
        .Count(a => a.IsActive) == 1;
    }

    /// <summary>
    /// Prepare for next street.
    /// </summary>
    public void HandleDeal(Streets streets)
    {
      LastActedPlayerOnStreet = null;

      foreach (PlayerStateLive playerState in PlayerStates)
      {
        // Only the per-street action is cleared; LastAction survives for the rest of the hand.
        playerState.LastActionOnStreet = null;
        playerState.BetAmount = 0;
      }

      // Postflop order is set once on the flop; turn and river keep it.
      if (streets == Streets.Flop)
      {
        SortPlayersByPositions(streets);
      }
    }

    public void HandleAction(ActionLive actionLive)
    {
      PlayerStateLive playerState;
      double additionToPot;

      playerState = GetPlayerState(actionLive.Player.SeatNmb);
      additionToPot = actionLive.Amount;
      // A raise amount is the new total, so the seat's existing bet is subtracted: bet 2, raise to
      // 6 adds 4. Other action amounts are added as they are.
      if (actionLive.Type == ActionTypes.Raise)
      {
        additionToPot -= playerState.BetAmount;
      }

      // The 0.001 margin absorbs floating-point error in all-in amounts.
      if (playerState.Stacksize - additionToPot < -0.001)
      {
        throw new InvalidOperationException($"Remained stacksize {playerState.Stacksize} is less then amount invested by action {additionToPot}");
      }

      playerState.Stacksize -= additionToPot;
      playerState.BetAmount += additionToPot;
      playerState.LastActionOnStreet = actionLive.Type;
      playerState.LastAction = actionLive.Type;

      // Both are set here, but only HandleDeal resets the per-street one.
      this.LastActedPlayer = playerState.PlayerInfo;
      this.LastActedPlayerOnStreet = playerState.PlayerInfo;
    }

    public void FillPositions(int? dealerSeatNmb, bool hasStraddle, int tableSize)
    {
      if (!dealerSeatNmb.HasValue)
      {
        return;
      }

      // Positions are computed only when at least two are unknown, matching the single unknown
      // that IsBlindsAndPositionsFilled tolerates.
      if (!PlayerStates.CountAtLeast(2, a => a.Position == Positions.Unknown))
      {
        return;
      }

      PositionsHelper.FillPositions(PlayerStates, dealerSeatNmb.Value, hasStraddle, tableSize);
    }

    /// <summary>
    /// Seats are compared pairwise by index, so both sets must share the same sort order; the first
    /// mismatch throws.
    /// </summary>
    public void CompareOrThrow(PlayersStatesSetLive other)
    {
      if (ActivePlayersCount != other.ActivePlayersCount) throw new InvalidHandDataException("Failed to compare PlayersStatesSetLive: TableSize", null);
      if (!object.Equals(LastActedPlayer, other.LastActedPlayer)) throw new InvalidHandDataException($"Failed to compare PlayersStatesSetLive by {nameof(LastActedPlayer)}: {LastActedPlayer} vs. {other.LastActedPlayer}", null);
      if (!object.Equals(LastActedPlayerOnStreet, other.LastActedPlayerOnStreet)) throw new InvalidHandDataException($"Failed to compare PlayersStatesSetLive by {nameof(LastActedPlayerOnStreet)}: {LastActedPlayerOnStreet} vs. {other.LastActedPlayerOnStreet}", null);
      if (PlayerStates.Count != other.PlayerStates.Count) throw new InvalidHandDataException("Failed to compare PlayersStatesSetLive: PlayerStates.Count", null);
      for (int i = 0; i < PlayerStates.Count; i++)
      {
        if (!PlayerStates[i].Equals(other.PlayerStates[i])) throw new InvalidHandDataException($"Failed to compare PlayersStatesSetLive #{i}: {PlayerStates[i]} vs. {other.PlayerStates[i]}", null);
      }
    }

    public void RemoveLeftPlayers(HandFrame handFrame)
    {
      // Matches seats by nickname, not by seat number, and leaves the remaining order untouched.
      this.PlayerStates
        .RemoveAll(a => handFrame.FindPlayerFrame(a.PlayerInfo.Nickname) == null);
    }
  }
}
