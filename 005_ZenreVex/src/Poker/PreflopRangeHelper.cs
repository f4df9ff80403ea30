using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataView;


namespace ZenreVex.Poker
{
    public class PreflopRangeHelper
    {
        public static List<char> Suits = new List<char> { 's', 'c', 'h', 'd' };

        /// <summary>
        /// Returns true if cell number number includes in preflop range
        /// </summary>
        /// <param name="preflopRange"></param>
        /// <param name="cellNmb"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRangeContainsCell( bool[] preflopRange, int cellNmb )
        {
            // There is no bounds check: a cell number outside the array throws
            // IndexOutOfRangeException.
            return preflopRange[ cellNmb ];
        }


        /// <summary>
        /// Parses preflop range string like "ak,22+,A3s,KTo" and returns 169 items array
        /// </summary>
        /// <param name="rangeString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool[] ParsePreflopRange( string rangeString )
        {
            bool[] preflopRange = new bool[169];

            // Blank entries are skipped, so an empty string or trailing commas leave every cell
            // false; a repeated hand only sets its cell again.
            foreach( var hand in rangeString.Split( new[] { ',' } ) )
                if( string.IsNullOrWhiteSpace( hand ) == false )
                    preflopRange[ PreflopDiagramHelper.GetCellNmbFromAJs( hand ) ] = true;

            return preflopRange;
        }


        /// <summary>
        /// Returns true if ranges are equal
        /// </summary>
        /// <param name="preflopRange1"></param>
        /// <param name="preflopRange2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AreRangesEqual( bool[] preflopRange1, bool[] preflopRange2 )
        {
            if( preflopRange1 == null )
                return preflopRange2 == null;

            if( preflopRange2 == null )
                return false;

            // Only the first 169 cells are compared, so extra cells are ignored and a shorter
            // array throws.
            for( int i = 0; i < 169; i++ )
                if( preflopRange1[ i ] != preflopRange2[ i ] )
                    return false;

            return true;
        }


        /// <summary>
        /// Returns all paired numbers (AA KK ... 22) in range (0, 168)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<int> EnumeratePairCellNumbers()
        {
            // Pairs lie on the diagonal of the 13x13 grid, so the first pair is cell 0 and the
            // last is cell 12*13+12 = 168.
            for( int i = 0; i < 13; i++ )
                yield return i * 13 + i;
        }


        /// <summary>
        /// Returns all possible starting hands (i.e., 2s7c, KdJc) in squence: AA, AKs, AKo, KK, KQs, ... 22 for selected cell number
        /// </summary>
        /// <param name="cellNmb"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetPossibleStartingHands(int cellNmb)
        {
            var str = cellNmb.ToPreflopCellAbbr();
            var card0 = str[0];
            var card1 = str[1];

            if (card0 == card1) // pair case: 99 AA
            {
                for (int i = 0; i < 4; i++)
                {
                    // Starting j after i yields each unordered suit pair once, giving 6
                    // combinations for a pair.
                    for (int j = i + 1; j < 4; j++)
                    {
                        yield return string.Concat(card0, Suits[i], card1, Suits[j]);
                    }
                }
            }
            else if (str.Length == 3 && str[2] == 's')  // suitable case: AKs K2s
            {
                // Both cards share one suit, giving 4 combinations.
                foreach (var suit in Suits)
                {
                    yield return string.Concat(card0, suit, card1, suit);
                }
            }
            else // offsuit case: J8o 8Jo
            {
                foreach (var suit0 in Suits)
                {
                    foreach (var suit1 in Suits)
                    {
                        // This leaves 4*3 = 12 ordered suit pairs, all distinct hands because the
                        // two ranks differ.
                        if (suit0 == suit1)
                            continue;

                        yield return string.Concat(card0, suit0, card1, suit1);
                    }
                }
            }
        }
    }
}
