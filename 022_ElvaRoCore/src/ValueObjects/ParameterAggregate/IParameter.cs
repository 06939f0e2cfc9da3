namespace ElvaRo.Core.ValueObjects.ParameterAggregate
{
    /// <summary>
    /// Represents a data parameter according to SAEJ1939-71 and the ISO 14229 standard.
    /// </summary>
    public interface IParameter : IEquatable<IParameter>
    {
        /// <summary>
        /// Gets the unique identifier of this parameter.
        /// </summary>
        public IParameterId Id { get; }

        /// <summary>
        /// Gets the values of this parameter value.
        /// </summary>
        public IReadOnlyList<IListParameterOutput> ParameterValues { get; }
    }
}
