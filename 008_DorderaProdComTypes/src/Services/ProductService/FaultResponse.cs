namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Fault;

    /// <summary>
    /// The <see cref="FaultResponse"/> class defines a fault response for a given control unit.
    /// </summary>
    public class FaultResponse : IFaultResponse
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FaultResponse()
        {
        }

        /// <summary>
        /// Constructor of fault response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public FaultResponse(uint progress)
            : this()
        {
            // No clamping is applied, so callers must keep progress within 0 to 100.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of fault response.
        /// </summary>
        /// <param name="faultsReadout">The fault readout.</param>
        /// <param name="progress">The progress in percent.</param>
        public FaultResponse(IFaultsReadout faultsReadout, uint progress)
            : this(progress)
        {
            // Progress is assigned first through the chained constructor.
            this.FaultsReadout = faultsReadout;
        }

        /// <summary>
        /// Gets or sets the faults readout.
        /// </summary>
        public IFaultsReadout? FaultsReadout { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }
    }
}
