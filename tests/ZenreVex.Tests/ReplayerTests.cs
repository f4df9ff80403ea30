using System;
using System.Linq;
using System.Text;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;

namespace ZenreVex.Tests
{
	public class ReplayerTests
	{
		// A tournament hand (no rake estimate): antes, two preflop folds, an all-in called on the flop.
		private const string TourneyHand =
@"PokerStars Hand #230000000003: Tournament #3000000001, $1.00+$0.10 USD Hold'em No Limit - Level II (15/30) - 2021/10/10 12:10:00 ET
Table '3000000001 1' 9-max Seat #1 is the button
Seat 1: Alice (1500 in chips)
Seat 2: Bob (1000 in chips)
Seat 3: Carol (900 in chips)
Seat 4: Dave (700 in chips)
Seat 5: Eve (800 in chips)
Alice: posts the ante 5
Bob: posts the ante 5
Carol: posts the ante 5
Dave: posts the ante 5
Eve: posts the ante 5
Bob: posts small blind 15
Carol: posts big blind 30
*** HOLE CARDS ***
Dealt to Alice [Ah Ad]
Dave: folds
Eve: folds
Alice: raises 60 to 90
Bob: calls 75
Carol: calls 60
*** FLOP *** [7c 2s 9h]
Bob: checks
Carol: bets 805 and is all-in
Alice: calls 805
Bob: folds
*** TURN *** [7c 2s 9h] [Kh]
*** RIVER *** [7c 2s 9h Kh] [3d]
*** SHOW DOWN ***
Carol: shows [Qs Qh] (a pair of Queens)
Alice: shows [Ah Ad] (a pair of Aces)
Alice collected 1905 from pot
*** SUMMARY ***
Total pot 1905 | Rake 0
Board [7c 2s 9h Kh 3d]
Seat 1: Alice (button) showed [Ah Ad] and won (1905) with a pair of Aces
Seat 2: Bob (small blind) folded on the Flop
Seat 3: Carol (big blind) showed [Qs Qh] and lost with a pair of Queens
Seat 4: Dave folded before Flop (didn't bet)
Seat 5: Eve folded before Flop (didn't bet)
";

		// Hand histories come with CRLF line ends.
		private static string CrLf(string hh) => hh.Replace("\r\n", "\n").Replace("\n", "\r\n");

		private static string Hh => CrLf(TourneyHand);

		[Fact]
		public void Replay_StepsThroughStreets_PotStacksAndWinner()
		{
			using (new TempDirectory())
			{
				var hand = Hand.FromHandHistory(Hh);
				var states = ReplayHandStatesHelper.GetStates(hand, "Alice");

				// street, pot, chips in the middle, then stack/bet of Alice, Bob, Carol; Dave and Eve's
				// folds share one step.
				var steps = states.Select(s => $"{s.Street} {s.Pot} {s.InitialPot} " +
					string.Join(" ", new[] { "Alice", "Bob", "Carol" }.Select(n => s.GetSeatState(n)).Select(x => x.Stacksize + "/" + x.BetAmount)) +
					(s.GetSeatState("Dave").IsFolded ? " Dave folded" : "") + (s.GetSeatState("Eve").IsFolded ? " Eve folded" : "")).ToList();
				Assert.Equal(new[]
				{
					"Preflop 70 25 1495/0 980/15 865/30",
					"Preflop 70 25 1495/0 980/15 865/30 Dave folded Eve folded",
					"Preflop 160 25 1405/90 980/15 865/30 Dave folded Eve folded",
					"Preflop 235 25 1405/90 905/90 865/30 Dave folded Eve folded",
					"Preflop 295 25 1405/90 905/90 805/90 Dave folded Eve folded",
					"Flop 295 295 1405/0 905/0 805/0 Dave folded Eve folded",
					"Flop 295 295 1405/0 905/0 805/0 Dave folded Eve folded",
					"Flop 1100 295 1405/0 905/0 0/805 Dave folded Eve folded",
					"Flop 1905 295 600/805 905/0 0/805 Dave folded Eve folded",
					"Flop 1905 295 600/805 905/0 0/805 Dave folded Eve folded",
					"Turn 1905 1905 600/0 905/0 0/0 Dave folded Eve folded",
					"River 1905 1905 600/0 905/0 0/0 Dave folded Eve folded",
					"River 0 1905 600/1905 905/0 0/0 Dave folded Eve folded",
				}, steps);
				Assert.True(states.Last().IsFinalState);
				Assert.Equal(new[] { "Alice" }, states.Last().Seats.Where(x => x.Action == PlayerAction.Win).Select(x => x.Nickname));
			}
		}

		[Fact]
		public void Replay_UncalledBetGoesBackToStackAtEnd()
		{
			using (new TempDirectory())
			{
				var hand = Hand.FromHandHistory(CrLf(
@"PokerStars Hand #230000000004:  Hold'em No Limit ($0.50/$1.00 USD) - 2021/10/10 12:20:00 ET
Table 'Beta' 2-max Seat #1 is the button
Seat 1: Alice ($100 in chips)
Seat 2: Bob ($100 in chips)
Alice: posts small blind $0.50
Bob: posts big blind $1
*** HOLE CARDS ***
Alice: raises $2 to $3
Bob: folds
Uncalled bet ($2) returned to Alice
Alice collected $2 from pot
*** SUMMARY ***
Total pot $2 | Rake $0
Seat 1: Alice (button) (small blind) collected ($2)
Seat 2: Bob (big blind) folded before Flop
"));
				var states = ReplayHandStatesHelper.GetStates(hand, null);

				Assert.Equal(new[] { "97/3", "99/1" }, new[] { "Alice", "Bob" }.Select(n => states[states.Count - 2].GetSeatState(n)).Select(x => x.Stacksize + "/" + x.BetAmount));
				var end = states.Last();
				Assert.Equal(new[] { "99/2 Win", "99/0 Fold" }, new[] { "Alice", "Bob" }.Select(n => end.GetSeatState(n)).Select(x => x.Stacksize + "/" + x.BetAmount + " " + x.Action));
				Assert.True(end.GetSeatState("Alice").IsChipsReturnedAtEnd);
			}
		}

		[Fact]
		public void MarkedHands_MarkListUnmark_KeptInDatabase()
		{
			WithDatabase("zvtest_replayer_marks", () =>
			{
				var hh = Hh;
				using (var save = new SaveHandLightServiceCopyIn(0))
					save.AddHandToCache(ParseLightHelper.ParseLight(new StringBuilder(hh)));
				var hand = Hand.FromHandHistory(hh);

				new MarkedHandsProvider().Load().Mark(hand);
				var provider = new MarkedHandsProvider().Load();
				Assert.True(provider.IsHandMarked(hand));
				Assert.Equal(new[] { 230000000003L }, provider.GetMarkedHands().Select(x => x.GameNumber));

				provider.Unmark(hand);
				Assert.False(new MarkedHandsProvider().Load().IsHandMarked(hand));
				Assert.Empty(provider.GetMarkedHands());
			});
		}

		/// <summary>
		/// Runs the body on a fresh database of the program's own layout (DatabaseService) that
		/// ConnectionProvider points at, and drops it afterwards.
		/// </summary>
		internal static void WithDatabase(string name, Action body)
		{
			using (new TempDirectory())
			{
				var sc = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "postgres" };
				if (PgDatabaseHelper.DatabaseExists(name, sc))
					PgDatabaseHelper.DropDatabase(sc, name);
				DatabaseService.CreateDatabase(sc, name);
				var previous = ConnectionProvider.IConnectionProvider;
				try
				{
					ConnectionProvider.IConnectionProvider = new ConfigDbServer().SetCustomServer(sc, name);
					body();
				}
				finally
				{
					ConnectionProvider.IConnectionProvider = previous;
					Npgsql.NpgsqlConnection.ClearAllPools();
					PgDatabaseHelper.DropDatabase(sc, name);
				}
			}
		}
	}
}
