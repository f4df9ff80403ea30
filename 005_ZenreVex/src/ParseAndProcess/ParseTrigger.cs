using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Runs an action once its condition holds; Check tells whether it ran.
    /// </summary>
    public class ParseTrigger : IParseTrigger
    {
        private readonly Func<bool> _condition;
        private readonly Action _action;

        public ParseTrigger(Func<bool> condition, Action action)
        {
            _condition = condition;
            _action = action;
        }

        public bool Check()
        {
            if (!_condition())
                return false;

            _action();
            return true;
        }
    }
}
