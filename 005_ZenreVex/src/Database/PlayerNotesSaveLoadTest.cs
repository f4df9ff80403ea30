/*
 * Implements the same loader interface as the file-based notes loader, but never reads the
 * requested player. Each call parses one embedded PokerStars hand history. It returns notes for
 * the first player in the parsed hand, holding a single note in the "Preflop notes" group with a
 * fixed group id. The note's box data is built from plain text plus that hand, keyed to the same
 * first player.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Database
{
  public class PlayerNotesSaveLoadTest : IItemLoader<NicknameRoom, PlayerNotes>
  {
    public PlayerNotes LoadItem(NicknameRoom player)
    {
      // The hand text is parsed again on every call. Whichever player the parser lists first
      // becomes the owner of the returned notes.
      Hand hand1 = Hand.FromHandHistory("PokerStars Hand #118257024210:  Hold'em No Limit (€1/€2 EUR) - 2014/07/02 16:05:17 ET\r\nTable 'Williams II' 6-max Seat #1 is the button\r\nSeat 1: Amber101 (€252.28 in chips) \r\nSeat 2: Blue Heron (€376.42 in chips) \r\nSeat 3: cardfan333 (€230.85 in chips) \r\nSeat 4: why?ZeroKick? (€204.60 in chips) \r\nSeat 5: plumtx (€207 in chips) \r\nSeat 6: zzturnlab (€160 in chips) \r\nBlue Heron: posts small blind €1\r\ncardfan333: posts big blind €2\r\n*** HOLE CARDS ***\r\nwhy?ZeroKick?: raises €2.20 to €4.20\r\nplumtx: folds \r\nzzturnlab: calls €4.20\r\nAmber101: folds \r\nBlue Heron: folds \r\ncardfan333: calls €2.20\r\n*** FLOP *** [Jc Qs Kc]\r\ncardfan333: checks \r\nwhy?ZeroKick?: bets €10.39\r\nzzturnlab: calls €10.39\r\ncardfan333: calls €10.39\r\n*** TURN *** [Jc Qs Kc] [8c]\r\ncardfan333: checks \r\nBlue Heron leaves the table\r\nnewcomer7 joins the table at seat #2 \r\nwhy?ZeroKick?: checks \r\nzzturnlab: bets €28\r\ncardfan333: calls €28\r\nwhy?ZeroKick?: folds \r\n*** RIVER *** [Jc Qs Kc 8c] [8h]\r\ncardfan333: checks \r\nzzturnlab: bets €53\r\ncardfan333: calls €53\r\n*** SHOW DOWN ***\r\nzzturnlab: shows [Tc 9c] (a flush, King high)\r\ncardfan333: shows [2c Ac] (a flush, Ace high)\r\ncardfan333 collected €204.62 from pot\r\n*** SUMMARY ***\r\nTotal pot €206.77 | Rake €2.15 \r\nBoard [Jc Qs Kc 8c 8h]\r\nSeat 1: Amber101 (button) folded before Flop (didn't bet)\r\nSeat 2: Blue Heron (small blind) folded before Flop\r\nSeat 3: cardfan333 (big blind) showed [2c Ac] and won (€204.62) with a flush, Ace high\r\nSeat 4: why?ZeroKick? folded on the Turn\r\nSeat 5: plumtx folded before Flop (didn't bet)\r\nSeat 6: zzturnlab showed [Tc 9c] and lost with a flush, King high");

      // The room is fixed to PokerStars here, while the alias key in the note below takes its room
      // from hand1.Room. The two agree only when the parser reports PokerStars for this text.
      PlayerNotes playerNotes = new PlayerNotes()
      {
        Player = new NicknameRoom()
        {
          Nickname = hand1.Players.First().Nickname,
          Room = Rooms.PokerStars
        },

        Notes = new List<Note>()
        {
          new Note()
          {
            // DateTime.Now gives each call a different timestamp, so notes from two calls are not
            // equal by date.
            DateWritten = DateTime.Now,
            NoteBoxData = NotesHelper.CreateNoteBoxData("some note", hand1, PlayerAliasKey.FromSinglePlayer(hand1.Players.First().Nickname, hand1.Room)),
            NoteGroupId = Guid.Parse("ea6e3e62-4b6e-4a57-b052-8480043f08f4"),
            NoteGroupName = "Preflop notes"
          }
        }
      };

      return playerNotes;
    }
  }
}
