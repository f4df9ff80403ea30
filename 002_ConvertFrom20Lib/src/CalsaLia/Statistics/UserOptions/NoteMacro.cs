/*
 * Serializable note macro holding its text, a default note group name and an integer MacroGroupId.
 */
#region

using System;
using System.Runtime.CompilerServices;

#endregion

namespace CalsaLia.Statistics.UserOptions
{
    [Serializable]
    public class NoteMacro
    {
        public string Text;

        public string DefaultNoteGroup;

        public int MacroGroupId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteMacro()
        {
        }
    }
}
