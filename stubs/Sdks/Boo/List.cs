// Stand-in for Boo.Lang.List<T> of the Boo runtime: a System list whose Add and AddRange return the list.
using System.Collections.Generic;

namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
        public new List<T> Add(T item)
        {
            base.Add(item);
            return this;
        }

        public new List<T> AddRange(IEnumerable<T> collection)
        {
            base.AddRange(collection);
            return this;
        }
    }
}
