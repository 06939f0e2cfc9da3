using ElvaRo.SharedKernel.ValueObjects;
using Xunit;

namespace Tests.SharedKernel;

public class ValueObjectTests
{
    /// <summary>
    /// Value object with an array property; equality compares the array items in order.
    /// </summary>
    private sealed class Part : ValueObjectBase<Part>
    {
        public string Name { get; init; }
        public int[] Codes { get; init; }
        public string Note { get; init; }
    }

    private sealed class CaseInsensitive : ValueObjectBase<CaseInsensitive>
    {
        public string Name { get; init; }

        /// <summary>
        /// This override changes only Equals(object); the typed Equals and == keep comparing
        /// property by property.
        /// </summary>
        protected override bool IsAcceptableContextEquality(CaseInsensitive other, bool previousEquality) =>
            string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void EqualityComparesPropertiesAndCollectionsInOrder()
    {
        var a = new Part { Name = "ECU", Codes = [1, 2] };
        var b = new Part { Name = "ECU", Codes = [1, 2] };

        Assert.True(a == b);
        Assert.True(a.Equals((object)b));
        // Equal values give equal hash codes, also when Codes is null.
        Assert.Equal(new Part { Name = "ECU" }.GetHashCode(), new Part { Name = "ECU" }.GetHashCode());
        Assert.False(a == new Part { Name = "ECU", Codes = [2, 1] });
        // An extra Note breaks equality, so every property takes part in the comparison.
        Assert.False(a == new Part { Name = "ECU", Codes = [1, 2], Note = "x" });
        Assert.False(a == null);
    }

    [Fact]
    public void ContextEqualityAppliesOnlyToObjectEquals()
    {
        var a = new CaseInsensitive { Name = "abc" };
        var b = new CaseInsensitive { Name = "ABC" };

        Assert.True(a.Equals((object)b));
        // The typed Equals and == ignore the case-insensitive rule.
        Assert.False(a.Equals(b));
        Assert.False(a == b);
    }
}
