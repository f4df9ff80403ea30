using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content whose font options are either custom or taken from a saved font template.
    /// </summary>
    public interface IHasTemplatableFontOptions
    {
        Templatable<FontOptions> TemplatableFontOptions { get; set; }
    }
}
