namespace Common.ObjectCopier
{
    /// <summary>
    /// Makes a deep copy of an object.
    /// </summary>
    public interface IObjectCopier
    {
        T Clone<T>(T source);
    }
}
