#region

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    /// <summary>
    /// Сравнение элементов по заданным функциям равенства и хеш-кода.
    /// </summary>
    public class CustomizedComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;
        private readonly Func<T, int> getHashCode;

        public CustomizedComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            this.equals = equals;
            this.getHashCode = getHashCode;
        }

        public bool Equals(T x, T y) => equals(x, y);

        public int GetHashCode(T obj) => getHashCode(obj);
    }
}
