using System;
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Services.ProductService
{
    /// <summary>
    /// The <see cref="ControlParameterResponse"/> class defines a control parameter response.
    /// </summary>
    public class ControlParameterResponse : IControlParameterResponse
    {
        /// <summary>
        /// Constructor of control parameter response.
        /// </summary>
        public ControlParameterResponse()
        {
        }

        /// <summary>
        /// Constructor of control parameter response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public ControlParameterResponse(uint progress)
            : this()
        {
            // Progress is not range-checked, so values above 100 are stored as given.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of control parameter response.
        /// </summary>
        /// <param name="controlParameterReadout">The control parameter readout.</param>
        /// <param name="progress">The progress in percent.</param>
        public ControlParameterResponse(IControlParameterReadout controlParameterReadout, uint progress)
            : this(progress)
        {
            // This chains through the progress constructor, so both values are set.
            this.ControlParameterReadout = controlParameterReadout;
        }

        /// <summary>
        /// Gets or sets the control parameter readout.
        /// </summary>
        public IControlParameterReadout? ControlParameterReadout { get; set; }

        /// <summary>
        /// Gets or sets the progress from start of call up to response (0 till 100%).
        /// </summary>
        public uint Progress { get; set; }
    }
}
