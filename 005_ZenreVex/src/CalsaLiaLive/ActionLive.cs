namespace CalsaLiaLive
{
    /// <summary>
    /// A player's action as live software reports it. Amount is the amount put in by the action,
    /// except for a raise, where it is the total the player raises to; RaiseAmountDifference then
    /// holds the part added by the raise. Type and Amount are null while unknown.
    /// </summary>
    public class ActionLive : ILiveAction
    {
        public int SeatNmb;
        public ActionType? Type;
        public double? Amount;
        public double? RaiseAmountDifference;

        public override string ToString()
        {
            return $"Seat {SeatNmb} {(Type.HasValue ? Type.Value.ToString() : "Unknown")} {Amount}";
        }
    }
}
