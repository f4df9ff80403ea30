namespace Common
{
    public interface IExpandable
    {
        bool IsExpanded { get; }
    }
}
