using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// Kinds of tracker databases, as flags so that a dialog can allow several at once.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        HM1 = 1,
        HM2 = 2,
        PT4 = 4,
        TELVAREL2 = 8,
        TELVAREL3 = 16
    }
}
