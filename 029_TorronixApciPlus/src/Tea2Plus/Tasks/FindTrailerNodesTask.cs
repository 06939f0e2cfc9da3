/*
 * Sends a functionally addressed tester-present request to the broadcast address of the
 * connection, then collects every node that replies. Each positive or negative confirm becomes a
 * trailer node built from the reply's source address and address extension. That node is appended
 * to a shared list and announced through NewNodeEvent. ExecuteRequest enables busy-repeat handling
 * before it sends. AppLayerEvent drops timeouts unless the task is Busy and the event matches this
 * task's own address info and service identifier.
 */
using System;
using System.Collections.Generic;

using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TesterPresent;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class FindTrailerNodesTask : TesterPresentTask
{
	private static readonly DoubleLog log = new DoubleLog(typeof(FindTrailerNodesTask));

	public event Action<Tea2PlusTrailerNode>? NewNodeEvent;

	/// <summary>
	/// Filled by both confirm handlers; GetResult hands out this same list instance, so later
	/// replies show up in it too.
	/// </summary>
	private readonly List<Tea2PlusTrailerNode> _nodes = [];

	private readonly TimingParameters? _timingParameters;

	public FindTrailerNodesTask(IDiagnosticServices appLayer, ushort sa, int priority)
		:base(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, false, priority)
	{}

	protected override bool HandleConfirm(BaseConfirmParams parameters)
	{
		NewTrailerNode(parameters);
		return true;
	}

	protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
	{
		NewTrailerNode(parameters);
		// A negative response still proves a node answered, so it is recorded exactly like a
		// positive one.
		return false;
	}

	private void NewTrailerNode(PrimitiveParams parameters)
	{
		var node = new Tea2PlusTrailerNode(parameters.AddressInfo.SA, parameters.AddressInfo.AE);
		_nodes.Add(node);
		NewNodeEvent?.Invoke(node);
	}

	public IEnumerable<Tea2PlusTrailerNode> GetResult()
	{
		return _nodes;
	}

	protected override void ExecuteRequest()
	{
		var parameters = new RequestParams
		{
			AddressInfo = new AI(sa, ta, taType, AppLayerConstants.CanFF_Filled_By_Lower_Layers),
			SuppressPositiveResponse = suppressPositiveResponse
		};
		// Set on every execution before the request goes out, so it applies to the reply of this
		// request.
		TreatBusyRepeatRequestAsPositiveConfirm = true;
		if(_timingParameters != null)
		{
			var timingParameters = _timingParameters.Value;
			AppLayer.TesterPresent.Request(parameters, BeforeSendingRequest, timingParameters);
		}
		else
		{
			AppLayer.TesterPresent.Request(parameters, BeforeSendingRequest);
		}
	}
	
	public override void AppLayerEvent(TimeoutInfo info)
	{
		// Timeouts that arrive before or after the task is Busy are only traced and otherwise
		// ignored.
		if (State != TaskState.Busy)
		{
			log.Private.Trace("AppLayerEvent but task not Busy. Ignored.");
			return;
		}
		// Rebuilt from the task's own sa, ta and taType so that only timeouts for this broadcast
		// request are handled.
		AI localAi = new(sa, ta, taType, AppLayerConstants.CanFF_Filled_By_Lower_Layers);
		if (!info.ConcernsRequest(localAi) || (byte)info.SI != si)
		{
			log.Private.Trace("ServiceTask.AppLAyerEvent: SA:{0},TA:{1},TAType:{2}, SI:{3} not for me (SA:{4},TA:{5},TAType:{6}, SI:{7})", info.SDU.SA, info.SDU.TA, info.SDU.TAType, info.SI, sa, ta, taType, si);
			return;
		}
		log.Private.Trace("HandleApplayerEvent this.ta: {0}", ta);
		// FinalizeAppLayerEvent runs only when the base handler reports the event as handled.
		if (HandleAppLayerEvent(info))
		{
			FinalizeAppLayerEvent(info);
		}
	}
}
