namespace ZenreVex.Common
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
