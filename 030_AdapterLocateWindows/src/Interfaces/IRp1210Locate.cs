/*
 * Lists adapters found through RP1210; disposable, so callers must dispose it.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Interfaces;

public interface IRp1210Locate : IDisposable
{
    IReadOnlyList<IAdapterInfo> ListAdapters();
}
