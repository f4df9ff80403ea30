using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content drawn with a font that is either custom or follows a font template.
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel
    {
        TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }
    }
}
