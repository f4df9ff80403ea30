namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Marks cell content that stays visible in the HUD after the player has folded.
    /// </summary>
    public interface IShouldBeShownAfterFold
    {
    }
}
