using System.Collections.Generic;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Switches of optional parts of the stat popups: 3020 hides the bet sizing details (off) and
    /// 3024 shows the board group details (on).
    /// </summary>
    public static class FeatureSwitches
    {
        private static readonly HashSet<int> SwitchesOn = new HashSet<int> { 3024 };

        public static bool IsOn(int switchId)
        {
            return SwitchesOn.Contains(switchId);
        }
    }
}
