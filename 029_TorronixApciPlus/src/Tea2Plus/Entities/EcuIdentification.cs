/*
 * Collects the parsed identification parts of one ECU: hardware, software, data and build
 * components, chassis id, VIN, node name and captions, and any exceptions. Clone makes a shallow
 * copy. The new object refers to the same component objects and the same Exceptions list, so
 * adding to one list is visible through the other.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class EcuIdentification : IEcuIdentification, ICloneable
    {
        public EcuIdentification()
        {
            // Only Exceptions is initialised here. Every other part stays null until internal code
            // assigns it.
            Exceptions = new List<Exception>();
        }

        /// <summary>
        /// Copies the references to each part, not the parts themselves.
        /// </summary>
        private EcuIdentification(EcuIdentification other)
        {
            HardwareComponents = other.HardwareComponents;
            SoftwareComponents = other.SoftwareComponents;
            DataComponents = other.DataComponents;
            ChassisId = other.ChassisId;
            BuildComponents = other.BuildComponents;
            VIN = other.VIN;
            Exceptions = other.Exceptions;
            NodeName = other.NodeName;
            NodeNameCaptions = other.NodeNameCaptions;
        }

        public IHardwareComponents HardwareComponents { get; internal set; }

        public ApplicationComponents SoftwareComponents { get; internal set; }

        public ApplicationComponents DataComponents { get; internal set; }

        public BuildComponents BuildComponents { get; internal set; }

        public ChassisIdentification ChassisId { get; internal set; }

        public VehicleIdentificationNumber VIN { get; internal set; }

        public List<Exception> Exceptions { get; internal set; }

        public NodeName NodeName { get; internal set; }

        public NodeNameCaptions NodeNameCaptions { get; internal set; }

        #region ICloneable Members

        public object Clone()
        {
            return new EcuIdentification(this);
        }

        #endregion
    }
}
