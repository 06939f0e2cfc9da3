/*
 * Identification data read for a node: hardware, software, data and build components, chassis ID,
 * VIN, node name and its captions. It can be cloned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Tea2Plus.Entities;
using static Commands.NodeRequest.NodeProperties;

public interface IEcuIdentification : ICloneable
{
    IHardwareComponents HardwareComponents { get; }
    ApplicationComponents SoftwareComponents { get; }
    ApplicationComponents DataComponents { get; }
    ChassisIdentification ChassisId { get; }
    BuildComponents BuildComponents { get; }
    VehicleIdentificationNumber VIN { get; }
    /// <summary>
    /// Exceptions are kept as data next to the identification values.
    /// </summary>
    List<Exception> Exceptions { get; }
    NodeName NodeName { get; }
    NodeNameCaptions NodeNameCaptions { get; }
}
