using System;

namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Helper class for safe implementation of <see cref="GetHashCode"/>
/// </summary>
internal static class HashCodeHelper
{
    /// <summary>
    /// Throw an exception if a HashCode value has been calculated
    /// that depends on the input value that will be changed.
    /// Should be used in the setter of any property that influences
    /// the value of a type's HashCode.
    /// </summary>
    /// <typeparam name="T">The type that is being changed</typeparam>
    /// <param name="storedHashCode">The stored hash code that
    /// will be checked.</param>
    /// <param name="value">The value that will be changed and returned
    /// to be assigned to the property using this method.</param>
    /// <returns>The value of type '<see cref="T"/>'</returns>
    public static T Guard<T>(int? storedHashCode, T value)
    {
        // Any stored hash, including zero, counts as already computed; only null allows the
        // assignment.
        if (storedHashCode != null)
            throw new InvalidOperationException(
                "Hash code has already been created, " +
                "no further property assignment allowed.");
        return value;
    }
    /// <summary>
    /// Combines the hash codes of all (optional) items
    /// into a single hash code value.
    /// </summary>
    /// <typeparam name="T">The type of items in the list.</typeparam>
    /// <param name="data">The (optional) contents of the list.</param>
    /// <returns>The combined hash code value.</returns>
    public static int GetListHashCode<T>(this Span<T> data)
    {
        // An empty span returns 0 rather than the hash of an empty HashCode.
        if (data.IsEmpty)
            return 0;
        HashCode hashCode = new HashCode();
        // Order matters: the same items in another order give a different hash.
        foreach (T item in data)
        {
            hashCode.Add(item);
        }
        return hashCode.ToHashCode();
    }
    /// <summary>
    /// Calculates the hash code for a byte array, taking into account
    /// the length of the array and the contents- and ordering or bytes.
    /// </summary>
    /// <param name="data">The byte array instance to hash</param>
    /// <returns>The calculated hash code based on the content of the array.</returns>
    public static int GetByteArrayHashCode(this byte[] data)
    {
        // Null and empty arrays both hash to 0, so they are indistinguishable here.
        if (data == null || data.Length == 0)
        {
            return 0;
        }
        HashCode hashCode = new HashCode();
        // AddBytes hashes the whole contents, so arrays with equal bytes produce equal hashes.
        hashCode.AddBytes(data);
        return hashCode.ToHashCode();
    }
}
