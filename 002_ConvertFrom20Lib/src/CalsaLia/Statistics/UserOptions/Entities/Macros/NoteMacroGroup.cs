/*
 * Serializable record giving a macro group a Guid identifier and a display name.
 */
using System;

namespace CalsaLia.Statistics.UserOptions.Entities.Macros
{
    [Serializable]
    public class NoteMacroGroup
    {
        public Guid  Id;
        public string Name;
    }
}
