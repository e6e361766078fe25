// Stand-in for the Boo and UnityScript runtime helpers that converted UnityScript code calls.
// This is not Boo.Lang or UnityScript.Lang: just the few members the game scripts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public static class Builtins { }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType) =>
            value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);

        public static int UnboxInt32(object value) => Convert.ToInt32(value);

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;
    }
}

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
