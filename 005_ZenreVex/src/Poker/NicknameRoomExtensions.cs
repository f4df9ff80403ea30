/*
 * Helpers to build, test and flatten NicknameRoom values.
 */
using Common;
using JetBrains.Annotations;

namespace ZenreVex.Poker
{
    public static class NicknameRoomExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NicknameRoom Init(this NicknameRoom nickRoom, [NotNull] string nickname, Rooms room)
        {
            // The struct arrives by value, so these assignments change a copy. Callers must use
            // the returned value, because the variable they passed stays unchanged.
            nickRoom.Nickname = nickname;
            nickRoom.Room = room;
            return nickRoom;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
        {
            return new NicknameRoom { Nickname = nickname, Room = room };
        }

        /// <summary>
        /// True for an unset player: no nickname and no room.
        /// </summary>
        public static bool IsDefault(this NicknameRoom nickRoom)
        {
            // An empty nickname is not null, so a value with "" and the default room is not
            // treated as default.
            return nickRoom.Nickname == null && nickRoom.Room == default(Rooms);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToStr(this NicknameRoom nickRoom)
        {
            // Puts the room's numeric enum value before the nickname, e.g. room value 3 and
            // nickname "abc" give "3abc".
            return (int)nickRoom.Room + nickRoom.Nickname;
        }
    }
}
