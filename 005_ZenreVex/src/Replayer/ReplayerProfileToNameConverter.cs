/*
 * Turns a bound ReplayerProfile into its RootDir passed through Remove with a backslash, ignoring
 * targetType, parameter and culture.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Replayer
{
	public class ReplayerProfileToNameConverter : MarkupConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not a ReplayerProfile.
            ReplayerProfile profile = (ReplayerProfile)value;
            return profile.RootDir.Remove("\\");
        }
    }
}
