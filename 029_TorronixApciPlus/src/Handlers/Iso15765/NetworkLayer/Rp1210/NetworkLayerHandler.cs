/*
 * Exposes an ISO 15765 network layer over one RP1210 connection by composing a FrameHandler for
 * data traffic, a FlowControlHandler built from the same settings, and a ParameterHandler that
 * wraps the flow-control handler. Data events, echo and read errors go to the FrameHandler,
 * flow-control changes go to the FlowControlHandler, and connection state and bus-off recovery go
 * to the connection info. The FrameHandler constructor starts its receive thread, so building this
 * handler starts receiving, and Dispose is what stops it.
 */
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Common;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;
using Torronix.ApciPlus.Rp1210;
using IFlowControl = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.IFlowControl;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
	public class NetworkLayerHandler : ICommunicationServices, IReadErrorable, IGenericFlowControl, IBussOffHandler
	{
		public NetworkLayerHandler(IConnectionInfo rp1210Info, IAdapter adapter)
			: this(rp1210Info, adapter, Iso15765Settings.Default)
		{
		}

		/// <summary>
		/// When settings is null, a clone of the defaults is used. The converter's local and remote
		/// address filters are both applied when the connection supports filtering; other
		/// connections get no filter.
		/// </summary>
		public NetworkLayerHandler(IConnectionInfo rp1210Info, IAdapter adapter, IIso15765Settings settings)
		{
			if (settings == null)
			{
				settings = (Iso15765Settings)Iso15765Settings.Default.Clone();
			}
			this.rp1210Info = rp1210Info;
			Adapter = adapter;
			FrameHandler = new FrameHandler(rp1210Info, adapter, settings);
			flowControlHandler = new FlowControlHandler(rp1210Info, settings);
			parameterHandler = new ParameterHandler(flowControlHandler);
			IIso15765AddressConverter converter = settings.NetworkLayerSettings.AddressConverter;
			IMessageFilterApplicator filter = rp1210Info as IMessageFilterApplicator;
			if(filter != null)
			{
				filter.ApplyFilter(converter.Iso15765AdressFilter);
				filter.ApplyFilter(converter.RemoteIso15765AdressFilter);
			}
		}

		/// <summary>
		/// The ParameterHandler is not disposed; it only wraps the flow-control handler.
		/// </summary>
		public void Dispose()
		{
			FrameHandler?.Dispose();
			flowControlHandler?.Dispose();
		}

		public bool IsEchoOn
		{
			get
			{
				return FrameHandler.IsEchoOn;
			}
			set
			{
				FrameHandler.IsEchoOn = value;
			}
		}

		public string Name
		{
			get
			{
				return Iso15765NetworkLayer.Protocol.Name;
			}
		}

		public string Description
		{
			get
			{
				return Iso15765NetworkLayer.Protocol.Description;
			}
		}

		public bool IsConnected
		{
			get
			{
				return rp1210Info.IsConnected;
			}
		}

		/// <summary>
		/// USData and USDataFF are served by the same FrameHandler, so all their events come from
		/// its one receive thread.
		/// </summary>
		public IUSData USData
		{
			get
			{
				return FrameHandler;
			}
		}

		public IUSDataFF USDataFF
		{
			get
			{
				return FrameHandler;
			}
		}

		/// <summary>
		/// Payload limit matching the 4095 bytes that FrameHandler allows after the header.
		/// </summary>
		public int MaxMessageLength
		{
			get
			{
				return 4095;
			}
		}

		public IChangeParameter ChangeParameter
		{
			get
			{
				return parameterHandler;
			}
		}

		public IFlowControl FlowControl
		{
			get
			{
				return flowControlHandler;
			}
		}

		/// <summary>
		/// Advanced flow control is not offered; callers get null.
		/// </summary>
		public IAdvancedFlowControl AdvancedFlowControl
		{
			get
			{
				return null;
			}
		}

		public IRp1210Connection Rp1210Connection
		{
			get
			{
				return rp1210Info?.Carrier as IRp1210Connection;
			}
		}


		internal FrameHandler FrameHandler { get; }

		IConnectionInfo rp1210Info;

		public IAdapter Adapter
		{
			get;
		}

		ParameterHandler parameterHandler;

		FlowControlHandler flowControlHandler;

		/// Implements IReadErrorable.GetReadError
		public Exception GetReadError(uint timeIntervalMs)
		{
			return FrameHandler.GetReadError(timeIntervalMs);
		}

		public void Change(byte blockSize, byte separationTimeMin)
		{
			flowControlHandler.Change(blockSize, separationTimeMin);
		}

		/// <summary>
		/// Returns false when the connection does not implement IBussOffHandler.
		/// </summary>
		public bool ReconnectIfBusOff()
		{
			var busOffHandler = rp1210Info as IBussOffHandler;
			return (busOffHandler?.ReconnectIfBusOff()).GetValueOrDefault();
		}
	}
}
