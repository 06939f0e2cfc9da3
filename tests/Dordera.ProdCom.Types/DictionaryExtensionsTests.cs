/*
 * Checks that the IsDictionaryEquals extension, called on a null read-only or a null writable
 * dictionary, reports it unequal to a dictionary holding one entry.
 */
using Xunit;

namespace Tests.DorderaProdComTypes;

public class DictionaryExtensionsTests
{
    [Fact]
    public void IsDictionaryEquals_NullAndNonEmptyDictionary_AreNotEqual()
    {
        IReadOnlyDictionary<string, int>? readOnlyNull = null;
        IDictionary<string, int>? writableNull = null;

        Assert.False(readOnlyNull.IsDictionaryEquals(new Dictionary<string, int> { ["a"] = 1 }));
        Assert.False(writableNull.IsDictionaryEquals(new Dictionary<string, int> { ["a"] = 1 }));
    }
}
