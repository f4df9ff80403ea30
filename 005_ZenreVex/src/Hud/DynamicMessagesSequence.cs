using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One dynamic message received from a side software for a table, together with the actions
    /// of the same hand that arrived before its start and were held back until it came. The
    /// messages of a sequence belong to one game number and one table window.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public DynamicMessagesSequence(IDynamicMessageData firstMessage, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware)
        {
            FirstMessage = firstMessage ?? throw new ArgumentNullException(nameof(firstMessage));
            EarlyActions = earlyActions ?? new List<IDynamicMessageData>();
            SideSoftware = sideSoftware;
        }

        public IDynamicMessageData FirstMessage { get; }

        /// <summary>
        /// Actions of this hand received before its first message, in the order they arrived.
        /// </summary>
        public List<IDynamicMessageData> EarlyActions { get; }

        /// <summary>
        /// The first message followed by the early actions: the order in which they apply to the
        /// hand.
        /// </summary>
        public IEnumerable<IDynamicMessageData> Messages => new[] { FirstMessage }.Concat(EarlyActions);

        public SideSoftware SideSoftware { get; }

        /// <summary>
        /// Number of the message among all dynamic messages received by the application.
        /// </summary>
        public int IndexOverall { get; set; }

        /// <summary>
        /// Number of the message among the messages of its table; it grows with every message of
        /// the table, so an older sequence can be told from a newer one.
        /// </summary>
        public int IndexOnTable { get; set; }

        public long GameNumber => FirstMessage.GameNumber;

        public IntPtr TableHwnd => FirstMessage.TableHwnd;

        public Rooms Room => SideSoftware.ToRoom();

        public string IndexString => $"#{IndexOverall} (table #{IndexOnTable})";

        public override string ToString()
        {
            return $"{SideSoftware.ToAbbr()} {IndexString} {FirstMessage.Type} game #{GameNumber} table 0x{TableHwnd.ToInt64():X}" +
                   (EarlyActions.Count > 0 ? $" + {EarlyActions.Count} early action(s)" : "");
        }
    }
}
