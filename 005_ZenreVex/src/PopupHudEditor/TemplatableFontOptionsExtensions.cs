using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public static class TemplatableFontOptionsExtensions
    {
        /// <summary>
        /// Puts the default font back, as a custom value; with pushUndo the change is one undo step.
        /// </summary>
        public static void ResetFontOptions(this IHasTemplatableFontOptionsViewModel content, bool pushUndo)
        {
            if (pushUndo)
                content.FontOptions.SetValuesUndoable(FontOptions.Default, null);
            else
                content.FontOptions.SetModel(new Model.Templatable<FontOptions>(FontOptions.Default));
        }
    }
}
