namespace ZenreVex.DataView
{
    /// <summary>
    /// One entry of a street's action line: a single action or a run of folds.
    /// </summary>
    public interface IActionHandPlotInfo
    {
    }
}
