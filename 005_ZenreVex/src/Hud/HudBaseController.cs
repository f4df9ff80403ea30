namespace HudBase
{
    /// <summary>
    /// Registered in the workflow at start-up, before the HUD module, as the HUD's base
    /// controller. Nothing in the project asks anything of it.
    /// </summary>
    public class HudBaseController
    {
    }
}
