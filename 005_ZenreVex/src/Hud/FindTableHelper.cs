/*
 * Finds the window of the table a parsed hand was played at, by looking for a window whose title
 * passes IsTableMatch for the hand's table name. FindTable tries room-specific window classes
 * first and then, when EnableHudBasedOnConvertedHh is on, windows of any class. A zero handle
 * means no window was found.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class FindTableHelper : IFindTable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr FindTable(Hand hand)
        {
            if (hand.Room == Rooms.Pacific)
            {
                IntPtr intPtr = WinApiHelper.FindTablePacific((string x) => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
                if (intPtr == IntPtr.Zero)
                {
                    intPtr = WinApiHelper.FindTablePacific((string x) => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");
                }
                if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && intPtr == IntPtr.Zero)
                {
                    intPtr = WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x));
                }
                return intPtr;
            }
            IntPtr intPtr2 = WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
            if (intPtr2 != IntPtr.Zero)
            {
                return intPtr2;
            }
            // Winning Poker Network retries with no class filter; rooms other than it and iPoker
            // keep the zero handle here.
            if (hand.Room == Rooms.WinningPokerNetwork)
            {
                intPtr2 = WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x));
            }
            if (hand.Room == Rooms.IPoker)
            {
                intPtr2 = WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");
                if (intPtr2 == IntPtr.Zero)
                {
                    intPtr2 = WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowOwnDCIcon");
                }
            }
            if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && intPtr2 == IntPtr.Zero)
            {
                return WinApiHelper.FindTable((string x) => IsTableMatch(hand.TableName, hand.Room, x));
            }
            return intPtr2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsTableMatch(string tableName, Rooms room, string tableTitle)
        {
            // Only the first ordinal occurrence of the name in the title is checked.
            int num = tableTitle.IndexOf(tableName, StringComparison.Ordinal);
            if (num == -1)
            {
                return false;
            }
            // PokerStars accepts any occurrence without looking at what follows.
            if (room == Rooms.PokerStars)
            {
                return true;
            }
            StringReader stringReader = new StringReader(tableTitle);
            stringReader.SkipTo(num + tableName.Length);
            // A number right after the name means the title belongs to a longer name. For example,
            // name "Table 1" found in title "Table 12" leaves "2" to read, so the title is
            // rejected.
            if (stringReader.ReadIntFromCurrent(true).HasValue)
            {
                return false;
            }
            // On Winning Poker Network, a number after a dash that follows the name also rejects
            // the title.
            if (room == Rooms.WinningPokerNetwork && (stringReader.Next(" -") || stringReader.Next("-")))
            {
                if (stringReader.SkipAfter("- ").ReadIntFromCurrent(true).HasValue)
                {
                    return false;
                }
            }
            // When the name itself ends in a number, nothing more is checked.
            if (tableName.EndsWithInteger())
            {
                return true;
            }
            StringReader stringReader2 = new StringReader(tableTitle).SkipTo(num + tableName.Length);
            if (stringReader2.Current == ' ')
            {
                int? number = stringReader2.Skip(1).ReadIntFromCurrent(true);
                // A space and then a number below 100 rejects the title, so name "Paris" fails in
                // "Paris 5". When no number follows, the null comparison is false and the title
                // matches.
                if (number < 100)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
