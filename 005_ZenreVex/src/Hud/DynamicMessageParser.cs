using System;
using System.Globalization;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads a dynamic message that a side software sends to the main window. Like the Party Poker
    /// caption messages (DynamicHandHelperPartyCaption), it starts with header lines:
    /// <code>
    /// HANDLE=&lt;table window handle, hex&gt;
    /// GAME=&lt;game number&gt;
    /// TYPE=&lt;StartHand|Action|Deal|HandHistory&gt;
    /// </code>
    /// followed by the hand history text: the whole history so far for HandHistory, the lines the
    /// message adds otherwise (see HandFromMessageManager).
    /// </summary>
    public static class DynamicMessageParser
    {
        /// <summary>
        /// The three header lines come first, in any order. Null when one is missing or
        /// unreadable.
        /// </summary>
        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            if (string.IsNullOrEmpty(msg))
                return null;

            IntPtr? handle = null;
            long? gameNumber = null;
            DynamicMessageTypes? type = null;

            int position = 0;
            while ((handle == null || gameNumber == null || type == null) && position < msg.Length)
            {
                int lineEnd = msg.IndexOf('\n', position);
                if (lineEnd < 0)
                    lineEnd = msg.Length;

                var line = msg.Substring(position, lineEnd - position).TrimEnd('\r');
                int separator = line.IndexOf('=');
                if (separator < 0)
                    return null;

                var value = line.Substring(separator + 1).Trim();
                switch (line.Substring(0, separator).Trim())
                {
                    case "HANDLE":
                        if (!long.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long hwnd))
                            return null;
                        handle = new IntPtr(hwnd);
                        break;
                    case "GAME":
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long game))
                            return null;
                        gameNumber = game;
                        break;
                    case "TYPE":
                        if (!Enum.TryParse(value, out DynamicMessageTypes messageType))
                            return null;
                        type = messageType;
                        break;
                    default:
                        return null;
                }

                position = lineEnd + 1;
            }

            if (handle == null || gameNumber == null || type == null)
                return null;

            var body = position < msg.Length ? msg.Substring(position) : string.Empty;

            var message = type == DynamicMessageTypes.HandHistory ? new DynamicHandHistoryMessageData() : new DynamicMessageData { Type = type.Value };
            message.GameNumber = gameNumber.Value;
            message.TableHwnd = handle.Value;
            message.OriginalMessage = body;
            return message;
        }
    }
}
