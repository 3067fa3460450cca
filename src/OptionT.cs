/*
 * Holds at most one value of T in a struct, so the option itself is never null and its default
 * instance is None. Only the constructor sets both fields together. Every reader checks _hasValue
 * first: Value throws, while ValueOrDefault, ValueOr and TryGetValue fall back instead. Implicit
 * conversions let a plain T or Option.None stand where an Option<T> is expected, and enumeration
 * yields zero or one item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// An optional value: a collection holding either one item or none.
    /// </summary>
    /// <remarks>
    /// Created through <see cref="Option"/>, with <c>new Option&lt;T&gt;(value)</c>, or implicitly from a
    /// value (a null becomes None) or from <c>Option.None</c>. The default value is None.
    /// </remarks>
    public struct Option<T> : IEnumerable<T>
    {
        private readonly T _value;
        private readonly bool _hasValue;

        /// <summary>
        /// Unlike the implicit conversion, this constructor also wraps a null, giving an option
        /// that has a value whose Value is null.
        /// </summary>
        public Option(T value)
        {
            _value = value;
            _hasValue = true;
        }

        public static Option<T> None
        {
            // default(Option<T>) has _hasValue false, which is what makes it None.
            get { return default(Option<T>); }
        }

        public static Option<T> Some(T value)
        {
            return new Option<T>(value);
        }

        public bool HasValue
        {
            get { return _hasValue; }
        }

        /// <exception cref="System.InvalidOperationException">Thrown if the option is None.</exception>
        public T Value
        {
            get
            {
                if (!_hasValue)
                {
                    throw new InvalidOperationException("Option<" + typeof(T).Name + "> has no value");
                }

                return _value;
            }
        }

        public T ValueOrDefault
        {
            get { return _hasValue ? _value : default(T); }
        }

        public T ValueOr(T alternative)
        {
            return _hasValue ? _value : alternative;
        }

        public bool TryGetValue(out T value)
        {
            value = _hasValue ? _value : default(T);
            return _hasValue;
        }

        public static implicit operator Option<T>(T value)
        {
            // A null reference becomes None; for a non-nullable value type the check is always
            // true, so 0 becomes Some(0).
            return (value != null) ? new Option<T>(value) : None;
        }

        public static implicit operator Option<T>(Option none)
        {
            return None;
        }

        public static bool operator ==(Option<T> a, Option<T> b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Option<T> a, Option<T> b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Option<T>))
            {
                return false;
            }

            Option<T> other = (Option<T>)obj;
            if (_hasValue != other._hasValue)
            {
                return false;
            }

            // Two Nones are equal whatever is stored; two Somes compare values with the default
            // comparer, so Some(null) equals Some(null).
            return !_hasValue || EqualityComparer<T>.Default.Equals(_value, other._value);
        }

        public override int GetHashCode()
        {
            // None hashes to 0, which agrees with Equals because every None is equal.
            return _hasValue ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;
        }

        public override string ToString()
        {
            // Some(null) prints as "Some()" because string concatenation treats null as empty.
            return _hasValue ? "Some(" + _value + ")" : "None";
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (_hasValue)
            {
                yield return _value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
