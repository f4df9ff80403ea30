using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Common;
using ConvertFrom2_0Lib;
using Microsoft.Practices.Prism.Events;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Old = ConvertFrom2_0Lib.Old;

namespace ZenreVex.Tests
{
	/// <summary>
	/// Each test runs in a fresh 2.0 folder (the working directory), with its own event bus so that
	/// subscribers left by other tests don't read settings while they are saved.
	/// </summary>
	public class ConvertFrom20Tests : IDisposable
	{
		private readonly string _root = Directories.Root;
		private readonly IEventAggregator _bus = Workflow.EventAggregator;
		private readonly TempDirectory _dir = new TempDirectory();

		public ConvertFrom20Tests()
		{
			Workflow.EventAggregator = new EventAggregator();
			ResetStaticPaths(_dir.Path);
		}

		public void Dispose()
		{
			ResetStaticPaths(_root);
			Workflow.EventAggregator = _bus;
			_dir.Dispose();
		}

		/// <summary>
		/// Sets Directories.Root and lets the settings that fix their file on first use (SingleFileObject
		/// paths, ConfigX.I) fix it again, in the working directory of that use.
		/// </summary>
		private static void ResetStaticPaths(string root)
		{
			Directories.Root = root;
			foreach (var type in new[] { typeof(ConfigBetSizing), typeof(ConfigColorMarkers) })
			{
				typeof(SingleFileObject<>).MakeGenericType(type).GetField("_isRegistered", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
				type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
		}

		/// <summary>
		/// The full path of a file of the 2.0 folder (the working directory), its folder created.
		/// </summary>
		private static string OldFile(string relativePath)
		{
			var path = Path.Combine(Environment.CurrentDirectory, relativePath.Replace('\\', Path.DirectorySeparatorChar));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return path;
		}

		private static void WriteOld(string relativePath, object obj)
		{
			using (var stream = File.Create(OldFile(relativePath)))
				Old.ProtobufOldModel.Model.Serialize(stream, obj);
		}

		[Fact]
		public void Convert_20Folder_ReadBackByProgramLoaders()
		{
			// Two filters (one placed in a folder of the old editor tree) and a group over the second.
			var threeBet = new Old.Filter { Id = 101, Name = "3bet", IsBetSizingGroupsDefault = true, GroupsIds = new List<int> { 7 } };
			threeBet.BuildStatRules.DoNotBuildSecondDiagram = true;
			threeBet.HandOptions[Old.HandOptionParameters.BBLeft] = 0.5;
			var raise = new Old.ActionInFilter { Type = ActionTypes.Raise, IsHerosAction = true, Positions = Positions.BTN | Positions.CO };
			raise.Pars[Old.ActionParameters.IsFirstOnStreet] = 1;
			raise.Pars[Old.ActionParameters.AmountInBBRight] = -1;
			threeBet.Streets.Add(new Old.StreetFilterOptions
			{
				Street = Streets.Preflop,
				Actions = new List<NestedList<Old.ActionInFilter>> { new NestedList<Old.ActionInFilter>(new List<Old.ActionInFilter> { raise }) }
			});
			threeBet.HandStregth.SystemStr = "1";
			threeBet.HandStregth.DicId_HandStrengthCell[1] = new Old.HandStrengthFilterCell
			{
				HandValueStreet = Streets.Flop,
				HandValueMask = Old.HandValues.TwoPairOrTrips,
				FlopBoardMask = Old.FlopBoard.HighCardQJ
			};
			WriteOld(@"Config\Filters\3bet.filter", threeBet);
			File.WriteAllText(OldFile(@"Config\Editor\FilterList\%Mine%\3bet.f"), "");

			var pairs = new Old.Filter { Id = 102, Name = "Pairs", IsPostflopDiagramGroupsDefault = true, GroupsIds = new List<int> { 5 } };
			pairs.BetSizing.BetSizingOptions.Add(new BetSizingOption { IdShort = 3, Description = "small", ActionType = ActionTypes.Bet });
			WriteOld(@"Config\Filters\Pairs.filter", pairs);
			// A filter whose name ends the marked one's has no marker and stays in the root folder.
			WriteOld(@"Config\Filters\bet.filter", new Old.Filter { Id = 103, Name = "bet" });
			WriteOld(@"Config\FilterGroups\Pairs.fgroup", new Old.FilterGroup { Id = 7, Name = "Pairs", FilterId = 102, Abbreviation = "P", Color = "#FF112233", IsWeak = true });

			// Settings: bet sizing (protobuf) and colour markers (XML).
			var oldBetSizing = new Old.ConfigBetSizing { DoNotCalculateBetSizingStats = true };
			oldBetSizing.BetSizingOptions.Add(new BetSizingOption { IdShort = 9, Description = "overbet", ActionType = ActionTypes.Raise, HandStage = HandStage.Postflop, AmountRange = new Range(1, 2) });
			new SaveLoadObjectProto().SaveObject(OldFile(@"Config\betSizing.cg"), oldBetSizing);
			var reg = new Old.ColorMarker { Id = Guid.NewGuid(), Color = "#FF00FF00", Description = "Reg", IsReg = true };
			new SaveLoadObjectXML().SaveObject(OldFile(@"Config\colorMarkers.cg"), new Old.ConfigColorMarkers { ColorMarkers = { reg } });

			// Player markers: one with the config's marker (under an old description), one unknown.
			var ann = new NicknameRoom { Nickname = "Ann", Room = Rooms.PokerStars };
			var bob = new NicknameRoom { Nickname = "Bob", Room = Rooms.PokerStars };
			var fish = new Old.ColorMarker { Id = Guid.NewGuid(), Color = "#FFFF0000", Description = "Fish", IsReg = false };
			new SaveLoadObjectXML().SaveObject(OldFile(@"ColorMarkers\Ann.cm"), new Old.PlayerColorMarker { Player = ann, ColorMarker = new Old.ColorMarker { Id = reg.Id, Color = reg.Color, Description = "old", IsReg = true } });
			new SaveLoadObjectXML().SaveObject(OldFile(@"ColorMarkers\Bob.cm"), new Old.PlayerColorMarker { Player = bob, ColorMarker = fish });

			var note = new Note { NoteBoxData = new NoteBoxData { DocumentsXaml = "<Section><Paragraph>calls too much</Paragraph></Section>" } };
			new SaveLoadObjectXML().SaveObject(OldFile(@"Notes\Bob.h2nnote"), new PlayerNotes { Player = bob, Notes = { note } });

			new MainConverter().Convert();

			var filters = new Repository<Filter>().ListObjects;
			Assert.Equal(3, filters.Count);
			var newThreeBet = filters.Single(x => x.Id == 101);
			Assert.Equal("3bet", newThreeBet.Name);
			Assert.Equal("Mine", Path.GetFileName(newThreeBet.PathDirectory));
			Assert.Equal(new List<int> { 7 }, newThreeBet.GroupsIds);
			Assert.Equal(0.5, newThreeBet.HandOptions[HandOptionParameters.BBLeft]);
			Assert.Empty(newThreeBet.BetSizing.BetSizingOptions);
			Assert.False(newThreeBet.BuildSecondDiagram);
			var action = newThreeBet.GetAllActions().Single();
			Assert.Equal(ActionTypes.Raise, action.Type);
			Assert.True(action.IsPlayersAction);
			Assert.Equal(Positions.BTN | Positions.CO, action.Positions);
			Assert.Equal(1, action.Pars[ActionParameters.IsFirstNonFoldActionOnStreet]);
			Assert.Equal(double.PositiveInfinity, action.Pars[ActionParameters.AmountInBBRight]);
			var cell = newThreeBet.HandStregth.Card.GetAllCells().Single();
			Assert.Equal(HandValues.TwoPairs | HandValues.Trips | HandValues.Set, cell.FlopHandValueMask);
			Assert.Equal(FlopBoard.HighCardQ | FlopBoard.HighCardJ, cell.FlopBoardMask);

			var newPairs = filters.Single(x => x.Id == 102);
			Assert.Equal("Filters", Path.GetFileName(newPairs.PathDirectory));
			Assert.Empty(newPairs.GroupsIds);
			Assert.Equal("small", newPairs.BetSizing.BetSizingOptions.Single().Description);
			Assert.True(newPairs.BuildSecondDiagram);
			Assert.Equal("Filters", Path.GetFileName(filters.Single(x => x.Id == 103).PathDirectory));

			var group = new Repository<FilterGroup>().ListObjects.Single();
			Assert.Equal(new object[] { 7, "Pairs", 102, "P", "#FF112233", true }, new object[] { group.Id, group.Name, group.FilterId, group.Abbreviation, group.Color, group.IsWeak });

			// Settings read afresh from their files.
			ResetStaticPaths(_dir.Path);
			Assert.True(ConfigBetSizing.I.DoNotCalculateBetSizingStats);
			var option = ConfigBetSizing.I.BetSizingOptions.Single();
			Assert.Equal(new object[] { 9, "overbet", ActionTypes.Raise, HandStage.Postflop, 1.0, 2.0 }, new object[] { option.IdShort, option.Description, option.ActionType, option.HandStage, option.AmountRange.Left, option.AmountRange.Right });

			// The unknown marker joins the config; the known one takes the config's definition.
			Assert.Equal(new[] { reg.Id, fish.Id }, ConfigColorMarkers.I.ColorMarkers.Select(x => x.Id));
			var markers = new ColorMarkersRepository();
			markers.LoadAll();
			Assert.Equal("Reg", markers.Get(ann).ColorMarker.Description);
			Assert.Equal(fish.Id, markers.Get(bob).ColorMarker.Id);
			Assert.Equal("#FFFF0000", markers.Get(bob).ColorMarker.Color);

			var notes = new PlayerNotesSaveLoad().LoadItem(bob);
			Assert.Equal("calls too much", notes.Notes.Single().Text);
			Assert.Equal(note.Id, notes.Notes.Single().Id);

			// The 2.0 files are gone once converted.
			Assert.All(new[] { @"Config\Filters\3bet.filter", @"Config\FilterGroups\Pairs.fgroup", @"Config\betSizing.cg", @"ColorMarkers\Bob.cm", @"Notes\Bob.h2nnote" },
				x => Assert.False(File.Exists(OldFile(x)), x));
		}

		[Fact]
		public void ConvertHandStrengthFilter_ScopesOrOperandsAndFoldsNegation()
		{
			var cells = new Dictionary<int, Old.HandStrengthFilterCell>
			{
				{ 1, new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCardA } },
				{ 12, new Old.HandStrengthFilterCell { TurnBoardMask = Old.TurnBoard.KJ } },
				{ 3, new Old.HandStrengthFilterCell { RiverBoardMask = Old.RiverBoard.A } }
			};
			var range = Enumerable.Repeat(true, 169).ToArray();
			range[0] = false;

			var converted = FilterConverter.ConvertHandStrengthFilter(new Old.HandStrengthFilter { PreflopRange = range, SystemStr = "(1) & (!12) | (3)", DicId_HandStrengthCell = cells });

			// "&" binds tighter than "|"; a negated cell turns the operator before it into AndNot.
			string Describe(ProtoObject item) => item is HandStrengthCard card ? "[" + string.Join(" ", card.Items.Select(Describe)) + "]"
				: item is HandStrengthCardOperator op ? op.Operator.ToString()
				: string.Join("/", new object[] { ((HandStrengthCardCell)item).FlopBoardMask, ((HandStrengthCardCell)item).TurnBoardMask, ((HandStrengthCardCell)item).RiverBoardMask });
			Assert.Equal("[[HighCardA/None/None AndNot None/TurnCardK, TurnCardQ, TurnCardJ/None] Or None/None/RiverCardA]", Describe(converted.Card));
			Assert.False(converted.IsFullPreflopRange);
			// Operands without brackets of their own are scoped whole on both sides of "|".
			Assert.Equal("(1&2)|(3)", FilterConverter.AddScopesForOr("1&2|3"));
			Assert.Equal("((1)|(2))&3", FilterConverter.AddScopesForOr("(1|2)&3"));
		}

		[Fact]
		public void Convert_UnreadableFiles_KeptAndSkipped()
		{
			File.WriteAllText(OldFile(@"Config\Filters\bad.filter"), "not protobuf");
			File.WriteAllText(OldFile(@"Config\betSizing.cg"), "not protobuf");
			File.WriteAllText(OldFile(@"Notes\Bob.h2nnote"), "not xml");

			new MainConverter().Convert();

			// Each broken file is logged and left for another try; nothing is written in its place.
			Assert.True(File.Exists(OldFile(@"Config\Filters\bad.filter")));
			Assert.True(File.Exists(OldFile(@"Config\betSizing.cg")));
			Assert.True(File.Exists(OldFile(@"Notes\Bob.h2nnote")));
			Assert.Empty(new Repository<Filter>().ListObjects);
			Assert.False(File.Exists(OldFile(@"Config\ConfigBetSizing.cg")));
		}
	}
}
