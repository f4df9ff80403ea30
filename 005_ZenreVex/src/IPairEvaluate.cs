namespace ZenreVex
{
    /// <summary>
    /// Classifies the pair a hand makes with the board.
    /// </summary>
    public interface IPairEvaluate
    {
        PairEvalRes GetPairType();
    }
}
