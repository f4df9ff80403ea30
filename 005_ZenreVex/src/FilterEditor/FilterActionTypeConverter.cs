/*
 * Turns a FilterActionTypes value into its display text from the FilterEditor resource strings,
 * for use in bindings.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTypeConverter : MarkupConverter
    {
        /// <summary>
        /// The value is unboxed straight to FilterActionTypes, so a null value or one of another
        /// type throws before the switch. Each of the ten player and villain actions maps to its
        /// own resource string.
        /// </summary>
        public override object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Disable once SwitchStatementMissingSomeCases
			switch ((FilterActionTypes)value)
            {
                case FilterActionTypes.PlayerBets:
                    return Properties.FilterEditor.PlayerBets;

                case FilterActionTypes.PlayerCalls:
                    return Properties.FilterEditor.PlayerCalls;

                case FilterActionTypes.PlayerRaises:
                    return Properties.FilterEditor.PlayerRaises;

                case FilterActionTypes.PlayerFolds:
                    return Properties.FilterEditor.PlayerFolds;

                case FilterActionTypes.PlayerChecks:
                    return Properties.FilterEditor.PlayerChecks;

                case FilterActionTypes.VillainBets:
                    return Properties.FilterEditor.VillainBets;

                case FilterActionTypes.VillainCalls:
                    return Properties.FilterEditor.VillainCalls;

                case FilterActionTypes.VillainChecks:
                    return Properties.FilterEditor.VillainChecks;

                case FilterActionTypes.VillainFolds:
                    return Properties.FilterEditor.VillainFolds;

                case FilterActionTypes.VillainRaises:
                    return Properties.FilterEditor.VillainRaises;

                // Any value not listed, including numbers outside the defined members, ends here
                // with ArgumentOutOfRangeException rather than a fallback text.
                default:
                    throw new ArgumentOutOfRangeException( nameof( value ) );
            }
        }
    }
}
