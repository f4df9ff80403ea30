/*
 * Supplies hand histories that are not yet built, either all of them or from a minimum date
 * played, with matching counts and existence checks. MarkHandAsBuilt takes a hand history id, and
 * Flush is a separate call in the same contract.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Import.Entities;

namespace ZenreVex.Import
{
    public interface IUnbuiltHandsProvider
    {
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands();
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed);
        int GetUnbuiltHandsCount(DateTime minDatePlayed);
        int GetUnbuiltHandsCount();
        bool HasUnbuiltHands();
        void MarkHandAsBuilt(int hhId);
        void Flush();

        bool HasBuiltHands();
    }
}
