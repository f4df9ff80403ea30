namespace ZenreVex.DataModel
{
    /// <summary>
    /// Gives the string that characterizes an object (its name, its text, ...).
    /// </summary>
    public interface IGetCharacterticString
    {
        string GetCharString(object obj);
    }
}
