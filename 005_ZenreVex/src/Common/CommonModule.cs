using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Registers the services of this namespace in the Workflow: the entity dialogs and the editors
    /// of filters, expression stats and badges.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityDialogService>(new MultiEntityDialogService());

            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(
                new MultiEntityEditorService<ExpressionStat, ExpressionStatViewModel>(x => new ExpressionStatViewModel(x)));
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(
                new MultiEntityEditorService<Badge, BadgeViewModel>(CreateBadgeViewModel));
        }

        private static BadgeViewModel CreateBadgeViewModel(Badge badge)
        {
            var viewModel = new BadgeViewModel { Model = badge };
            viewModel.SetModel(badge);
            return viewModel;
        }
    }
}
