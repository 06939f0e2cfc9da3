/*
 * Declares four connection-mode interfaces. Each fixes IConnectionMode.Type through a default
 * implementation, so an implementing class needs no code for it, and each adds equality with its
 * own interface type. Only the standalone non-group mode adds a member, the tester address.
 */
using System;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface INonTorronixGroupConnectionMode : IConnectionMode, IEquatable<INonTorronixGroupConnectionMode>
{
    /// <summary>
    /// As an explicit default implementation, Type can be read only through an IConnectionMode
    /// reference, not through the class.
    /// </summary>
    ConnectionModeType IConnectionMode.Type => ConnectionModeType.NonTorronixGroup;
}

public interface IStandaloneNonTorronixGroupConnectionMode : IConnectionMode, IEquatable<IStandaloneNonTorronixGroupConnectionMode>
{
    public byte TesterAddress { get; }

    ConnectionModeType IConnectionMode.Type => ConnectionModeType.StandaloneNonTorronixGroup;
}

public interface ITorronixGroupConnectionMode : IConnectionMode, IEquatable<ITorronixGroupConnectionMode>
{
    ConnectionModeType IConnectionMode.Type => ConnectionModeType.TorronixGroup;
}

public interface IStandaloneTorronixGroupConnectionMode : IConnectionMode, IEquatable<IStandaloneTorronixGroupConnectionMode>
{
    ConnectionModeType IConnectionMode.Type => ConnectionModeType.StandaloneTorronixGroup;
}
