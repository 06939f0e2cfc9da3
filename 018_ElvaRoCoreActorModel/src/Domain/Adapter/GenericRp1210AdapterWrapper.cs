/*
 * Adapts a core-domain generic RP1210 adapter and its wrapper-library counterpart into one
 * IGenericRp1210AdapterWrapper. Descriptive properties come from the core object (Wrapper).
 * Rp1210Path and every connection operation go to the library object (Wrapped). Ownership and
 * disposal of both objects come from WrapperBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.ApciPlusWrapper.Domain;
using CoreAdapter = ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter;
using CoreGenericRp1210Adapter = ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter;
using ApciGenericRp1210Adapter = ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter;

namespace ElvaRo.Core.ActorModel.Domain.Adapter;

internal class GenericRp1210AdapterWrapper : WrapperBase<CoreGenericRp1210Adapter, ApciGenericRp1210Adapter>, IGenericRp1210AdapterWrapper {
   public GenericRp1210AdapterWrapper(CoreGenericRp1210Adapter wrapper, ApciGenericRp1210Adapter wrapped) : base(wrapper, wrapped) { }
   public string AdapterName => Wrapper.AdapterName;
   public string Description => Wrapper.Description;
   public short DeviceId => Wrapper.DeviceId;
   public string Rp1210Name => Wrapper.Rp1210Name;
   public string DllPath => Wrapper.DllPath;
   public string Name => Wrapper.Name;
   /// <summary>
   /// Unlike the other properties, this one is read from the library-side object, not the core one.
   /// </summary>
   public string Rp1210Path => Wrapped.Rp1210Path;
   /// <summary>
   /// Connection calls go straight to the library adapter with no extra checks, so its exceptions
   /// reach the caller unchanged.
   /// </summary>
   public IConnection Connect(IProtocol protocol, IAdapterSettings settings) => Wrapped.Connect(protocol, settings);
   public IConnection Connect(IConnectionSettings connectionSettings) => Wrapped.Connect(connectionSettings);
   public void Disconnect(IConnection connection) => Wrapped.Disconnect(connection);
   /// <summary>
   /// Equality is decided by the core adapter, so two wrappers compare by their core values and the
   /// library object is ignored.
   /// </summary>
   public bool Equals(CoreAdapter? other) => Wrapper.Equals(other);
   public bool Equals(CoreGenericRp1210Adapter? other) => Wrapper.Equals(other);
   public IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol) => Wrapped.GetDefaultAdapterSettings(protocol);
   public IHardwareStatus GetHardwareStatus(IConnection connection) => Wrapped.GetHardwareStatus(connection);
   public bool IsConnected(IConnection connection) => Wrapped.IsConnected(connection);
}
