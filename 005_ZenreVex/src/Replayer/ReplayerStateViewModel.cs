/*
 * Holds an optional list of nested seat view models and a private card list, with an empty
 * constructor.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

#nullable enable

namespace ZenreVex.Replayer
{
	public class ReplayerStateViewModel : ObservableObject
	{
		public List<ReplayerStateViewModel>? Seats { get; set; }
		private List<Card>? Board { get; set; }

		public ReplayerStateViewModel()
		{
		}
	}
}
