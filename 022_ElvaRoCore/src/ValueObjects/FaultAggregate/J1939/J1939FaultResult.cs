using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939
{
    /// <summary>
    /// Represents an J1939 fault result.
    /// </summary>
    /// <seealso cref="FaultResult" />
    /// <seealso cref="IJ1939FaultResult" />
    public class J1939FaultResult : FaultResult, IJ1939FaultResult
    {
        /// <summary>
        /// Gets or sets the lamps.
        /// </summary>
        /// <value>
        /// The lamps.
        /// </value>
        public ILamps Lamps { get; set; }
    }
}
