using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRen.Framework.CSPSolver
{
    public abstract class Domain
    {
        /// <summary>
        /// Values are indices into the domain's value list, not the values themselves.
        /// </summary>
        public abstract bool IsAllowedValue(int value);

        /// <summary>
        /// Gets the number of values in this  domain.
        /// </summary>
        /// <value>The number of values.</value>
        public abstract int Count { get; }
    }

    /// <summary>
    /// A class representing a generic domain, with a collection of values.
    /// </summary>
    /// <typeparam name="T">The type of values in the domain.</typeparam>
    public class Domain<T>: Domain
    {
        /// <summary>
        /// The readonly list of values in this domain.
        /// </summary>
        private readonly T[] values;

        /// <summary>
        /// Main constructor which accepts an enumeration of values.
        /// </summary>
        public Domain(IEnumerable<T> allowedValues)
        {
            // Copied into an array, so later changes to the source do not affect the domain.
            values = allowedValues.ToArray();
        }

        /// <summary>
        /// Determines whether the specified value is an allowed value.
        /// </summary>
        public override bool IsAllowedValue(int value)
        {
            // Checks only that the index is in range; the stored values are never compared. For
            // example, with 4 values, 0..3 are allowed.
            return value >= 0 && value < values.Length;
        }

        /// <summary>
        /// Gets the number of values in this  domain.
        /// </summary>
        /// <value>The number of values.</value>
        public override int Count
        {
            get { return values.Length; }
        }

        /// <summary>
        /// Gets the specified value from this domain's list of values.
        /// </summary>
        /// <value>The value at position <paramref name="index"/>.</value>
        public T this[int index] { get { return values[index]; } }

        /// <summary>
        /// Convert this instance to a string representation.
        /// </summary>
        /// <returns>A string containing this string's representation--a comma separated list of values.</returns>
        public override string ToString()
        {
            return values.ToCsvString();
        }
    }
}
