using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Colours last chosen in the colour picker, most recent first.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigColorPicker : SingleFileObject<ConfigColorPicker>
    {
        public const int MaxColorsToKeep = 10;

        private static ConfigColorPicker _instance;

        public static ConfigColorPicker I => _instance ?? (_instance = new ConfigColorPicker().Load());

        [ProtoMember(1)]
        public List<string> LastSelectedColors = new List<string>();

        /// <summary>
        /// Moves the colour to the front, keeping each colour once and at most MaxColorsToKeep.
        /// </summary>
        public void AddToLastSelection(string color)
        {
            LastSelectedColors.Remove(color);
            LastSelectedColors.Insert(0, color);
            if (LastSelectedColors.Count > MaxColorsToKeep)
                LastSelectedColors.RemoveRange(MaxColorsToKeep, LastSelectedColors.Count - MaxColorsToKeep);
        }
    }
}
