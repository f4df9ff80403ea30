namespace ZenreVex
{
    /// <summary>
    /// Finds the flush and straight draws of a hand.
    /// </summary>
    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }
}
