namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// The query which extracts the string data from the <see cref="IReportBody"/> content using GQL.
/// </summary>
public interface IGqlQuery : IQuery
{
    /// <summary>
    /// The comparer value compared after the attribute has been selected by <see cref="IQuery.SelectedValue"/>.
    /// </summary>
    /// <remarks>
    /// The expression needs to be registered in the device. Device attached white lists contain
    /// this expression and the comparer will selected from that white list. So, it implies that
    /// selected queries can change if device is updated.
    /// </remarks>
    public string Comparer { get; }
}
