using System;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    /// <summary>
    /// The default value has IsKnown false and no ActionType, so it prints "Unknown".
    /// </summary>
    public struct LiveActionType
    {
        public bool IsNull
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !ActionType.HasValue; }
        }

        public bool IsFold
        {
            // When ActionType is null, this is false rather than an error.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ActionType == ActionTypes.Fold; }
        }

        public ActionTypes? ActionType;

        //Action is fully known
        //If action is not fully known, we're guessing about its type, amount etc.
        public bool IsKnown;

        //For example, we know that player did Raise, but for example we don't know if that was Raise to 900 or to 1800
        public bool IsUndefinedAmongBetRaise;
        public bool IsGuessedFromPreviousKnownState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveActionType(ActionTypes? actionType, bool isGuessedFromPreviousKnownState = false)
        {
            // The constructor always marks the action as known, even for a null type, which then
            // prints "Null".
            IsKnown = true;
            ActionType = actionType;
            IsUndefinedAmongBetRaise = false;
            IsGuessedFromPreviousKnownState = isGuessedFromPreviousKnownState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // This flag is checked first, so it overrides IsKnown and the type.
            if (IsUndefinedAmongBetRaise) return "Raise?";
            if (!IsKnown) return "Unknown";
            return (ActionType.HasValue ? ActionType.Value.ToString() : "Null");
        }
    }
}
