/*
 * Sends a diagnostic session control request (service 0x10) through the shared service-task base,
 * passing the session type as its byte value. Timing comes from explicit parameters or from the
 * application layer. For a programming session with known reset times, the pending-response
 * timeout is raised to the key-off/on reset time. With functional addressing, negative responses
 * are collected instead of failing on the first one, and they are reported together once the layer
 * signals that the next message may be sent.
 */
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using DiagnosticSessionControl = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class DiagnosticSessionControlTask : ServiceTaskWithSubFunction
{
	private readonly SessionType sessionType;
	private TimingParameters? timing = null;
	/// <summary>
	/// Stays null until the first functional negative response and then accumulates all of them.
	/// </summary>
	private Exception negativeResponseExceptions = null;

	/// <summary>
	/// Only the constructor that takes reset times sets this, and GetTiming uses it only for a
	/// programming session.
	/// </summary>
	private MaximumResetTimes maximumResetTimes = null;

	internal DiagnosticSessionControlTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType,
		bool suppressPositiveResponse, SessionType sessionType, int priority) : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, 
		suppressPositiveResponse, sessionType, priority)
	{ }

	internal DiagnosticSessionControlTask(IApplicationLayerProvider provider, ushort ta, TAType taType, bool suppressPositiveResponse,
		SessionType sessionType, int priority) : base(provider, 0x10, ta, taType, suppressPositiveResponse, priority, (byte)sessionType)
	{
		this.sessionType = sessionType;
	}

	public DiagnosticSessionControlTask(IApplicationLayerProvider provider, ushort ta, TAType taType, bool suppressPositiveResponse,
		SessionType sessionType, MaximumResetTimes maximumResetTimes, int priority) : this(provider, ta, taType, suppressPositiveResponse, sessionType, priority)
	{
		this.maximumResetTimes = maximumResetTimes;
	}

	//This constructor is required to make the session task sequential in the TestSequence flow (so that the TP timer is not running continuously while a second task is
	//being executed (typically something that takes some time, like flash programming).
	public DiagnosticSessionControlTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse,
		SessionType sessionType, TimingParameters timingParameters, int priority) : base(appLayer, appLayer.DiagnosticSessionControl, sa, ta, taType, suppressPositiveResponse,
		priority, (byte)sessionType)
	{
		this.sessionType = sessionType;
		this.timing = timingParameters;
	}

	protected override string LocalToString(int nestingLevel)
	{
		return string.Format("{0}, SessionType={1}", base.LocalToString(nestingLevel), sessionType);
	}

	protected override bool HandleConfirm(BaseConfirmParams parameters)
	{
		// Every positive confirmation is accepted without checking its contents.
		return true;
	}

	protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
	{
		// With functional addressing, several nodes may answer, so each negative response is
		// stored and false is returned instead of failing right away; physical addressing uses the
		// base handling.
		if (TAType == TAType.Functional)
		{
			negativeResponseExceptions ??= new Iso14229NegativeResponseExceptions();
			((Iso14229NegativeResponseExceptions)negativeResponseExceptions).negativeResponse.Add(exception);
			return false;
		}
		else
		{
			return base.HandleNegativeConfirm(parameters, exception);
		}
	}

	protected override bool HandleAppLayerEvent(TimeoutInfo info)
	{
		// The collected negatives are finalized together only on the OkToSendNextMessage timeout
		// and only if at least one was received; other events go to the base.
		if (TAType == TAType.Functional && info.TimeoutType == TimeoutType.OkToSendNextMessage && negativeResponseExceptions != null)
		{
			FinalizeNegativeConfirm(negativeResponseExceptions);
			return false;
		}
		else
		{
			return base.HandleAppLayerEvent(info);
		}
	}

	protected override void ExecuteRequest()
	{
		ResetSecurity();
		var request = new DiagnosticSessionControl.RequestParams()
		{
			AddressInfo = new AI(this.sa, this.ta, this.taType),
			Sessiontype = (byte)sessionType,
			SuppressPositiveResponse = suppressPositiveResponse
		};
		AppLayer.DiagnosticSessionControl.Request(request, GetTiming(), BeforeSendingRequest);
	}

	private TimingParameters GetTiming()
	{
		// Example: an Nrc78Timeout of 5000 with a MaximumKeyOffOnResetTime of 12000 becomes 12000,
		// while a reset time of 3000 leaves it at 5000.
		var t = timing ?? AppLayer.GetTiming();
		if (this.sessionType == SessionType.ProgrammingSession && this.maximumResetTimes != null)
		{
			t.Nrc78Timeout = Math.Max(t.Nrc78Timeout, this.maximumResetTimes.MaximumKeyOffOnResetTime);
		}
		return t;
	}
}
