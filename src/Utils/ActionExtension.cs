/*
 * Invokes an action with its argument only when the action is not null, so missing callbacks are
 * skipped.
 */
using System;

namespace Utils
{
    public static class ActionExtension
    {
        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
