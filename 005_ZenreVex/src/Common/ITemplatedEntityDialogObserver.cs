using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told by a TemplatableEntityDialogViewModel which value the user applied: either a custom
    /// value edited in the dialog or one of the saved templates.
    /// </summary>
    public interface ITemplatedEntityDialogObserver<T> where T : class
    {
        void OnApplyCustomEntityExecute(T entity);

        void OnApplyTemplateExecute(Template<T> template);
    }
}
