/*
 * Holds a software download position as a phase, a step within that phase and a basis-point figure
 * that only code in the same assembly can set. Two stages are equal only when phase, step and
 * basis points all match.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    using Torronix.ApciPlus.Architecture.Commands;
    using Torronix.ApciPlus.Architecture.Entities;

    public class SoftwareDownloadStage : Architecture.Commands.SoftwareDownload.ISoftwareDownloadStage
    {
        internal SoftwareDownloadStage(SoftwareDownloadPhase phase, SoftwareDownloadStep stepInPhase)
        {
            Phase = phase;
            StepInPhase = stepInPhase;
        }

        /// <summary>
        /// Casts the raw number straight to the phase enum and chains to the typed constructor.
        /// </summary>
        internal SoftwareDownloadStage(uint phase, SoftwareDownloadStep stepInPhase)
            : this((SoftwareDownloadPhase)phase, stepInPhase)
        {
        }

        public int PhaseBasisPoints { get; internal set; }

        public SoftwareDownloadPhase Phase { get; }

        public SoftwareDownloadStep StepInPhase { get; }

        public override bool Equals(object obj)
        {
            return obj is SoftwareDownloadStage stage &&
                   Phase == stage.Phase &&
                   StepInPhase == stage.StepInPhase &&
                   PhaseBasisPoints == stage.PhaseBasisPoints;
        }
    }
}
