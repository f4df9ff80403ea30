namespace ZenreVex
{
    /// <summary>
    /// Tells whether a hand is only high card and how its hole cards stand against the board.
    /// </summary>
    public interface IHightCardEvaluate
    {
        HighCardEvalRes Evaluate();
    }
}
