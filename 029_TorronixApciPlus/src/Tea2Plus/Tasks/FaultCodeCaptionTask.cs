/*
 * Fetches caption data for a set of DTCs from two data sources: failure-component data, which also
 * covers DOIDs, and failure-type captions. Execute runs each lookup only when the DTC list is
 * non-empty and the matching caption flag or the includeDoids option asks for it. The results stay
 * in fields and are read afterwards through GetComponents and GetDtcFailureTypeResult. A result
 * that was never fetched stays null. The DTC list must be set, through a constructor or SetDtcs,
 * before Execute is called.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class FaultCodeCaptionTask : Task
    {
        IDtcDataSource dtcDataSource;
        IFailureComponentDataSource failureComponentDataSource;
        FaultProperty dtcCaptionProperties;
        DtcFormat? dtcFormat; 
        Dtc[] dtcs;
        string msw;
        NodeName nodeName;


        /// <summary>
        /// Filled only by the component lookup in Execute. It stays null when that lookup is
        /// skipped, so callers of GetComponents must handle null.
        /// </summary>
        IDictionary<ushort, FailureComponentData> failureComponents;
        /// <summary>
        /// Filled only when the failure-type flag is set and there are DTCs to look up. Otherwise
        /// it stays null.
        /// </summary>
        IDictionary<byte, string> dtcFailureTypeCaptions;
        bool includeDoids;

		/// <summary>
		/// This constructor leaves dtcs null, so Execute does no lookups unless SetDtcs is called
		/// first.
		/// </summary>
		internal FaultCodeCaptionTask(
            IDtcDataSource dtcDataSource,
            IFailureComponentDataSource failureComponentDataSource,
            string msw,
            NodeName nodeName,
            FaultProperty dtcCaptionProperties,
            bool includeDoids,
            int priority
            )
            : base(priority)
        {
            this.dtcDataSource = dtcDataSource;
            this.failureComponentDataSource = failureComponentDataSource;
            this.dtcCaptionProperties = dtcCaptionProperties;
            this.includeDoids = includeDoids;
            this.msw = msw;
            this.nodeName = nodeName;
        }

        internal FaultCodeCaptionTask(
            IDtcDataSource dtcDataSource,
            IFailureComponentDataSource failureComponentDataSource,
            string msw,
            NodeName nodeName,
            FaultProperty dtcCaptionProperties,
            bool includeDoids,
            Dtc[] dtcs,
            int priority)
            : this(dtcDataSource, failureComponentDataSource, msw, nodeName, dtcCaptionProperties, includeDoids, priority)
        {
            SetDtcs(dtcs);
        }

        /// <summary>
        /// The format is applied only when one is supplied. A null argument leaves dtcFormat unset
        /// rather than storing a default.
        /// </summary>
        internal FaultCodeCaptionTask(
            IDtcDataSource dtcDataSource,
            IFailureComponentDataSource failureComponentDataSource,
            string msw,
            NodeName nodeName,
            FaultProperty dtcCaptionProperties,
            bool includeDoids,
            DtcFormat? dtcFormat, 
            Dtc[] dtcs,
            int priority)
            : this(dtcDataSource, failureComponentDataSource, msw, nodeName, dtcCaptionProperties, includeDoids, dtcs, priority)
        {
            if (dtcFormat.HasValue)
            {
                SetFormat(dtcFormat.Value);
            }
        }

        internal void SetFormat(DtcFormat dtcFormat)
        {
            this.dtcFormat = dtcFormat;
        }

        internal void SetDtcs(Dtc[] dtcs)
        {
            this.dtcs = dtcs;
        }

        public override void Execute()
        {
            if (ProgressTracker != null)
            {
                ProgressTracker.Start();
            }
            Set(TaskState.Busy);


            // A null or empty DTC array skips both lookups, but the task still ends Completed with
            // both results null.
            if (dtcs != null && dtcs.Length > 0)
            {
                // This is a bit test on the flags enum. It is true only when the
                // DoidTranslatedTexts bit is set, whatever other bits are present.
                bool execDoidFaultTextLookup = (dtcCaptionProperties & FaultProperty.DoidTranslatedTexts) != 0;
                if (includeDoids || execDoidFaultTextLookup)
                {
                    // Distinct requests each component identifier once, so three DTCs sharing one
                    // identifier give a single key. The last argument tells the source whether to
                    // translate the DOID texts.
                    failureComponents = failureComponentDataSource.GetComponents(msw, nodeName, dtcs.Select(dtc => dtc.FailureComponentIdentifier).Distinct(), execDoidFaultTextLookup);
                    foreach (var failureComponent in failureComponents)
                    {
                        // Every returned entry is marked translated, whichever of the two
                        // conditions started the lookup.
                        failureComponent.Value.AreTextsTranslated = true;
                    }
                }

                if ((dtcCaptionProperties & FaultProperty.FailureTypeByteTranslatedTexts) != 0)
                {
                    dtcFailureTypeCaptions = dtcDataSource.GetDtcFailureTypeCaptions(dtcs);
                }
            }

            Set(TaskState.Completed);
        }

        internal IDictionary<ushort, FailureComponentData> GetComponents()
        {
            return failureComponents;
        }

        internal IDictionary<byte,string> GetDtcFailureTypeResult()
        {
            return dtcFailureTypeCaptions;
        }
    }
}
