namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Product;

    /// <summary>
    /// The <see cref="IdentifyProductResponse"/> class defines the identify product response type.
    /// </summary>
    public class IdentifyProductResponse : IIdentifyProductResponse
    {
        /// <summary>
        /// Constructor of identify product response.
        /// </summary>
        public IdentifyProductResponse()
        {
        }

        /// <summary>
        /// Constructor of identify product response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public IdentifyProductResponse(uint progress)
            : this()
        {
            // The value is stored as passed, with no check against the 0 to 100 range.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of identify product response.
        /// </summary>
        /// <param name="identifyProductReadout">The identify product readout.</param>
        /// <param name="progress">The progress in percent.</param>
        public IdentifyProductResponse(IIdentifyProductReadout identifyProductReadout, uint progress)
            : this(progress)
        {
            // The readout is set after progress, which the chained constructor assigns.
            this.IdentifyProductReadout = identifyProductReadout;
        }

        /// <inheritdoc/>
        public uint Progress { get; set; }

        /// <summary>
        /// Gets or sets the identify product readout
        /// </summary>
        public IIdentifyProductReadout? IdentifyProductReadout { get; set; }
    }
}
