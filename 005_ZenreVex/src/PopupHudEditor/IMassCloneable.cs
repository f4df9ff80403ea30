using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item that can copy itself for the mass clone: the copy gets its filters cloned
    /// (and narrowed) as the dialog result says and is put under the given parent.
    /// </summary>
    public interface IMassCloneable
    {
        ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }
}
