/*
 * Wraps a value so it can be compared, hashed and shown as text, and reports whether it holds
 * nothing; NullableItem compares by the wrapped value's equality, while NullableContainer compares
 * its wrapped objects by reference.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class NullableItem<T> : IEquatable<NullableItem<T>>, INullable
    {
        public T Value;

        public NullableItem(T value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }

        public bool Equals(NullableItem<T> other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check keeps a derived wrapper from equalling a base wrapper that
            // holds the same value.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((NullableItem<T>)obj);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(Value);
        }

        public bool IsNull
        {
            // A value type's default also counts as null, so a NullableItem<int> holding 0 or a
            // NullableItem<bool> holding false reports IsNull as true.
            get { return Value == null || Value.Equals(default(T)); }
        }
    }

    //https://www.codeproject.com/Articles/769469/Handling-Multibinding-in-the-Xceed-DataGrid-for-WP
    public class NullableContainer : IEquatable<NullableContainer>
    {
        public readonly object Value;

        public NullableContainer(object value)
        {
            Value = value;
        }

        public bool IsNull => Value == null;

        public bool Equals(NullableContainer other)
        {
            // Using == on object compares references, so two containers holding separately boxed
            // equal numbers are not equal.
            return Value == other.Value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }
}
