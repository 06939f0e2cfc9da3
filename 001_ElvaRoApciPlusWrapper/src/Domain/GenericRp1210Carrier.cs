/*
 * Adapts a Torronix RP1210 connection to the wrapper's carrier interface. Nearly every member
 * passes its arguments and results straight through to the wrapped connection. The RP1210 adapter
 * is the exception: it is converted through the mapper on each read. ReadMessageBytes also
 * differs, returning the read result together with the caller's buffer.
 */
using AutoMapper;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class GenericRp1210Carrier : IGenericRp1210Carrier
{
    private readonly IMapperBase mapper;
    private readonly Torronix.ApciPlus.Rp1210.IRp1210Connection wrapped;

    /// <summary>
    /// Both arguments are required; a null mapper or a null connection throws ArgumentNullException
    /// before any state is stored.
    /// </summary>
    internal GenericRp1210Carrier(IMapperBase mapperService, Torronix.ApciPlus.Rp1210.IRp1210Connection wrapped)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(wrapped);

        this.mapper = mapperService;
        this.wrapped = wrapped;
    }

    /// <summary>
    /// Runs the mapper on every access instead of caching a converted adapter.
    /// </summary>
    public IRp1210Adapter Rp1210 => this.mapper.Map<IRp1210Adapter>(this.wrapped.Rp1210);

    public short ClientId => this.wrapped.ClientId;

    /// <summary>
    /// Status codes from the wrapped connection are returned unchanged, here and in the forwarding
    /// methods below; no error code is translated in this class.
    /// </summary>
    public short ClientDisconnect()
    {
        return this.wrapped.ClientDisconnect();
    }

    /// <summary>
    /// Compares the wrapped library connection against the argument's wrapped connection when the
    /// argument is a carrier of this type, and against the argument itself otherwise.
    /// </summary>
    public bool Equals(ICarrier other)
    {
        return other is GenericRp1210Carrier carrier ? this.wrapped.Equals(carrier.wrapped) : this.wrapped.Equals(other);
    }

    public short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest)
    {
        return this.wrapped.GetHardwareStatus(out clientInfo, blockOnRequest);
    }

    public short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description)
    {
        return this.wrapped.GetLastErrorMsg(errorCode, out subErrorCode, out description);
    }

    public short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo)
    {
        return this.wrapped.ReadDetailedVersion(out apiVersionInfo, out dllVersionInfo, out fwVersionInfo);
    }

    public int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead)
    {
        return this.wrapped.ReadMessage(apiMessage, bufferSize, blockOnRead);
    }

    /// <summary>
    /// Pairs the wrapped read result with the same array the caller passed in, which the wrapped
    /// read fills.
    /// </summary>
    public (int, byte[]) ReadMessageBytes(byte[] apiMessage, int bufferSize, short blockOnRead, int pgn)
    {
        return new(this.wrapped.ReadMessage(apiMessage, bufferSize, blockOnRead), apiMessage);
    }

    public short SendCommand(short commandNumber, byte[] clientCommand, short messageSize)
    {
        return this.wrapped.SendCommand(commandNumber, clientCommand, messageSize);
    }

    public short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend)
    {
        return this.wrapped.SendMessage(clientMessage, messageSize, blockOnSend);
    }
}
