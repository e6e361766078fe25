// Stand-in for the UnityScript runtime's Array, which the scripts converted from UnityScript use.
// This is not UnityScript.Lang: just the few members the game scripts use.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public void Add(object value) { items.Add(value); }
        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
