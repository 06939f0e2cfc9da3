/*
 * Sends a ControlDTCSetting request to an ECU as a single service task and keeps its confirmation.
 * The setting type becomes both the sub-function byte given to the base and the request's
 * DTCSettingType, and the optional bytes go into the control option record. With
 * collectAllAnswers, negative responses are collected rather than ending the task. For functional
 * addressing, they are finalized together when the layer signals it is OK to send the next
 * message.
 */
#pragma warning disable 1591
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ControlDTCSettingTask : ServiceTaskWithSubFunction
	{
		private readonly bool collectAllAnswers;

		/// <summary>
		/// Null until a confirmation of the ControlDTCSetting type reaches HandleConfirm.
		/// </summary>
		private Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting.ConfirmParams confirmParams;

		private readonly Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting.RequestParams requestParams;

		/// <summary>
		/// Typed as Exception but only ever assigned an Iso14229NegativeResponseExceptions, which
		/// HandleNegativeConfirm casts back to before adding. Null means nothing has been
		/// collected.
		/// </summary>
		private Exception negativeResponseExceptions;

		public Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting.ConfirmParams Result
		{
			get
			{
				return confirmParams;
			}
		}

		public ControlDTCSettingTask(IDiagnosticServices appLayer,
									AI ai,
									bool suppressPositiveResponse,
		                          DTCSettingType setting,
		                          byte[] optional,
		                          bool collectAllAnswers,
		                          int priority)
			: base(appLayer, appLayer.ControlDTCSetting, ai.SA, ai.TA, ai.TAType, priority, (byte)setting)
		{
			this.collectAllAnswers = collectAllAnswers;
			requestParams = new Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting.RequestParams();
			requestParams.DTCSettingType = (byte)setting;
			requestParams.AddressInfo = ai;
			requestParams.SuppressPositiveResponse = suppressPositiveResponse;
			// Passed through unchanged, so null or empty optional bytes reach the request as they
			// are.
			requestParams.ControlOptionRecord = optional;
		}

		protected override void ExecuteRequest()
		{
			AppLayer.ControlDTCSetting.Request(requestParams, BeforeSendingRequest);
		}

		protected override bool HandleConfirm(BaseConfirmParams parameters)
		{
			confirmParams = parameters as Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting.ConfirmParams;
			return true;
		}

		protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Torronix.ApciPlus.Error.Iso14229NegativeResponseException exception)
		{
			if (collectAllAnswers)
			{
				if (negativeResponseExceptions == null)
				{
					negativeResponseExceptions = new Iso14229NegativeResponseExceptions();
				}
				((Iso14229NegativeResponseExceptions)negativeResponseExceptions).negativeResponse.Add(exception);
				return false; // If we collect all answers, the confirmation event handler will add the negative confirm to the StateTask.
			}
			return base.HandleNegativeConfirm(parameters, exception);
		}

		protected override bool HandleAppLayerEvent(Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimeoutInfo info)
		{
			// All four conditions must hold. Physical addressing, or collectAllAnswers set with no
			// negative answer collected yet, falls through to the base handler.
			if (TAType == TAType.Functional &&
			    info.TimeoutType == TimeoutType.OkToSendNextMessage &&
			    negativeResponseExceptions != null && collectAllAnswers)
			{
				FinalizeNegativeConfirm(negativeResponseExceptions);

				return false; // If we collect all answers, the confirmation event handler will add the negative confirm to the StateTask.
			}
			return base.HandleAppLayerEvent(info);
		}
	}
}
#pragma warning restore 1591
