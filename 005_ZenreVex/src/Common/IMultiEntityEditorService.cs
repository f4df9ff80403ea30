namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of an entity type: ShowEditor opens it beside the calling window,
    /// ShowEditorDialog waits for it and returns the entity chosen there (null when none).
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        void ShowEditor(T entity);

        T ShowEditorDialog(T entityToEdit);
    }
}
