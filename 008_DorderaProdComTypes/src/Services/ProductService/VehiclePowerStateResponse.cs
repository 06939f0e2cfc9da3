namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Parameter;

    /// <summary>
    /// The <see cref="VehiclePowerStateResponse"/> class defines the vehicle power state response type.
    /// </summary>
    public class VehiclePowerStateResponse : IVehiclePowerStateResponse
    {
        /// <summary>
        /// Constructor of vehicle power state response.
        /// </summary>
        public VehiclePowerStateResponse()
        {
        }

        /// <summary>
        /// Constructor of vehicle power state response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public VehiclePowerStateResponse(uint progress)
            : this()
        {
            // VehiclePowerState stays null when only progress is supplied.
            this.Progress = progress;
        }

        /// <summary>
        /// Gets or sets the vehicle power state
        /// </summary>
        public VehiclePowerState? VehiclePowerState { get; set; }

        /// <inheritdoc/>
        public uint Progress { get; set; }
    }
}
