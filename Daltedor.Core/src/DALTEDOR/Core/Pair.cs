/*
 * Holds two mutable values of independent types; Pair.Create builds one with inferred type
 * arguments, and the debugger shows both values quoted.
 */
#region

using System.Diagnostics;

#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    [DebuggerDisplay("FirstValue=\"{FirstValue}\", SecondValue=\"{SecondValue}\"")]
    public class Pair<T1, T2>
    {
        public T1 FirstValue { get; set; }
        public T2 SecondValue { get; set; }
    }

    public static class Pair
    {
        public static Pair<T1, T2> Create<T1, T2>(T1 t1, T2 t2)
        {
            return new Pair<T1, T2> {FirstValue = t1, SecondValue = t2};
        }
    }
}
