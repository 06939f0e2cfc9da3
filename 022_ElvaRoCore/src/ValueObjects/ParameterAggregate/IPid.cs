namespace ElvaRo.Core.ValueObjects.ParameterAggregate
{
    /// <summary>
    /// Gets the parameter identifier.
    /// </summary>
    public interface IPid : IParameterId, IEquatable<IPid>
    {
        /// <summary>
        /// J1587 PID as a ushort.
        /// </summary>
        ushort Number { get; }
    }
}
