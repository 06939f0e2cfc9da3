/*
 * Internal contract exposing the connection an extended session request uses.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession;

internal interface IExtendedSessionRequest
{
    IConnection Connection { get; }
}
