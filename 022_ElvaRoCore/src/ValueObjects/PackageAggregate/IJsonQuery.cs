namespace ElvaRo.Core.ValueObjects.PackageAggregate
{
	/// <summary>
	/// The query which extracts data from the <see cref="IReportBody"/> content using JSON.
	/// </summary>
	/// <remarks>
	/// JSON is out of schema use for now. To be extended in the future.
	/// </remarks>
	public interface IJsonQuery : IQuery
    {
        /// <remarks>
        /// <para>To be extended in the future.</para>
        /// <para>Supported string constants are listed under the type description.</para>
        /// </remarks>
        /// <inheritdoc cref="IGqlQuery.Comparer"/>
        public object Comparer { get; }
    }
}
