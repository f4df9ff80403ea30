using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content drawn with a font of its own (not a templatable one).
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
        FontOptionsViewModel FontOptions { get; }
    }
}
