using System;
using System.Reflection;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A delegate that does not keep its target alive. Once the target is collected, Invoke does
    /// nothing and reports it as no longer alive.
    /// </summary>
    public class WeakDelegate
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly bool _isStatic;

        public WeakDelegate(Delegate action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            _isStatic = action.Target == null;
            _target = _isStatic ? null : new WeakReference(action.Target);
            _method = action.Method;
        }

        public void Invoke(ref bool isAlive, params object[] args)
        {
            object target = null;
            if (!_isStatic)
            {
                target = _target.Target;
                if (target == null)
                {
                    isAlive = false;
                    return;
                }
            }

            isAlive = true;
            _method.Invoke(target, args);
        }
    }
}
