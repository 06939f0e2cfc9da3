namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate
{
    /// <summary>
    /// Connection details for a J1587 node. Equality is offered against this interface as well as
    /// through IConnectionInformation.
    /// </summary>
    public interface IJ1587ConnectionInformation : IEquatable<IJ1587ConnectionInformation>,
                                                   IConnectionInformation
    {
        /// <summary>
        /// Gets a value which indicates whether this connection can make faster than the minimum network speed.
        /// </summary>
        public bool IsHighSpeedSupported { get; }
    }
}
