using System.Collections.Generic;
using System.Linq;

// NOTE: Keep namespace System.Linq as defined to match namespace of Enumerable extensions.
namespace System.Linq
{
    /// <summary>
    ///  The class containing the extension methods.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// An enumerable is compared with each other.
        /// </summary>
        /// <typeparam name="TType">Type of the value.</typeparam>
        /// <param name="leftHandEnumerable">The left hand enumerable.</param>
        /// <param name="rightHandEnumerable">The right hand enumerable.</param>
        /// <returns>Whether two instances are equal.</returns>
        public static bool IsEnumerableEquals<TType>(this IReadOnlyList<TType>? leftHandEnumerable, IReadOnlyList<TType>? rightHandEnumerable)
        {
            // One side null and the other not counts as unequal, whether the other side is empty
            // or not.
            if (leftHandEnumerable != null && rightHandEnumerable == null)
            {
                return false;
            }

            if (leftHandEnumerable == null && rightHandEnumerable != null)
            {
                return false;
            }

            // Two null lists count as equal, and this guard covers the null-forgiving operators
            // below.
            if (leftHandEnumerable == null && rightHandEnumerable == null)
            {
                return true;
            }

            // Order matters: the same items in a different order are unequal, which matches the
            // order-sensitive hash below.
            return leftHandEnumerable!.SequenceEqual<TType>(rightHandEnumerable!);
        }

        /// <summary>
        /// Builds a hash-code of the specified enumerable.
        /// </summary>
        /// <typeparam name="TType">The type of the list.</typeparam>
        /// <param name="list">The list to get the hash-code of.</param>
        /// <returns>The hash-code.</returns>
        public static int GetEnumerableHashCode<TType>(this IReadOnlyList<TType>? list)
        {
            // A null list hashes to 0, the same as an empty list.
            if (list == null)
            {
                return 0;
            }

            var hash = 0;
            foreach (var item in list)
            {
                // The fold depends on order and wraps on overflow in the default unchecked
                // context. For item hashes 1 and 2: (0*397)^1 = 1, then (1*397)^2 = 399.
                hash = (hash * 397) ^ item!.GetHashCode();
            }

            return hash;
        }
    }
}
