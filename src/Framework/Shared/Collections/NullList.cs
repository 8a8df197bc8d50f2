using System;
using System.Collections.Generic;

namespace Quest.Shared.Collections
{
    /// <summary>
    /// The empty read-only list of <typeparamref name="T"/>.
    /// </summary>
    public static class NullList<T>
    {
        public static readonly IList<T> Instance = Array.AsReadOnly(new T[0]);
    }
}
