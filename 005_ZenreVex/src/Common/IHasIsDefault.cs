namespace ZenreVex.Common
{
    /// <summary>
    /// Says whether it still holds its default values.
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
