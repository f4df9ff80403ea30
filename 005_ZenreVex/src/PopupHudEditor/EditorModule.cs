using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Registers the services of the popup and HUD editor in the Workflow. The entity editors
    /// (filters, expression stats, badges) are registered by ZenreVex.Common.CommonModule.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
        }
    }
}
