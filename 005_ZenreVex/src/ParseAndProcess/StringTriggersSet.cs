/*
 * Watches characters fed one at a time through Check for any of a set of trigger strings, and runs
 * a trigger's action once its whole string has been seen. Triggers are kept sorted by first
 * character, with a parallel first-character array and MaxChar used for quick rejection. Only one
 * trigger is matched at a time; _triggersWasRemoved being true means none is in progress. Because
 * that flag starts false and _currentTrigger starts null, Reset must run before the first Check.
 */
using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.ParseAndProcess
{
    public class StringTriggersSet
    {
        public bool HasTriggers => Triggers?.Count > 0;
		public char MaxChar;

        private char[] _firsChars;
        private bool _triggersWasRemoved;
        private StringTrigger _currentTrigger;
        private List<StringTrigger> Triggers;
        private int _maxTiggerCharIndex;

        public void AddTriggers(List<StringTrigger> triggers)
        {
            Triggers = triggers;
            Triggers.SortBy(x => x.FirstChar);
            RefreshTriggersInfo();
        }

        /// <summary>
        /// Every add re-sorts the list and rebuilds the cached first characters and the earliest
        /// window end.
        /// </summary>
        public void AddTrigger(string triggerString, int initialIndex, int? maxLengthToCheck, Action action)
        {
            if (Triggers == null)
                Triggers = new List<StringTrigger>();

            Triggers.Add(new StringTrigger
            {
                InitialIndex = initialIndex,
                MaxLengthToCheck = maxLengthToCheck,
                OnTrigged = action,
                TriggerString = triggerString
            });
            Triggers.SortBy(x => x.FirstChar);
            RefreshTriggersInfo();
        }

        public void Check(char c, int currentIndex)
        {
            // Idle state: this character can only begin a match, and it picks the trigger found by
            // its first character.
            if (_triggersWasRemoved)
            {
                if (ContainsFirst(c))
                {
                    _triggersWasRemoved = false;
                    _currentTrigger = Triggers[_firsChars.IndexOf(c)];

                    if (_currentTrigger.TriggerString.Length == 1)
                    {
                        // The trigger is removed before its action runs, so it fires once and the
                        // set returns to the idle state.
                        RemoveTrigger(_currentTrigger);
                        _currentTrigger.OnTrigged();
                    }
                    else
                    {
                        _currentTrigger.HitLength = 1;
                    }
                }
            }
            else if (_currentTrigger.TriggerString[_currentTrigger.HitLength] == c)
            {
                _currentTrigger.HitLength++;
                if (_currentTrigger.HitLength == _currentTrigger.TriggerString.Length)
                {
                    RemoveTrigger(_currentTrigger);
                    _currentTrigger.OnTrigged();
                }
            }
            else
            {
                // On a mismatch the partial match is dropped and the same character is rechecked
                // as a possible new start; with trigger "ab" and input "aab", the second 'a' fails
                // against 'b', starts a new match, and then 'b' completes it.
                _currentTrigger.HitLength = 0;
                _currentTrigger = null;
                _triggersWasRemoved = true;
                Check(c, currentIndex);
                return;
            }

            CheckLength(currentIndex);
        }

        public void RemoveTrigger(StringTrigger trigger)
        {
            Triggers.Remove(trigger);
            _triggersWasRemoved = true;
            RefreshTriggersInfo();
        }

        public void CheckLength(int currentIndex)
        {
            // _maxTiggerCharIndex is the smallest InitialIndex plus MaxLengthToCheck, so the list
            // is scanned only once some window can have expired.
            if (currentIndex < _maxTiggerCharIndex)
                return;

            //removing triggers which length is greater then maxStringLengthLength
            var removed = Triggers.RemoveAll(x => currentIndex - x.InitialIndex >= x.MaxLengthToCheck);
            if (removed > 0)
                RefreshTriggersInfo();
        }

        public bool ContainsFirst(char c)
        {
            if (!HasTriggers || c > MaxChar)
                return false;

            var firsChars = _firsChars;
            // Since _firsChars is sorted, the scan stops as soon as c is below the current entry.
            for (var i = 0; i < firsChars.Length; i++)
            {
                var fc = firsChars[i];
                if (c < fc)
                    return false;

                if (fc == c)
                    return true;
            }

            return false;
        }

        private void RefreshTriggersInfo()
        {
            if (Triggers.Count == 0)
            {
                _firsChars = null;
                return;
            }

            _firsChars = new char[Triggers.Count];
            // This stays int.MaxValue when no trigger has a window, so CheckLength returns early.
            _maxTiggerCharIndex = int.MaxValue;
            for (var i = 0; i < Triggers.Count; i++)
            {
                var trigger = Triggers[i];
                _firsChars[i] = trigger.FirstChar;
                if (trigger.MaxLengthToCheck.HasValue && trigger.InitialIndex + trigger.MaxLengthToCheck.Value < _maxTiggerCharIndex)
                    _maxTiggerCharIndex = trigger.InitialIndex + trigger.MaxLengthToCheck.Value;
            }
            // The last entry is the largest first character because the list was sorted before
            // this runs.
            MaxChar = _firsChars[_firsChars.Length - 1];
        }

        public void Reset()
        {
            _triggersWasRemoved = true;
            RefreshTriggersInfo();

            // Only the match progress is cleared; triggers that were removed or have fired are not
            // restored.
            foreach (var trigger in Triggers)
            {
                trigger.HitLength = 0;
            }
        }
    }
}
