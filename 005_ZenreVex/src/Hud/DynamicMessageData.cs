using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One dynamic message of a table as DynamicMessageParser reads it.
    /// </summary>
    public class DynamicMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        /// <summary>
        /// The hand history text the message carries.
        /// </summary>
        public string OriginalMessage { get; set; }

        public override string ToString()
        {
            return $"{Type} game #{GameNumber} table 0x{TableHwnd.ToInt64():X}";
        }
    }
}
