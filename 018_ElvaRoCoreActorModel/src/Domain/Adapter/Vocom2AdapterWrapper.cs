/*
 * Presents a core-domain Vocom2 adapter together with its IVocom2V3 library object as one
 * IVocom2AdapterWrapper. Type, IP address, authentication method and name are read from the core
 * object. UseSsl, Description, connection handling and reservation go to the library object.
 * Disposal of both is handled by WrapperBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using CoreAdapter = ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter;

namespace ElvaRo.Core.ActorModel.Domain.Adapter;

internal class Vocom2AdapterWrapper : WrapperBase<IVocom2Adapter, IVocom2V3>, IVocom2AdapterWrapper {
   public Vocom2AdapterWrapper(IVocom2Adapter wrapper, IVocom2V3 wrapped) : base(wrapper, wrapped) { }
   public Vocom2Type Type => Wrapper.Type;
   public string IpAddress => Wrapper.IpAddress;
   /// <summary>
   /// Fully qualified to pick the core-domain AuthenticationMethod.
   /// </summary>
   public ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.AuthenticationMethod AuthenticationMethod => Wrapper.AuthenticationMethod;
   public string Name => Wrapper.Name;
   public bool UseSsl => Wrapped.UseSsl;
   /// <summary>
   /// Description comes from the library object here, whereas the RP1210 wrapper takes it from the
   /// core object.
   /// </summary>
   public string Description => Wrapped.Description;
   public IConnection Connect(IProtocol protocol, IAdapterSettings settings) => Wrapped.Connect(protocol, settings);
   public IConnection Connect(IConnectionSettings connectionSettings) => Wrapped.Connect(connectionSettings);
   public void Disconnect(IConnection connection) => Wrapped.Disconnect(connection);
   public bool Equals(CoreAdapter? other) => Wrapper.Equals(other);
   /// <summary>
   /// Equality comparisons use only the core adapter.
   /// </summary>
   public bool Equals(IVocom2Adapter? other) => Wrapper.Equals(other);
   public IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol) => Wrapped.GetDefaultAdapterSettings(protocol);
   public IHardwareStatus GetHardwareStatus(IConnection connection) => Wrapped.GetHardwareStatus(connection);
   public bool IsConnected(IConnection connection) => Wrapped.IsConnected(connection);
   public void ReleaseAdapter() => Wrapped.ReleaseAdapter();
   /// <summary>
   /// Reservation goes through the library adapter using the given auth service. ReleaseAdapter is
   /// its counterpart.
   /// </summary>
   public Task ReserveAdapterAsync(IAuthService authService) => Wrapped.ReserveAdapterAsync(authService);
}
