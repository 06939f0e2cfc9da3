using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Containers
{
    /// <summary>
    /// Shared merge logic for the protocol containers, which keep their lookup tables as read-only
    /// dictionaries and replace them whole.
    /// </summary>
    public abstract class MergeableBase
    {
        /// <summary>
        /// Merge values between Maps (Lookup tables)
        /// </summary>
        /// <typeparam name="TKey">Index type</typeparam>
        /// <typeparam name="TValue">Value type</typeparam>
        /// <param name="newValues">New values to merge into <paramref name="getCurrentValues"/>, <see langword="null"/>  and the operation is discarded</param>
        /// <param name="getCurrentValues">Function returning current map to be used for merging into</param>
        /// <param name="setCurrentValues">If the function <paramref name="getCurrentValues"/> returns <see langword="null"/> the new values are being set</param>
        /// <param name="overrideCurrentData"><see langword="true"/> to override existing data if index exists. Default is <see langword="true"/> if set to <see langword="false"/> the new value is discarded</param>
        protected static void Merge<TKey, TValue>(
            IReadOnlyDictionary<TKey, TValue>? newValues,
            Func<IReadOnlyDictionary<TKey, TValue>?> getCurrentValues,
            Action<IReadOnlyDictionary<TKey, TValue>?> setCurrentValues,
            bool overrideCurrentData = true)
                where TKey : notnull
        {
            // A null input ends the merge before the delegates are checked, so null delegates go
            // unnoticed in that case.
            if(newValues is null)
                return;

            ArgumentNullException.ThrowIfNull(getCurrentValues);
            ArgumentNullException.ThrowIfNull(setCurrentValues);

            // With no current map the incoming dictionary is stored as is, not copied, so it is
            // shared with the caller.
            if(getCurrentValues() is null)
            {
                setCurrentValues(newValues);
                return;
            }

            // Copies into a new dictionary with the default comparer, so a case-insensitive
            // comparer on the current map is not carried over.
            var collection = new Dictionary<TKey, TValue>(getCurrentValues()!);

            foreach(var jx in newValues)
            {
                // Keys present in both maps follow overrideCurrentData; keys only in the new map
                // are always added.
                if(collection.ContainsKey(jx.Key))
                {
                    if(overrideCurrentData)
                        collection[jx.Key] = jx.Value;
                    continue;
                }

                collection.Add(jx.Key, jx.Value);
            }

            // The set delegate receives a new dictionary, so readers of the old map never see
            // partial changes.
            setCurrentValues(collection);
        }
    }
}
