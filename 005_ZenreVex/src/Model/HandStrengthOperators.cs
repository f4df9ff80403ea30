namespace ZenreVex.Model
{
    /// <summary>
    /// Ways to combine hand strength conditions.
    /// </summary>
    public enum HandStrengthOperators
    {
        Or,
        And,
        Not,
        AndNot,
        OrNot
    }
}
