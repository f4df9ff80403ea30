using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	public class ModelTests
	{
		// Game types, report filters and fish/reg options all decide by these rules.
		[Fact]
		public void Range_ContainsOverlapsAndZeroToInf()
		{
			var range = new Range(2, 6);
			Assert.True(range.Contains(2) && range.Contains(6));
			Assert.False(range.Contains(6.5));
			Assert.True(range.Contains(6.5, 0.5));

			// Overlaps means "covers": the wider range overlaps the narrower one, not the reverse.
			Assert.True(new Range(0, 10).Overlaps(range));
			Assert.False(range.Overlaps(new Range(0, 10)));
			Assert.True(range.IsOverlappedBy(new Range(0, 10)));
			Assert.True(range.Intersect(new Range(5, 20)));
			Assert.False(range.Intersect(new Range(7, 20)));

			// ZeroToInf is a fresh "no restriction" value each time; an old file's double.MaxValue end is open too.
			var any = Range.ZeroToInf;
			any.Right = 5;
			Assert.True(Range.ZeroToInf.IsZeroToInf);
			Assert.True(new Range(0, double.MaxValue).IsZeroToInf);
			Assert.True(Range.ZeroToInf.Contains(1e9));
			Assert.Equal(new Range(2, 6.00001), range);
			Assert.Equal(new Range(2, 6.00001).GetHashCode(), range.GetHashCode());
		}

		// All heroes' statistics are the union of each record: records whose filter had chances but no
		// case merge without an average (no NaN), so a later record's 2 cases averaging 10 give 10.
		[Fact]
		public void GameTypeStatDataUnion_RecordsWithoutCasesLeaveTheProfitAverage()
		{
			GameTypeStatData Record(int opps, int cases, float average) => new GameTypeStatData
			{
				FiltersData = { [7] = new StatData { Opportunities = opps, Cases = cases, ActionProfit = cases * average, ActionProfitAverage = average } }
			};
			StatData merged = GameTypeStatData.Union(new[] { Record(3, 0, 0), Record(2, 0, 0), Record(4, 2, 10) }).GetStatData((ushort)7);
			Assert.Equal((9, 2, 20f, 10f, 0f), (merged.Opportunities, merged.Cases, merged.ActionProfit, merged.ActionProfitAverage, merged.ActionProfitDispersion));
		}

		[Fact]
		public void ConfigGameTypes_SavedThenLoadedBackThroughI()
		{
			using (new TempDirectory())
			{
				try
				{
					ConfigGameTypes.I = null;
					var config = ConfigGameTypes.I;
					Assert.Equal(11, config.GameTypes.Count);

					var option = config.NewGameTypeOptionUniqueId();
					option.Name = "PLO 6 max 0.5-1 bb, no ante";
					option.GameType = new GameType { IsOmaha = true, IsHoldem = false, IsPotLimit = true, TableSizeRange = new Range(2, 6), BBAmountRange = new Range(0.5, 1), AnteRange = new Range(0, 0), Room = Rooms.PokerStars };
					option.FishRegOption.VpipRange = new Range(0, 25);
					config.GameTypes.Add(option);
					config.RequiresProfilesDialog = true;
					config.Save();

					ConfigGameTypes.I = null;
					var loaded = ConfigGameTypes.I;

					Assert.NotSame(config, loaded);
					Assert.True(loaded.RequiresProfilesDialog);
					Assert.Equal(config.GameTypes.Select(x => x.Name), loaded.GameTypes.Select(x => x.Name));
					var back = loaded.GetGameType(option.Id);
					Assert.Equal(option.GameType.AnteRange, back.GameType.AnteRange);
					Assert.True(back.GameType.Equals(option.GameType));
					Assert.Equal(new Range(0, 25), back.FishRegOption.VpipRange);
					Assert.True(loaded.GetGameType(11).GameType.PlayersInHandRange.IsZeroToInf);
				}
				finally
				{
					ConfigGameTypes.I = null;
				}
			}
		}

		// The popup's hero hands and hero data of a game type add those of its subtypes (nested ones too), each
		// key's once; hero 0 (all heroes) adds every hero's of that type.
		[Fact]
		public void HerosHandsCount_AddsEachSubtypeOnce()
		{
			using (new TempDirectory())
			{
				try
				{
					ConfigGameTypes.I = null;
					var sixMax = ConfigGameTypes.I.NewGameTypeOptionUniqueId();
					sixMax.GameType = new GameType { PlayersInHandRange = new Range(3, 6) };
					ConfigGameTypes.I.GameTypes.Add(sixMax);
					var psd = new PlayerStatisticsData();
					psd.GetHerosGameTypeDateOrCreate(1, 1).HandsCount = 10;
					psd.GetHerosGameTypeDateOrCreate(sixMax.Id, 1).HandsCount = 4;
					psd.GetHerosGameTypeDateOrCreate(1, 2).HandsCount = 7;
					Assert.Equal((14, 7, 4), (psd.GetHerosHandsCount(1, 1), psd.GetHerosHandsCount(1, 2), psd.GetHerosHandsCount(sixMax.Id, 1)));

					var fiveSix = ConfigGameTypes.I.NewGameTypeOptionUniqueId();
					fiveSix.GameType = new GameType { PlayersInHandRange = new Range(5, 6) };
					ConfigGameTypes.I.GameTypes.Add(fiveSix);
					psd.GetHerosGameTypeDateOrCreate(fiveSix.Id, 1).HandsCount = 2;
					psd.GetHerosGameTypeDateOrCreate(sixMax.Id, 2).HandsCount = 3;
					Assert.Equal((16, 6, 2, 9), (psd.GetHerosGameTypeDataFull(1, 1).HandsCount, psd.GetHerosGameTypeDataFull(sixMax.Id, 1).HandsCount,
						psd.GetHerosGameTypeDataFull(fiveSix.Id, 1).HandsCount, psd.GetHerosGameTypeDataFull(sixMax.Id, 0).HandsCount));
				}
				finally
				{
					ConfigGameTypes.I = null;
				}
			}
		}

		[Fact]
		public void LoadProtoMetadata_FilterWithSubtypedMembersRoundTrips()
		{
			ModelModule.LoadProtoMetadata();
			var filter = new Filter { Id = 42, Name = "Set or nut FD" };
			filter.HandStregth.Card.Items.Add(new HandStrengthCardCell { FlopHandValueMask = HandValues.Set | HandValues.AhighFlushDraw, TurnBoardMask = TurnBoard.SecondCard9 });
			filter.HandStregth.Card.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.AndNot });
			filter.HandStregth.Card.Items.Add(new HandStrengthCardCell { RiverHandValueMask = HandValues.Trips });
			filter.HandOptions[HandOptionParameters.BBHiddenRight] = 100;
			var table = new StatsTable
			{
				Cells = new List<StatsTableCell>
				{
					new StatsTableCell { Row = 0, Content = new StatCellContent<Filter>(filter) },
					new StatsTableCell { Row = 1, Content = new CashWinRateCellContent { PositiveColor = "#00FF00" } },
					new StatsTableCell { Row = 2, Content = new NicknameCellContent() }
				}
			};

			var filterBack = (Filter)Serializer.DeepClone<MultiEntity>(filter);
			var tableBack = (StatsTable)Serializer.DeepClone<ProtoObject>(table);

			Assert.Equal("Set or nut FD", filterBack.Name);
			Assert.Equal(new[] { typeof(HandStrengthCardCell), typeof(HandStrengthCardOperator), typeof(HandStrengthCardCell) }, filterBack.HandStregth.Card.Items.Select(x => x.GetType()));
			var cells = filterBack.HandStregth.Card.GetAllCells().ToList();
			Assert.Equal(HandValues.Set | HandValues.AhighFlushDraw, cells[0].FlopHandValueMask);
			Assert.Equal(TurnBoard.SecondCard9, cells[0].TurnBoardMask);
			Assert.Equal(HandValues.Trips, cells[1].RiverHandValueMask);
			Assert.Equal(HandStrengthOperators.AndNot, ((HandStrengthCardOperator)filterBack.HandStregth.Card.Items[1]).Operator);
			Assert.Equal(100, filterBack.HandOptions[HandOptionParameters.BBHiddenRight]);
			Assert.Equal(42, Assert.IsType<StatCellContent<Filter>>(tableBack.Cells[0].Content).EntityId);
			Assert.Equal("#00FF00", Assert.IsType<CashWinRateCellContent>(tableBack.Cells[1].Content).PositiveColor);
			Assert.IsType<NicknameCellContent>(tableBack.Cells[2].Content);
		}
	}
}
