namespace ZenreVex.Hud
{
    /// <summary>
    /// Registered in the workflow by the HUD module for anonymous tables. Nothing in the project
    /// asks anything of it.
    /// </summary>
    public class DeanonimManager
    {
    }
}
