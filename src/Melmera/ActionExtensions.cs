/*
 * Extension methods that invoke a parameterless, one-argument or two-argument Action only when it
 * is not null. An event field with no subscribers can then be fired without a null check at the
 * call site.
 */
using System;
using UnityEngine;

namespace Melmera {
    /// <summary>
    /// http://stackoverflow.com/questions/697562/c-sharp-events-and-thread-safety/953424#953424
    /// http://stackoverflow.com/questions/20712702/c-sharp-action-delegate-thread-safe-null-check
    /// </summary>
    public static class ActionExtensions {
        public static void Fire(this Action thisAction) 
        {
            // The delegate arrives as an argument, so the caller's field is read once.
            // Unsubscribing in the meantime cannot null it between the check and the call.
            var handler = thisAction;

            if(handler != null) {
                handler();
            }
        }

        public static void Fire<T>(this Action<T> thisAction, T arg) 
        {
            var handler = thisAction;

            if(handler != null) {
                handler(arg);
            }
        }

        public static void Fire<T1, T2>(this Action<T1, T2> thisAction, T1 arg1, T2 arg2) 
        {
            var handler = thisAction;

            if(handler != null) {
                handler(arg1, arg2);
            }
        }
    }
}
