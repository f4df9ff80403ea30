/*
 * Walks a list of text lines ("strokes") with a cursor, Index, and keeps Current as a StringReader
 * for the line under it. Every forward move goes through ReadStroke, which first runs the
 * registered triggers against the line being left and then rebuilds Current. The enumerating
 * methods are lazy and advance the same shared cursor, so consuming one moves the reader for every
 * later call. Player matching needs BindPlayers first, because PlayersSorted stays null until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public class StrokesReader
    {
        /// <summary>
        /// Current is built at Index 0 right away, so an empty strokes list fails here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader(IList<string> strokes, HandParseResult handParseResult)
        {
            Triggers = new List<IParseTrigger>();
            this.HandParseResult = handParseResult;
            Strokes = strokes;
            Current = new StringReader(CurrentStroke, handParseResult);
        }

        /// <summary>
        /// HandParseResult stays null here, so later StringReaders built by ReadStroke and
        /// ReplaceInEachStroke receive null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader(IList<string> strokes)
        {
            Triggers = new List<IParseTrigger>();
            Strokes = strokes;
            Current = new StringReader(CurrentStroke);
        }

        public IList<string> Strokes { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// There is no bounds check. After the last ReadStroke, Index equals Strokes.Count and this
        /// indexer fails, so test HasCurrentStroke first.
        /// </summary>
        public string CurrentStroke { [MethodImpl(MethodImplOptions.NoInlining)] get { return Strokes[Index]; } }
        public bool HasCurrentStroke { [MethodImpl(MethodImplOptions.NoInlining)] get { return Strokes.Count > Index; } }

        public bool HasNextStroke { [MethodImpl(MethodImplOptions.NoInlining)] get { return Strokes.Count > Index + 1; } }
        /// <summary>
        /// Peeks without moving the cursor. Guard it with HasNextStroke.
        /// </summary>
        public string NextStroke { [MethodImpl(MethodImplOptions.NoInlining)] get { return Strokes[Index + 1]; } }

        /// <summary>
        /// Always reads stroke 0, whatever Index is. It builds a new reader without HandParseResult
        /// on each call.
        /// </summary>
        public StringReader First { [MethodImpl(MethodImplOptions.NoInlining)] get { return new StringReader(Strokes[0]); } }
        public StringReader Current { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// The result of ReadStroke is ignored. At the end Current is not replaced, so the last
        /// stroke's reader is returned again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader Next()
        {
            ReadStroke();
            return Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader MoveNext()
        {
            ReadStroke();
            return this;
        }

        /// <summary>
        /// Players and PlayersSorted hold the same objects, and RemoveSitoutedPlayers removes from
        /// both.
        /// </summary>
        private List<PlayerParsedData> Players;
        private List<IParseTrigger> Triggers;
        public List<PlayerParsedData> PlayersSorted;
        protected HandParseResult HandParseResult;

        /// <summary>
        /// Rewrites the Strokes list in place, then rebuilds Current so the cursor's reader sees
        /// the replaced text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader ReplaceInEachStroke(string strToReplace, string strToReplaceBy)
        {
            for (int i = 0; i < Strokes.Count; i++)
            {
                Strokes[i] = Strokes[i].Replace(strToReplace, strToReplaceBy);
            }

            Current = new StringReader(Strokes[Index], this.HandParseResult);
            return this;
        }

        /// <summary>
        /// Yields the current stroke first, then keeps going while strokes start with s. A
        /// non-matching stroke ends it with the cursor still on that stroke.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StringReader> StartedWith(string s)
        {
            if (!HasCurrentStroke)
            {
                yield break;
            }

            do
            {
                if (!CurrentStroke.StartsWith(s))
                {
                    yield break;
                }

                yield return Current;
            } while (ReadStroke());
        }

        /// <summary>
        /// Advances before testing, so the stroke under the cursor is never yielded. For
        /// ["a","x1","x2","y"] at Index 0 with "x", it yields x1 and x2 and stops at Index 3 on
        /// "y".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StringReader> NextStartedWith(string s)
        {
            while (ReadStroke() && CurrentStroke.StartsWith(s))
            {
                yield return Current;
            }
            yield break;
        }

        /// <summary>
        /// Stops on the first stroke equal to s. If none matches, Index ends at Count and Current
        /// still holds the last stroke.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(string s)
        {
            while (CurrentStroke != s && ReadStroke()) { }

            return Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader Skip(int count)
        {
            // Calls past the end return false at once, so a large count simply ends the cursor at
            // Count.
            for (int i = 0; i < count; i++)
            {
                ReadStroke();
            }

            return this;
        }

        /// <summary>
        /// Tests the current stroke too and leaves the cursor one past the first match. With no
        /// match the cursor ends past the end. CurrentStroke must exist on entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader SkipAfter(Func<string, bool> toStop)
        {
            do
            {
                if (toStop(CurrentStroke))
                {
                    ReadStroke();
                    break;
                }
            } while (ReadStroke());

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader SkipUntil(Func<string, bool> toStop)
        {
            // Stops on the matching stroke without consuming it. The HasCurrentStroke test keeps
            // it from reading past the end.
            while (HasCurrentStroke && !toStop(CurrentStroke) && ReadStroke())
            {
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader BindPlayers(List<PlayerParsedData> players)
        {
            // Sorts a copy keyed on negated nickname length. With an ascending sort, longer
            // nicknames are tried first in ReadPlayer when one nickname begins with another.
            Players = players;
            PlayersSorted = players.ToList(x => x);
            PlayersSorted.SortBy(x => -x.Nickname.Length);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayer(StringReader reader)
        {
            return reader.ReadPlayer(PlayersSorted);
        }

        /// <summary>
        /// Reads forward before matching, so the current stroke is skipped. Returns null once the
        /// strokes run out, otherwise a reader positioned after the nickname.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStrokeReader NextPlayerStroke()
        {
            PlayerParsedData player = null;

            while (ReadStroke() && (player = ReadPlayer()) == null)
            {
            }

            if (player != null)
            {
                return new PlayerStrokeReader(player, Current.Skip(player.Nickname.Length));
            }

            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<PlayerStrokeReader> PlayersStrokesUntilEnd()
        {
            return PlayersStrokesUntil(x => false);
        }

        /// <summary>
        /// toBreak sees Current before each step, including the starting stroke. Strokes with no
        /// known player are passed over. ReadStroke runs only when the caller asks for the next
        /// item, so the cursor stays on the yielded stroke meanwhile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<PlayerStrokeReader> PlayersStrokesUntil(Func<StringReader, bool> toBreak)
        {
            while (!toBreak(Current))
            {
                PlayerParsedData player = ReadPlayer();

                if (player != null)
                {
                    yield return
                        new PlayerStrokeReader(player, Current.Skip(player.Nickname.Length));
                }

                if (!ReadStroke())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Includes the current stroke and ends with Index equal to Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StringReader> NextStrokesUntilEnd()
        {
            while (HasCurrentStroke)
            {
                yield return Current;

                if (!ReadStroke())
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StringReader> NextStrokesUntil(Func<StringReader, bool> toBreak)
        {
            // toBreak is evaluated on Current even after the cursor has passed the end, where
            // Current still holds the last stroke.
            while (!toBreak(Current))
            {
                if (!HasCurrentStroke)
                {
                    break;
                }

                yield return Current;
                if (!ReadStroke())
                {
                    break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionStrokeReader> ActionStrokesUntilEnd()
        {
            return ActionStrokesUntil(x => false);
        }

        /// <summary>
        /// Same walk as PlayersStrokesUntil, but each match is wrapped in an ActionStrokeReader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionStrokeReader> ActionStrokesUntil(Func<StringReader, bool> toBreak)
        {
            while (!toBreak(Current))
            {
                PlayerParsedData player = ReadPlayer();
                if (player != null)
                {
                    yield return new ActionStrokeReader(player, Current.Skip(player.Nickname.Length));
                }
                if (!ReadStroke())
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Runs the triggers at every step and leaves Index at Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader ReadToEnd()
        {
            while (ReadStroke())
            {
            }

            return this;
        }



        /// <summary>
        /// Returns false both when already past the end and when stepping off the last stroke. In
        /// the second case Index still becomes Count while Current keeps the last stroke's reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadStroke()
        {
            if (!HasCurrentStroke)
                return false;

            // Runs before Index++, so triggers see the stroke being left. Any trigger whose Check
            // reports true is removed from the list.
            Triggers.RemoveAll(x => x.Check());
            Index++;

            if (!HasCurrentStroke)
                return false;

            Current = new StringReader(CurrentStroke, this.HandParseResult);

            return true;
        }



        /// <summary>
        /// Returns the first entry of PlayersSorted for which Current.Next accepts the nickname, or
        /// null if none does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual PlayerParsedData ReadPlayer()
        {
            return PlayersSorted.FirstOrDefault(a => Current.Next(a.Nickname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StrokesReader OnStartsWith(string s, Action<StrokesReader> action)
        {
            // The condition reads CurrentStroke when ReadStroke checks it, not when it is
            // registered.
            Triggers.Add(new ParseTrigger(() => CurrentStroke.StartsWith(s), () => action(this)));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSitoutedPlayers()
        {
            // A null IsSittingOut counts as not sitting out. ToList takes a snapshot so Players
            // can be changed inside ForEach.
            Players.Where(x => x.IsSittingOut ?? false).ToList().ForEach(x =>
            {
                Players.Remove(x);
                PlayersSorted.Remove(x);
            });
        }
    }
}
