using System;

namespace Quest.Schema.Common.Interfaces.Snapshot.Infos
{
    /// <summary>
    /// A column whose values are of type <typeparamref name="T"/>.
    /// </summary>
    public sealed class FieldInfo<T> : FieldInfo
    {
        public FieldInfo(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets the value stored in a DataRow: <see cref="DBNull.Value"/> for null.
        /// </summary>
        public object DataHandling(T value)
        {
            return ReferenceEquals(value, null) ? DBNull.Value : (object)value;
        }
    }
}
