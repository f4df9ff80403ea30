namespace ZenreVex.Common
{
    /// <summary>
    /// Words whose ending depends on the number before them (see LanguageHelper.GetNumericSuffix).
    /// </summary>
    public enum NumericStringKeys
    {
        Players,
        Last,
        Months
    }
}
