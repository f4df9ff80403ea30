/*
 * Builds a processed Hand from a recorded sequence of live table events. It starts from the hand's
 * start record and opens a preflop street, then walks the actions in order. A deal event opens a
 * new street, a betting action is appended to the most recently opened street, and showdown or
 * summary events set players' pocket cards. After the loop, the hand is processed with the helper
 * registered in Workflow, or with RegHelper_EveryoneFish when none is registered.
 */
using System;
using System.Runtime.CompilerServices;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;

namespace ZenreVex.Live
{
  public class LiveActionsToHandConverter: ILiveHandActionsConverter, IConverter<CalsaLiaLive.LiveActions.LiveHandActions, ZenreVex.ParseAndProcess.Hand>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Hand Convert(LiveHandActions liveHandActions)
    {
      if (liveHandActions == null)
        throw new ArgumentNullException("liveHandActions");
      liveHandActions.Verify();

      // Holds the current street; each deal event replaces it, so later betting actions always
      // attach to the latest dealt street.
      StreetData street = null;
      StartHandLive startHandLive = null;
      // The start record is kept in startHandLive so that seat numbers on later actions can be
      // mapped to nicknames.
      var result = Hand.FromStartHandLive(startHandLive = liveHandActions.StartHandLive);
      // Creating preflop before the loop gives actions that arrive before any deal event a street
      // to attach to.
      street = new StreetData {Street = Streets.Preflop};
      result.StreetDatas = new System.Collections.Generic.List<StreetData> {street};

      foreach (var action in liveHandActions.Actions)
      {
        if (action is CalsaLiaLive.DealLive)
        {
          var dealLive = (DealLive)action;
          street = new StreetData
          {
            Street = dealLive.Street.ToStreets(),
            StreetBoardCards = dealLive.StreetCards.ReadCards()
          };
          result.StreetDatas.Add(street);
        }
        else if (action is CalsaLiaLive.ActionLive)
        {
          var liveAction = (CalsaLiaLive.ActionLive)action;
          // A missing type is rejected, while a missing amount below is treated as 0.
          if (liveAction.Type == null)
            throw new InvalidOperationException("Action should have type defined");

          street.Actions.Add(new ActionInHand
          {
            Type = liveAction.Type.Value.ToActionTypes(),
            Amount = liveAction.Amount ?? 0.0,
            Nickname = startHandLive.GetNickname(liveAction.SeatNmb),
            Street = street.Street
          });
        }
        else if (action is CalsaLiaLive.ShowedCardsLive)
        {
          var shown = (ShowedCardsLive)action;
          // The player is looked up by seat; a later summary entry with shown cards overwrites
          // these cards.
          result.GetPlayer(shown.SeatNmb).PocketCards = shown.PoketCards.TryParsePocketCards();
        }
        else if (action is CalsaLiaLive.SummaryLive)
        {
          foreach (var summaryPlayer in ((SummaryLive)action).SummaryPlayerInfos)
          {
            var player = result.GetPlayer(summaryPlayer.SeatNmb);
            // Summary entries without shown cards leave any cards set earlier untouched.
            if (summaryPlayer.ShownCards != null)
            {
              player.PocketCards = summaryPlayer.ShownCards.TryParsePocketCards();
            }
          }
        }
      }

      // Processing runs once, after every street and card has been filled in.
      result.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
      return result;
    }
  }
}
