/*
 * Holds the identification parts of one DoIP ECU, all settable only inside the assembly. Clone
 * copies the references, so a clone shares the same component objects and the same Exceptions list
 * with its source.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.DoIP.Entities;

internal class DoipEcuIdentification : IEcuIdentification, ICloneable
{
    public DoipEcuIdentification()
    {

    }

    /// <summary>
    /// Copies references only; changing a shared component or adding to Exceptions through one
    /// instance shows up in the other.
    /// </summary>
    private DoipEcuIdentification(DoipEcuIdentification other)
    {
        HardwareComponents = other.HardwareComponents;
        SoftwareComponents = other.SoftwareComponents;
        DataComponents = other.DataComponents;
        ChassisId = other.ChassisId;
        BuildComponents = other.BuildComponents;
        VIN = other.VIN;
        this.Exceptions = other.Exceptions;
        this.NodeName = other.NodeName;
        this.NodeNameCaptions = other.NodeNameCaptions;
    }

    public IHardwareComponents HardwareComponents { get; internal set; }
    public ApplicationComponents SoftwareComponents { get; internal set; }
    public ApplicationComponents DataComponents { get; internal set; }
    public ChassisIdentification ChassisId { get; internal set; }
    public BuildComponents BuildComponents { get; internal set; }
    public VehicleIdentificationNumber VIN { get; internal set; }
    public List<Exception> Exceptions { get; internal set; }
    public NodeName NodeName { get; internal set; }
    public NodeNameCaptions NodeNameCaptions { get; internal set; }

    public object Clone()
    {
        return new DoipEcuIdentification(this);
    }
}
