using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The DiagnosticSessionControl service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IDiagnosticSessionControl : IServiceBase
    {
        void Request(DiagnosticSessionControl.RequestParams request);
        void Request(DiagnosticSessionControl.RequestParams request, Action beforeSendingRequest);
        void Request(DiagnosticSessionControl.RequestParams request, TimingParameters tp);
        void Request(DiagnosticSessionControl.RequestParams request, TimingParameters tp, Action? beforeSendingRequest);
        /// <summary>
        /// The TimingParameters and TimingParameters? overloads can both exist only because
        /// TimingParameters is a value type, which makes the ? form Nullable&lt;T&gt;.
        /// </summary>
        void Request(DiagnosticSessionControl.RequestParams request, TimingParameters? tp, Action? beforeSendingRequest);
    }
}
