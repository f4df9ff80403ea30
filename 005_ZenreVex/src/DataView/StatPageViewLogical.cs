using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public partial class StatPageViewLogical : FrameworkElementLogical
	{
		/// <summary> Used for determining the availibility for preflop charts (taking into account overlays). </summary>
		private static readonly PreflopChartsDetectionManager DetectionManager = Workflow.Get<PreflopChartsDetectionManager>();

		/// <summary> Header text </summary>
		public string Header;

		public StatPageViewLogical(StatPage statPage, StatisticsViewData data, StatisticsViewContext context)
		{
			StatPage = statPage;
			Header = statPage.Title;

			foreach (var statPageItem in statPage.StatPageItems)
				AddLogicalChild(new StatPageItemViewLogical(statPageItem, data, context, default(HudDeltaParams)));
		}

		public StatPage StatPage { get; }

		/// <summary> Get root UI-element for the logical view </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			// Each call builds a new panel. AddChild casts rootView with "as", so any element
			// other than StatsPagePanel ends in a NullReferenceException.
			return new StatsPagePanel();
		}

		/// <summary> Add child </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView as StatsPagePanel).Children.Add(child);
		}
	}
}
