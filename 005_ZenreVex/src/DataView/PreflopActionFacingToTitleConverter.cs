/*
 * Empty subclass; all conversion comes from ObjectToConfigResourceConverter over Properties.Poker.
 */
using Common;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class PreflopActionFacingToTitleConverter : ObjectToConfigResourceConverter<Properties.Poker>
	{

	}
}
