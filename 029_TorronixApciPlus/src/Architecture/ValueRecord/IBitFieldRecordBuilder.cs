using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// Builds a bit field out of enumeration members placed at given bit positions.
/// </summary>
internal interface IBitFieldRecordBuilder : IValueRecordBuilder, IEnumerable<IEnumRecordBuilder>
{
    /// <summary>
    /// Gets or sets the size of payload data for this instance - calculation: LayoutLength + 1.
    /// </summary>
    public int DataSize { get; set; }

    /// <summary>
    /// Adds an <see cref="IEnumRecord"/> to the value record.
    /// </summary>
    /// <param name="identifier">The identifier of the new member</param>
    /// <param name="text">The text translations of identifier of the new element.</param>
    /// <param name="startbit">The bit number where the new element starts.</param>
    /// <param name="size">The size, in bits, of the new element.</param>
    /// <returns>An enum record builder for the new element.</returns>
    IEnumRecordBuilder AddRecordAndEnumeration(string identifier, TextPropertyValue text, int startbit, int size);

    /// <summary>
    /// Removes the element associated with the specified key.
    /// </summary>
    /// <param name="name">The name of the element.</param>
    void Remove(string name);

    /// <summary>
    /// Removes all the elements.
    /// </summary>
    void RemoveAll();
}
