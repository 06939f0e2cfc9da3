/*
 * Sends a communication-control request to an ECU as a single service task and keeps the
 * confirmation it gets back. The constructor builds the request once and passes the control type
 * to the base as the sub-function byte, and ExecuteRequest hands that request to the application
 * layer's CommunicationControl service. When collectAllAnswers is set, a negative response is
 * collected instead of ending the task. For functional addressing, the collected negatives are
 * reported together once the layer signals it is OK to send the next message.
 */
#pragma warning disable 1591
using drDO = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Tasks;
using Aiv = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl;
using dcom = Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using ati = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using rdo = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl;
using drd = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class CommunicationControlTask : ServiceTaskWithSubFunction
	{
		/// <summary>
		/// Stays null until HandleConfirm runs. Because of the as-cast, it is also null when the
		/// confirmation is not of the CommunicationControl type.
		/// </summary>
		private drDO.ConfirmParams confirm;

		private readonly drDO.RequestParams request;

		private readonly bool collectAllAnswers;
		/// <summary>
		/// Created on the first negative response, so null means no negative answer has been
		/// collected yet. HandleAppLayerEvent relies on that to decide whether there is anything to
		/// finalize.
		/// </summary>
		private Iso14229NegativeResponseExceptions negativeResponseExceptions;

		public Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl.ConfirmParams Result
		{
			get
			{
				return confirm;
			}
		}

		public CommunicationControlTask(ati.IDiagnosticServices appLayer,
			AI ai,
			Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControlSubFunction controlType,
			CommunicationTypeParameter commType,
			bool suppressPositiveResponse,
			bool collectAllAnswers,
			int priority)
		  : base(appLayer, appLayer.CommunicationControl, ai.SA, ai.TA, ai.TAType, priority, (byte)controlType)
		{
			this.collectAllAnswers = collectAllAnswers;
			request = new rdo.RequestParams();
			request.AddressInfo = ai;
			request.ControlType = controlType;
			request.CommunicationType = commType;
			request.SuppressPositiveResponse = suppressPositiveResponse;
		}

		protected override void ExecuteRequest()
		{
			AppLayer.CommunicationControl.Request(request, BeforeSendingRequest);
		}

		protected override bool HandleConfirm(dcom.BaseConfirmParams parameters)
		{
			confirm = parameters as Aiv.ConfirmParams;
			return true;
		}

		protected override bool HandleNegativeConfirm(dcom.NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
		{
			if (collectAllAnswers)
			{
				if (negativeResponseExceptions == null)
				{
					negativeResponseExceptions = new Iso14229NegativeResponseExceptions();
				}
				negativeResponseExceptions.negativeResponse.Add(exception);
				return false; // If we collect all answers, the confirmation event handler will add the negative confirm to the StateTask.
			}
			return base.HandleNegativeConfirm(parameters, exception);
		}

		protected override bool HandleAppLayerEvent(Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimeoutInfo info)
		{
			// Functional addressing can draw answers from several ECUs, so the collected negatives
			// are finalized together at this timeout. With two ECUs answering negatively, the
			// collection holds two exceptions and one finalize call carries both. Any other event,
			// physical addressing, or no collected negatives goes to the base handler.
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
