using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content drawn with font options.
    /// </summary>
    public interface IHasFontOptions
    {
        FontOptions FontOptions { get; set; }
    }
}
