namespace ZenreVex.Common
{
    /// <summary>
    /// A click that asks to select Source, with the modifier keys and mouse button it was made
    /// with. The selection scope handling it sets Handled.
    /// </summary>
    public class SelectionInitiatedArgs
    {
        public ISelectable Source { get; set; }

        public bool IsControlPressed { get; set; }

        public bool IsShiftPressed { get; set; }

        public bool IsRightButtonPressed { get; set; }

        public bool Handled { get; set; }

        public SelectionInitiatedArgs()
        {
        }

        public SelectionInitiatedArgs(ISelectable source, bool isControlPressed, bool isShiftPressed, bool isRightButtonPressed)
        {
            Source = source;
            IsControlPressed = isControlPressed;
            IsShiftPressed = isShiftPressed;
            IsRightButtonPressed = isRightButtonPressed;
        }
    }
}
