namespace Common
{
    public interface INullable
    {
        bool IsNull { get; }
    }
}
