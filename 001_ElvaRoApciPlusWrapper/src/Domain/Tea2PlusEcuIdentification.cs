using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains ECU identification data.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusEcuIdentification : ITea2PlusEcuIdentification
    {
        /// <inheritdoc />
        public IHardwareComponents HardwareComponents { get; set; }

        /// <inheritdoc />
        public IApplicationComponents SoftwareComponents { get; set; }

        /// <inheritdoc />
        public IApplicationComponents DataComponents { get; set; }

        /// <inheritdoc />
        public IBuildComponents BuildComponents { get; set; }

        /// <inheritdoc />
        public IChassisIdentification ChassisId { get; set; }

        /// <inheritdoc />
        public IVehicleIdentificationNumber Vin { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<Exception> Exceptions { get; set; }

        /// <inheritdoc />
        public INodeName NodeName { get; set; }
    }
}
