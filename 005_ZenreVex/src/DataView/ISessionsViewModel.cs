using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A list of sessions that loads itself from the player's data; IsLoaded false marks it stale.
    /// </summary>
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; set; }

        Task Load();
    }
}
