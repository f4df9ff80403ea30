using System;
using System.Reflection;

namespace Common
{
    public class WeakDelegate
    {
        WeakReference weakRef;
        MethodInfo method;

        /// <summary>
        /// Keeps the delegate's target only weakly, so subscribing does not keep the target alive.
        /// </summary>
        public WeakDelegate(Delegate action)
        {
            weakRef = new WeakReference(action.Target);
            method = action.Method;
        }

        public object Invoke(params object[] args)
        {
            object target = weakRef.Target;
            if (target != null)
                return method.Invoke(target, args);
            return null;
        }
        public object Invoke(out bool isAlive, params object[] args)
        {
            object target = weakRef.Target;

            isAlive = target != null;

            if (target != null)
                return method.Invoke(target, args);

            return null;
        }
    }
}
