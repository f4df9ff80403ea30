/*
 * Does the same hero-name lookup as the room-bound provider, but the room is a settable property
 * that is read on each event and each call. Set Room before imports begin, because hands arriving
 * earlier are filtered against whatever Room held then. Names learned under an earlier Room value
 * stay in the list and can still match.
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
	public class HeroNameProviderFromAutoImport : IHeronameProvider
	{
		private Rooms _room;
		private List<string> _heroNames;

		/// <summary>
		/// Learns the hero names of Room from the hands auto-imported from then on.
		/// </summary>
		public HeroNameProviderFromAutoImport()
		{
			_heroNames = new List<string>();
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandParsed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHandParsed(Hand hand)
		{
			if (hand.Heroname != null && AutoImportWorker.IsStarted && hand.Room == Room)
				_heroNames.AddIfNotContains(hand.Heroname);
		}

		public Rooms Room
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _room;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _room = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHeroname(Rooms room, List<string> playersAtTheTable)
		{
			// Until Room is set, it holds the enum's default value, so a call for any other room
			// throws.
			if (room != Room)
				throw new InvalidOperationException($"Heroname provider for room { Room } can't provide heroname for room { room }");

			var heroFromConfig = ConfigRooms.I.GetHeroname(Room);
			if (heroFromConfig != null && playersAtTheTable.Contains(heroFromConfig))
				return (heroFromConfig);

			// Returns null when no learned name is seated at the table.
			return _heroNames.FirstOrDefault(playersAtTheTable.Contains);
		}
	} 
}
