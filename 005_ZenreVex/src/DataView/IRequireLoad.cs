using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A view model whose data is built only when its view is first shown.
    /// </summary>
    public interface IRequireLoad
    {
        Task LoadAsync();
    }
}
