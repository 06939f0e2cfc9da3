/*
 * Wraps RP1210 API calls as one method per call, each taking a request object and returning a
 * response object. Every response implements IResponse, so callers check its Error before reading
 * any result fields. The service is disposable and is built for a given file name by
 * IRp1210ServiceFactory. A client id from ClientConnect is what the client-scoped requests later
 * carry.
 */
using AdapterLocate.Windows.Models.Rp1210;

namespace AdapterLocate.Windows.Interfaces;

public interface IRp1210Service : IDisposable
{
    ClientConnectResponse ClientConnect(ClientConnectRequest request);

    ClientDisconnectResponse ClientDisconnect(ClientDisconnectRequest request);

    SendMessageResponse SendMessage(SendMessageRequest request);

    ReadMessageResponse ReadMessage(ReadMessageRequest request);

    SendCommandResponse SendCommand(SendCommandRequest request);

    ReadVersionResponse ReadVersion(ReadVersionRequest request);

    ReadDetailedVersionResponse ReadDetailedVersion(ReadDetailedVersionRequest request);

    GetHardwareStatusResponse GetHardwareStatus(GetHardwareStatusRequest request);

    GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request);

    GetLastErrorMessageResponse GetLastErrorMessage(GetLastErrorMessageRequest request);
}
