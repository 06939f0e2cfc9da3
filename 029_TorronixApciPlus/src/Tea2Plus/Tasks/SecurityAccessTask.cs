/*
 * Sends one security access request with a sub-function type and optional data, and keeps the seed
 * from the response when the type asks for one. The stored type drives both the request and the
 * confirm handling. HandleConfirm copies SecuritySeed only for odd types, and callers read it
 * through Seed after the task completes.
 */
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SecurityAccess;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using SecurityAccess = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SecurityAccess;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SecurityAccessTask : ServiceTaskWithSubFunction
    {
        // Sub-Function parameter values
        byte type;
        byte[] data;

        // Resulting Response Service Parameter(s)
        byte[] seed;

        internal SecurityAccessTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, byte type, byte[] data, int priority)
            : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, type, data, priority)
        {
        }

        internal SecurityAccessTask(IApplicationLayerProvider provider, ushort ta, TAType taType, byte type, byte[] data, int priority)
            : base(provider, 0x27, ta, taType, false, priority, type)
        {
            this.type = type;
            this.data = data;
        }

        protected override string LocalToString(int nestingLevel)
        {
            return String.Format("{0}, Type={1}", base.LocalToString(nestingLevel), type);
        }

        protected override void ExecuteRequest()
        {
            SecurityAccess.RequestParams parameters =
                new SecurityAccess.RequestParams();
            parameters.AddressInfo = new AI(sa, ta, taType);
            parameters.SecurityAccessType = type;
            parameters.RequestData = data;

            AppLayer.SecurityAccess.Request(parameters, this.BeforeSendingRequest);
        }

        protected override bool HandleConfirm(BaseConfirmParams par)
        {
            SecurityAccess.ConfirmParams completed = par as SecurityAccess.ConfirmParams;
            if (completed != null)
            {
                if (type % 2 != 0) // If we have requested a pair where an odd value indicates request_seed(s), we will get a seed to send to key generator
                {
                    seed = completed.SecuritySeed;
                }
            }
            // Success is reported whatever the confirm held, so a missing seed shows up only as a
            // null Seed.
            return true;
        }

        public byte[] Seed
        {
            get { return seed; }
        }
    }
}
