using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

/// <summary>
/// Uniquely identifies a session that the ApplicationLayer would like to open to a target address.
/// (There are two types of address: physical target addresses and functional/group addresses.)
/// </summary>
public struct SessionTarget
{
    private TAType targetType;
    private ushort targetAddress;
    private ushort remoteAddress;
    private byte MessageType;

    /// <param name="ta">The address of the target</param>
    /// <param name="ra">The address of the node being accessed by the target.</param>
    /// <param name="RemoteDiagnostics">true if this is a Remote Diagnostic frame, false otherwise.</param>
    /// <param name="targetType">Whether the message was sent to an individual(physical)
    /// or a group(functional) address.</param>
    public SessionTarget(ushort ta, byte ra, bool RemoteDiagnostics, TAType targetType)
    {
        // ra is kept only for remote diagnostics; direct sessions store RemoteAddress 0, so they
        // compare and hash equal whatever ra was passed.
        TargetAddress = ta;
        TargetType = targetType;
        if (RemoteDiagnostics)
        {
            RemoteAddress = ra;
            MessageType = 1;
        }
        else
        {
            RemoteAddress = 0;
            MessageType = 0;
        }
    }

    /// <summary>
    /// Convenient constructor for direct Diagnostics
    /// </summary>
    /// <param name="target">The address of the target</param>
    /// <param name="targetType">Whether the message was sent to an individual(physical)
    /// or a group(functional) address.</param>
    public SessionTarget(ushort target, TAType targetType)
    {
        TargetAddress = target;
        TargetType = targetType;
        RemoteAddress = 0;
        MessageType = 0;
    }
    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Direct sessions hash as TargetAddress plus TargetType at bit 17; TA 0x07E0 with a type
        // byte of 1 gives 0x207E0. Remote sessions add MessageType at bit 16 and RemoteAddress at
        // bit 8, which overlap a TargetAddress above 0xFF; Equals still decides equality.
        if (MessageType == 0)
        {
            return TargetAddress + ((byte)TargetType << 17);
        }
        return ((byte)TargetType << 17) + (MessageType << 16) + (RemoteAddress << 8) + TargetAddress;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        if (obj is SessionTarget)
        {
            var other = (SessionTarget)obj;
            // All four fields take part, so one TargetAddress as a direct and as a remote session
            // are different targets.
            return TargetAddress == other.TargetAddress
                && RemoteAddress == other.RemoteAddress
                && MessageType == other.MessageType
                && TargetType == other.TargetType;
        }
        return false;
    }

    /// <summary>
    /// Whether the message was sent to an individual(physical)
    /// or a group(functional) address.
    /// </summary>
    public TAType TargetType
    {
        readonly get { return targetType; }
        set { targetType = value; }
    }

    /// <summary>
    /// The destination address of this request.
    /// This is the gateway address when this is a Remote Diagnostics request
    /// (when <see cref="MessageType"/> == 1).
    /// This is the destination node on the bus.
    /// </summary>
    public ushort TargetAddress
    {
        readonly get { return targetAddress; }
        set { targetAddress = value; }
    }

    /// <summary>
    /// The address of the node being accessed by the gateway.
    /// This is 0 for a direct Diagnostics request.
    /// </summary>
    public ushort RemoteAddress
    {
        readonly get { return remoteAddress; }
        set { remoteAddress = value; }
    }

    /// <summary>
    /// Gets or sets whether this address denotes a Remote Diagnostics session.
    /// </summary>
    public bool RemoteDiagnostics
    {
        get { return MessageType == 1; }
        set
        {
            // Turning remote diagnostics off also clears RemoteAddress, keeping direct sessions at
            // 0; turning it on keeps the current RemoteAddress, which may still be 0.
            if (value)
            {
                MessageType = 1;
            }
            else
            {
                MessageType = 0;
                RemoteAddress = 0;
            }
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // TargetType is not printed, so a physical and a functional target with the same addresses
        // look alike.
        return string.Format("TA:{0:X2}|RA:{1:X2}|Type:{2}",
            TargetAddress, RemoteAddress, MessageType == 0 ? "Diagnostics" : "Remote Diagnostics");
    }
}
