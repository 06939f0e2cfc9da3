using System.Collections.Generic;
using System.Linq;

// NOTE: Keep namespace System.Collections.Generic as defined to match namespace of Dictionary extensions.
namespace System.Collections.Generic
{
    /// <summary>
    /// The class containing the extension methods.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Determines whether two dictionaries are equal, give a null parameter this return values is undefined.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="leftHandDictionary">The left hand property list.</param>
        /// <param name="rightHandDictionary">The nested type.</param>
        /// <returns>Whether two instances are equal.</returns>
        public static bool IsDictionaryEquals<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue>? leftHandDictionary, IReadOnlyDictionary<TKey, TValue>? rightHandDictionary)
            where TValue : notnull
        {
            if (IsSomeDictionaryNull(leftHandDictionary, rightHandDictionary))
            {
                return leftHandDictionary == null && rightHandDictionary == null;
            }

            // The count check is a cheap early exit before the key set comparisons.
            if (leftHandDictionary!.Count != rightHandDictionary!.Count)
            {
                return false;
            }

            // Both directions of Except are needed. Each one finds keys present on only one side,
            // and together they prove the key sets match.
            if (leftHandDictionary.Keys.Except(rightHandDictionary!.Keys).Any())
            {
                return false;
            }

            if (rightHandDictionary!.Keys.Except(leftHandDictionary.Keys).Any())
            {
                return false;
            }

            // The indexer cannot miss here because the key sets were proven equal above.
            return leftHandDictionary.All(leftHandEntry => IsEntryValuesEquals(leftHandEntry.Value, rightHandDictionary![leftHandEntry.Key]));
        }

        /// <summary>
        /// Determines whether two dictionaries are equal, give a null parameter this return values is undefined.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="leftHandDictionary">The left hand property list.</param>
        /// <param name="rightHandDictionary">The nested type.</param>
        /// <returns>Whether two instances are equal.</returns>
        public static bool IsDictionaryEquals<TKey, TValue>(this IDictionary<TKey, TValue>? leftHandDictionary, IDictionary<TKey, TValue>? rightHandDictionary)
            where TValue : notnull
        {
            if (IsSomeDictionaryNull(leftHandDictionary, rightHandDictionary))
            {
                return leftHandDictionary == null && rightHandDictionary == null;
            }

            if (leftHandDictionary!.Count != rightHandDictionary!.Count)
            {
                return false;
            }

            // Both directions of Except are needed, so keys present on only one side are caught
            // from either dictionary.
            if (leftHandDictionary.Keys.Except(rightHandDictionary!.Keys).Any())
            {
                return false;
            }

            if (rightHandDictionary!.Keys.Except(leftHandDictionary.Keys).Any())
            {
                return false;
            }

            // The indexer lookup is safe from a missing key because the key sets were shown
            // identical above.
            return leftHandDictionary.All(leftHandEntry => IsEntryValuesEquals(leftHandEntry.Value, rightHandDictionary![leftHandEntry.Key]));
        }

        /// <summary>
        /// Returns whether some dictionary is null.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="leftHandDictionary">The left dictionary.</param>
        /// <param name="rightHandDictionary">The right dictionary.</param>
        /// <returns>Whether some dictionary is null.</returns>
        private static bool IsSomeDictionaryNull<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>>? leftHandDictionary, IEnumerable<KeyValuePair<TKey, TValue>>? rightHandDictionary)
            where TValue : notnull
        {
            if (leftHandDictionary == null)
            {
                return true;
            }

            return rightHandDictionary == null ? true : false;
        }

        /// <summary>
        /// Returns whether two values are equal.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="leftHandValue">The left value.</param>
        /// <param name="rightHandValue">The right value.</param>
        /// <returns>Whether values are equal.</returns>
        private static bool IsEntryValuesEquals<TValue>(TValue leftHandValue, TValue rightHandValue)
            where TValue : notnull
        {
            // Two null values count as equal, and exactly one null counts as unequal, so Equals is
            // never called on null.
            if (leftHandValue == null && rightHandValue == null)
            {
                return true;
            }

            if (leftHandValue == null || rightHandValue == null)
            {
                return false;
            }

            return leftHandValue.Equals(rightHandValue);
        }

        /// <summary>
        /// Builds a hash-code of the specified dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="dictionary">The dictionary to get the hash-code of.</param>
        /// <returns>The hash-code.</returns>
        public static int GetDictionaryHashCode<TKey, TValue>(this IDictionary<TKey, TValue>? dictionary)
        {
            if (dictionary == null)
            {
                return 0;
            }

            var hash = 0;
            // Entry hashes are summed, so the result does not depend on enumeration order.
            foreach (var newToDictionary in dictionary)
            {
                // A null key or value contributes 0. The key hash is multiplied by 397 and the sum
                // wraps on overflow.
                hash += ((newToDictionary.Key != null ? newToDictionary.Key!.GetHashCode() : 0) * 397) ^ (newToDictionary.Value != null ? newToDictionary.Value!.GetHashCode() : 0);
            }

            return hash;
        }

        /// <summary>
        /// Builds a hash-code of the specified dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="dictionary">The dictionary to get the hash-code of.</param>
        /// <returns>The hash-code.</returns>
        public static int GetDictionaryHashCode<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue>? dictionary)
        {
            if (dictionary == null)
            {
                return 0;
            }

            var hash = 0;
            // This overload mirrors the IDictionary version so that read-only dictionaries hash
            // the same way.
            foreach (var newToDictionary in dictionary)
            {
                // A null key or value contributes 0. For a single entry with key hash 3 and value
                // hash 5, the result is (3*397)^5 = 1186.
                hash += ((newToDictionary.Key != null ? newToDictionary.Key!.GetHashCode() : 0) * 397) ^ (newToDictionary.Value != null ? newToDictionary.Value!.GetHashCode() : 0);
            }

            return hash;
        }
    }
}
