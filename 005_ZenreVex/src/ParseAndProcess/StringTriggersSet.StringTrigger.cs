/*
 * Holds one watched string, its action, match progress and the index window StringTriggersSet
 * checks.
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    public class StringTrigger
    {
        public char FirstChar => TriggerString[0];
        public Action OnTrigged;
        public string TriggerString;
        public int InitialIndex;
        public int? MaxLengthToCheck;
        public int HitLength;
    }
}
