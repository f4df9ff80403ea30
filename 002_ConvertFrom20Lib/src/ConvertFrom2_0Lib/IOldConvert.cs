namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// A class of the 2.0 format that turns itself into its current counterpart.
    /// </summary>
    public interface IOldConvert<T>
    {
        T Convert();
    }
}
