/*
 * Serializable container pairing a list of note macros with a list of macro groups; both lists
 * stay null until assigned.
 */
#region

using System;
using System.Collections.Generic;
using CalsaLia.Common;
using CalsaLia.Statistics.UserOptions.Entities.Macros;

#endregion

namespace CalsaLia.Statistics.UserOptions
{
    [Serializable]
    public class ConfigNoteMacros
    {
        public List<NoteMacro> Macros;
        public List<NoteMacroGroup> MacroGroups;
    }
}
