/*
 * Walks every action in the hand in order and throws InvalidHandDataException, with the hand
 * attached, when a player acts after folding or going all-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
  public class VerifyActionAfterFoldOrAllin : IVerifyHand
  {
    public void Verify(Hand hand)
    {
      HashSet<string> wereFolded = null;
      foreach (ActionInHand c in hand.GetAllActions())
      {
        // The set is created on the first action, so a hand with no actions passes.
        if (wereFolded == null)
          wereFolded = new HashSet<string>();

        if (wereFolded.Contains(c.Nickname))
          throw new InvalidHandDataException(
            string.Format("Player \"{0}\" did {1} after fold", c.Nickname, c.Type), hand);

        // The fold or all-in itself is allowed, and only later actions by the same nickname fail.
        // Nicknames match case-sensitively under the default string comparer.
        if (c.Type == ActionTypes.Fold || c.IsAllin)
          wereFolded.Add(c.Nickname);
      }
    }
  }
}
