using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
    /// <summary>
    /// Progress in basis points, with per-node progress and the current stage.
    /// </summary>
    public class SoftwareDownloadProgressChangedArgs : ProgressChangedEventArgs
    {
        private readonly ISoftwareDownloadStage stage;

        /// <summary>Initializes a new instance of the <see cref="SoftwareDownloadProgressChangedArgs" /> class.</summary>
        /// <param name="progressBasisPoints">The progress percentage, in hundreths of a percent, so 15.34% == 1534</param>
        /// <param name="nodeProgress">The progress of the individual nodes</param>
        /// <param name="userState">The unique identifier for the asynchronous task.</param>
        /// <param name="stage">The download stage in which the ProgressChanged event occurred</param>
        internal SoftwareDownloadProgressChangedArgs(IList<ISoftwareDownloadNodeProgress> nodeProgress, int progressBasisPoints, ISoftwareDownloadStage stage, object userState = null) : base(progressBasisPoints / 100, userState)
        {
            // Keeps the full precision; the base percentage is truncated, e.g. 1534 gives
            // ProgressPercentage 15.
            ProgressPartsPerTenThousand = progressBasisPoints;
            NodeProgress = nodeProgress;
            this.stage = stage;
        }

        /// <summary>
        ///  Finer granular progress precent, already available at base ProgressPercentage class, but not as int.
        /// </summary>
        public int ProgressPartsPerTenThousand { get; private set; }

        /// <summary>
        /// Progress for the individual nodes being downloaded.
        /// </summary>
        public IList<ISoftwareDownloadNodeProgress> NodeProgress { get; }

        /// <summary>
        /// Download stage, Downloading (subdivided per node) or Activating. Not settable by the implementation.
        /// </summary>
        public virtual ISoftwareDownloadStage Stage => stage;

        /// <summary>
        /// Accumulates another progress changed event args instance into this progress. 
        /// </summary>
        /// <remarks>
        /// Used to cache the progress for Canceled/Flash/Error Retry cases, so the caller can reinitialize progress without losing track of previous progress.
        /// </remarks>
        /// <remarks>
        /// Useful to pass previous progress as "args", used by NodeProgress field only, because all other fields are overriden by the values included on "args".
        /// </remarks>
        /// <param name="restartNodeProgress">Specifies if the node's progress should be restarted (true) or maintained (false)</param>
        /// <param name="args">The progress to be accumulated into this instance.</param>
        /// <returns>New instance of ProgressChangedArgs with accumulated progress</returns>
        public SoftwareDownloadProgressChangedArgs Accumulate(SoftwareDownloadProgressChangedArgs args, bool restartNodeProgress = false)
        {
            // Null stays null only when neither side has node progress.
            IList<ISoftwareDownloadNodeProgress> nodeProgress = null;
            if (this.NodeProgress != null || args.NodeProgress != null)
            {
                if (this.NodeProgress != null)
                {
                    // A restart discards this instance's nodes, but the incoming args nodes are
                    // still merged below.
                    nodeProgress = restartNodeProgress
                        ? new List<ISoftwareDownloadNodeProgress>()
                        : new List<ISoftwareDownloadNodeProgress>(NodeProgress);
                    if (args.NodeProgress != null)
                    {
                        foreach (var n in args.NodeProgress)
                        {
                            var node = n;
                            // Nodes are matched by NodeId. An incoming node replaces the old entry
                            // in place, keeping list order, and new nodes are appended.
                            var oldNode = nodeProgress.FirstOrDefault(p => p.NodeId.Equals(node.NodeId));
                            if (oldNode == null)
                            {
                                nodeProgress.Add(n);
                            }
                            else
                            {
                                var oldNodeIndex = nodeProgress.IndexOf(oldNode);
                                nodeProgress[oldNodeIndex] = n;
                            }
                        }
                    }
                }
                else if (args.NodeProgress != null)
                {
                    // This side has no nodes, so the incoming list is copied rather than shared.
                    nodeProgress = new List<ISoftwareDownloadNodeProgress>(args.NodeProgress);
                }
            }
            // Percentage and stage come only from args; only node progress is merged. The result
            // has no userState.
            return new SoftwareDownloadProgressChangedArgs(nodeProgress, args.ProgressPartsPerTenThousand, args.Stage);
        }

        /// <summary>
        /// Equality, all member fields.
        /// </summary>
        /// <param name="other"></param>
        public override bool Equals(object other)
        {
            var args = other as SoftwareDownloadProgressChangedArgs;
            if (args == null) return false;
            // Node lists are compared element by element, not by reference.
            return (NodeProgress == null
                ? args.NodeProgress == null
                : args.NodeProgress != null && NodeProgress.SequenceEqual(args.NodeProgress))
                   && (this.stage?.Equals(args.stage) ?? args.stage == null)
                   && this.ProgressPartsPerTenThousand == args.ProgressPartsPerTenThousand;
        }

        /// <summary>
        /// GetHashCode, all member fields.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the list reference while Equals compares contents, so equal instances with
            // different lists can hash differently.
            return (NodeProgress != null ? NodeProgress.GetHashCode() : 0) + (stage != null ? stage.GetHashCode() : 0) +
                ProgressPartsPerTenThousand.GetHashCode();
        }
    }
}
