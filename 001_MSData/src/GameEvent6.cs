/*
 * Six-argument version of the locked handler list. Invoke passes all six arguments unchanged to
 * every handler in the snapshot.
 */
using System;
using System.Collections.Generic;

namespace MS.Data
{
    /// <summary>
    /// Same as GameEvent, with arguments.
    /// </summary>
    public class GameEvent<T1, T2, T3, T4, T5, T6>
    {
        private readonly List<Action<T1, T2, T3, T4, T5, T6>> _handlers = new List<Action<T1, T2, T3, T4, T5, T6>>();

        public void Subscribe(Action<T1, T2, T3, T4, T5, T6> handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
            }
        }

        public void Unsubscribe(Action<T1, T2, T3, T4, T5, T6> handler)
        {
            lock (_handlers)
            {
                _handlers.Remove(handler);
            }
        }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6)
        {
            Action<T1, T2, T3, T4, T5, T6>[] handlers;
            lock (_handlers)
            {
                // A handler unsubscribed after this copy is taken still runs once in the current
                // round; one added later waits for the next Invoke.
                handlers = _handlers.ToArray();
            }

            foreach (Action<T1, T2, T3, T4, T5, T6> handler in handlers)
                handler(arg1, arg2, arg3, arg4, arg5, arg6);
        }

        public void Clear()
        {
            lock (_handlers)
            {
                // Drops every handler, duplicates included; an Invoke already past its snapshot
                // still finishes.
                _handlers.Clear();
            }
        }
    }
}
