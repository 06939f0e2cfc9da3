using System;

namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

[Flags]
public enum NodeProperties
{
    /// <summary>
    /// Each property is one bit; BuildId is 0x100, beyond one byte.
    /// </summary>
    None = 0x00,
    /// <summary>
    /// Include Hardware Part Numbers
    /// </summary>
    HardwareComponents = 0x01,
    /// <summary>
    /// Include Software Part Numbers
    /// </summary>
    SoftwareComponents = 0x02,
    /// <summary>
    /// Include Content Set Part Numbers
    /// </summary>
    DataComponents = 0x04,
    /// <summary>
    /// Include Chassis Id
    /// </summary>
    ChassisId = 0x08,
    /// <summary>
    /// Include system name of the node.
    /// </summary>
    NodeName = 0x10,
    /// <summary>
    /// Include system name caption of the node.
    /// </summary>
    NodeNameCaption = 0x20,
    /// <summary>
    /// Include the vehicles VIN.<br />
    /// This property could be used to verify if the ECU is present.
    /// </summary>
    VIN = 0x40,
    /// <summary>
    /// Include captions of subparts of a component in the node.
    /// </summary>
    ComponentCaptions = 0x80,
    /// <summary>
    /// Include component build id of the node.
    /// </summary>
    BuildId = 0x100,
    /// <summary>
    /// Every bit except the three caption and build id bits, so the higher bits stay set too.
    /// </summary>
    AllExceptCaptionsAndBuildId = ~(NodeProperties.NodeNameCaption
        | NodeProperties.ComponentCaptions
        | NodeProperties.BuildId),
    /// <summary>
    /// Holds the same value as AllExceptCaptionsAndBuildId, which includes BuildId despite its
    /// name.
    /// </summary>
    [Obsolete("Deprecated, Use AllExceptCaptionsAndBuildId instead")]
    AllExceptCaptions = ~(NodeProperties.NodeNameCaption | NodeProperties.ComponentCaptions | NodeProperties.BuildId),
    /// <summary>
    /// Sets the low 16 bits, which covers every defined flag.
    /// </summary>
    AllWithCaptions = 0xFFFF
}
