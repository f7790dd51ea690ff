using System;
using System.Collections.Generic;

namespace MS.Data
{
    /// <summary>
    /// Handler list raised from timer threads, so it is locked and invoked from a copy: a handler
    /// may unsubscribe itself while the event runs.
    /// </summary>
    public class GameEvent
    {
        private readonly List<Action> _handlers = new List<Action>();

        public void Subscribe(Action handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
            }
        }

        public void Unsubscribe(Action handler)
        {
            lock (_handlers)
            {
                _handlers.Remove(handler);
            }
        }

        public void Invoke()
        {
            Action[] handlers;
            lock (_handlers)
            {
                handlers = _handlers.ToArray();
            }

            foreach (Action handler in handlers)
                handler();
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
