using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Represents an RP1210 adapter.
	/// </summary>
	public interface IRp1210Adapter : IAdapter, IDisposable
	{
		/// <summary>
		/// RP1210 hardware status information.
		/// </summary>
		/// <seealso cref="IRp1210Connection.GetHardwareStatus(out System.Byte[],System.Int16)"/>
		IHardwareStatus GetHardwareStatus(IConnection connection);

		/// <summary>
		/// Tells whether a connection is already established with the adapter.
		/// </summary>
		/// <seealso cref="IRp1210Connection.ClientId"/>
		bool IsConnected(IConnection connection);
	}
}
