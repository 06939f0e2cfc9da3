/*
 * Abstract base for an RP1210 client connection. Derived classes implement the RP1210 calls: send,
 * read, command, status, version, error text and ioctl. This class holds the client id and the
 * owning adapter, compares connections and delegates flow-control message building. The client id
 * is set at construction and can be replaced later through IConnectionWithChangableClientId, which
 * also changes later ToString and Equals results.
 */
using System;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
  public abstract class Rp1210Connection :
    IRp1210Connection,
    IConnectionWithChangableClientId,
    IRp1210MessageFactory
  {
    /// <summary>
    /// Size limits exposed to derived classes; this class does not use them itself.
    /// </summary>
    protected const int DetailedVersionInfoMaxLength = 16;
    protected const int HardwareInfoSize = 18;
    protected const int DescriptionMaxLength = 79;

#pragma warning disable SA1401 // Hide base values
    protected short clientId;
#pragma warning restore SA1401 // Hide base values
    internal Rp1210Adapter rp1210Adapter;
    /// <summary>
    /// Starts as a DefaultRp1210MessageFactory; the explicit GetSetFlowcontrolMessage forwards to
    /// whatever is stored here, so replacing it changes how flow-control messages are built.
    /// </summary>
    internal IRp1210MessageFactory MessageFactory;

    public abstract short ClientDisconnect();
    public abstract short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend);
    public abstract int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead);
    public abstract short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo);
    public abstract short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest);
    public abstract short SendCommand(short commandNumber, byte[] clientCommand, short messageSize);
    public abstract short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description);
    public abstract short Ioctl(int ioctlId, IntPtr input, IntPtr output);

    public Rp1210Connection(short clientId, Rp1210Adapter rp1210Adapter)
    {
      this.clientId = clientId;
      this.rp1210Adapter = rp1210Adapter;
      MessageFactory = new DefaultRp1210MessageFactory();
    }

    public IRp1210 Rp1210
    {
      get
      {
        return rp1210Adapter;
      }
    }

    public short ClientId
    {
      get
      {
        return clientId;
      }
    }

    void IConnectionWithChangableClientId.SetNewClientId(short clientId)
    {
      this.clientId = clientId;
    }

    public override string ToString()
    {
      return string.Format("Rp1210Connection[clientId={0}]", clientId);
    }

    /// <summary>
    /// Two connections are equal only when both are Rp1210Connection instances with the same client
    /// id and equal adapters, where two null adapters also match; anything else, including null,
    /// gives false.
    /// </summary>
    public bool Equals(ICarrier other)
    {
      var otherConnection = other as Rp1210Connection;
      if (otherConnection == null)
      {
        return false;
      }
      if (rp1210Adapter == null)
      {
        return otherConnection.rp1210Adapter == null && otherConnection.clientId == clientId;
      }
      else
      {
        return rp1210Adapter.Equals(otherConnection.rp1210Adapter) && clientId == otherConnection.clientId;
      }
    }

    byte[] IRp1210MessageFactory.GetSetFlowcontrolMessage(
      CanType canType,
      byte[] incommingCanId,
      byte incommingAe,
      byte[] outgoingCanId,
      byte outgoingAe,
      FlowControlItem fc)
    {
      return MessageFactory.GetSetFlowcontrolMessage(canType, incommingCanId, incommingAe, outgoingCanId, outgoingAe, fc);
    }
  }
}
