/*
 * A list of one-argument handlers guarded by a lock on the list itself. Subscribe and Unsubscribe
 * change it under the lock. Invoke copies it under the lock, then calls each handler outside the
 * lock, in subscription order.
 */
using System;
using System.Collections.Generic;

namespace MS.Data
{
    /// <summary>
    /// Same as GameEvent, with arguments.
    /// </summary>
    public class GameEvent<T1>
    {
        private readonly List<Action<T1>> _handlers = new List<Action<T1>>();

        public void Subscribe(Action<T1> handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
            }
        }

        public void Unsubscribe(Action<T1> handler)
        {
            lock (_handlers)
            {
                _handlers.Remove(handler);
            }
        }

        public void Invoke(T1 arg1)
        {
            Action<T1>[] handlers;
            lock (_handlers)
            {
                // The copy lets a handler subscribe or unsubscribe during its own call without
                // changing this round or deadlocking on the lock.
                handlers = _handlers.ToArray();
            }

            foreach (Action<T1> handler in handlers)
                handler(arg1);
        }

        public void Clear()
        {
            lock (_handlers)
            {
                _handlers.Clear();
            }
        }
    }
}
