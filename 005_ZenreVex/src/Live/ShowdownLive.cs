/*
 * Holds the list of per-player showdown entries of a live hand.
 */
using ZenreVex.Live.Entities;
using System.Collections.Generic;

namespace ZenreVex.Live
{
	public class ShowdownLive
	{
		public List<PlayerShowdownLive> PlayerShowdowns;
	}
}
