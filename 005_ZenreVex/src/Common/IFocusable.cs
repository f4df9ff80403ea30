namespace ZenreVex.Common
{
    public interface IFocusable
    {
        bool IsFocused { get; set; }
    }
}
