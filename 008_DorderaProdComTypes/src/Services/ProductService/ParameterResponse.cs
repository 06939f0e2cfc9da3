namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Parameter;

    /// <summary>
    /// The <see cref="ParameterResponse"/> class defines an parameter response.
    /// </summary>
    public class ParameterResponse : IParameterResponse
    {
        /// <summary>
        /// Constructor of parameter response.
        /// </summary>
        public ParameterResponse()
        {
        }

        /// <summary>
        /// Constructor of parameter response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public ParameterResponse(uint progress)
            : this()
        {
            // No validation is applied, so the caller keeps the value within 0 to 100.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of parameter response.
        /// </summary>
        /// <param name="parameterReadout">The parameter readout.</param>
        /// <param name="progress">The progress in percent.</param>
        public ParameterResponse(IParameterReadout parameterReadout, uint progress)
            : this(progress)
        {
            // The progress value is set by the chained constructor before this assignment.
            this.ParameterReadout = parameterReadout;
        }

        /// <summary>
        /// Gets or sets the parameter readout.
        /// </summary>
        public IParameterReadout? ParameterReadout { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }
    }
}
