/*
 * Works out which seated player is the hero for one fixed room. Hero names from that room's
 * auto-imported hands build up in a list. A lookup first tries the configured hero name and then
 * falls back to the first learned name that is seated at the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	public class HeroNameProviderByHh : IHeronameProvider
	{
		private readonly Rooms _room;
		private List<string> _heroNames;

		/// <summary>
		/// Learns the hero names of the room from the hands auto-imported from then on.
		/// </summary>
		public HeroNameProviderByHh(Rooms room)
		{
			_room = room;
			_heroNames = new List<string>();
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandParsed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHandParsed(Hand hand)
		{
			// Names are learned only while the auto-import worker is running; hands from other
			// rooms are ignored.
			if (hand.Heroname != null && AutoImportWorker.IsStarted && hand.Room == _room)
				_heroNames.AddIfNotContains(hand.Heroname);

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public string GetHeroname(Rooms room, List<string> playersAtTheTable)
		{
			if (room != _room)
				throw new InvalidOperationException($"Heroname provider for room { _room } can't provide heroname for room { room }");

			var heroFromConfig = ConfigRooms.I.GetHeroname(room);
			if (heroFromConfig != null && playersAtTheTable.Contains(heroFromConfig))
				return (heroFromConfig);

			// Returns null when no learned name is seated; if several are seated, the one learned
			// earliest wins.
			return _heroNames.FirstOrDefault(playersAtTheTable.Contains);
		}
	}
}
