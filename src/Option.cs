using Substance.Collections.Immutable;
using System;

namespace DorlaRia
{
    /// <summary>
    /// Creator for options
    /// </summary>
    /// <remarks>
    /// Options represent an alternative to explicit nulls leaving a basic value
    /// that can optionally contain a value.
    /// 
    /// An option is like a special collection containing either one or zero items.
    /// The item can really be anything.  In that light the fundamental/base methods
    /// that we need to think about are create/some/none.  We we add the ability to
    /// create from a nullable then we can seamlessly wrap native types into an option.
    /// </remarks>
    public sealed class Option
    {
        private static Option _none;

        private Option()
        {
        }

        static Option()
        {
            _none = new Option();
        }

        /// <summary>
        /// Create an option from the specified managed value or none if no value specified.
        /// </summary>
        public static Option<T> Create<T>(T value)
        {
            // For non-nullable value types the null check always passes, so default values such as
            // 0 still become Some.
            return (value != null) ? new Option<T>(value) : Option<T>.None;
        }

        /// <summary>
        /// Create an option from the specified native value or none if no value specified.
        /// </summary>
        public static Option<T> Create<T>(T? value) where T : struct
        {
            // An empty nullable becomes None here. Some throws for the same input.
            return (value != null) ? new Option<T>(value.Value) : Option<T>.None;
        }

        /// <summary>
        /// Create a some option with the specified managed value.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if the value is null</exception>
        public static Option<T> Some<T>(T value)
        {
            // Unlike Create, a null is rejected rather than turned into None.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return Option<T>.Some(value);
        }

        /// <summary>
        /// Create a some option with the specified native value.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if the nullable doesn't contain a value.</exception>
        public static Option<T> Some<T>(T? value) where T : struct
        {
            if (!value.HasValue)
            {
                throw new ArgumentNullException("value");
            }

            return Option<T>.Some(value.Value);
        }

        /// <summary>
        /// Access the none option matched by all type of options.
        /// </summary>
        public static Option None
        {
            get
            {
                return _none;
            }
        }
    }
}
