using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// Represents download details.
	/// </summary>
	public class SoftwareDownloadDetails
	{
		/// <summary>
		/// Immutable snapshot of a step and its byte count. Equality and hashing use both values.
		/// </summary>
		internal SoftwareDownloadDetails(ProgrammingTask step, uint totalBytesDownloaded)
		{
			this.Step = step;
			this.TotalBytesDownloaded = totalBytesDownloaded;
		}

		/// <summary>
		/// Gets the current step of the download.
		/// </summary>
		public ProgrammingTask Step { get; private set; }

		/// <summary>
		/// Gets the amount of bytes that has been downloaded to the ECU.
		/// </summary>
		public uint TotalBytesDownloaded { get; private set; }

		/// <inheritdoc/>
		public override bool Equals(object? obj)
		{
			// A non-matching type becomes null through the "as" cast and so compares unequal.
			return this.Equals(obj as SoftwareDownloadDetails);
		}

		/// <inheritdoc/>
		public bool Equals(SoftwareDownloadDetails? other)
		{
			if (other == null)
			{
				return false;
			}

			return this.Step == other.Step &&
				   this.TotalBytesDownloaded == other.TotalBytesDownloaded;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// XOR hash. Equal objects get equal hashes, and collisions are allowed.
			return this.Step.GetHashCode() ^
				   this.TotalBytesDownloaded.GetHashCode();
		}
	}

	/// <inheritdoc />
	/// Represents the download progress.
	public class SoftwareDownloadProgress : IProgressReport
	{
		/// <summary>
		/// Stored privately so the virtual Stage property can be overridden, for example in mocks.
		/// </summary>
		private readonly ISoftwareDownloadStage stage;

		/// <inheritdoc/>
		public int ProgressPercentage { get; }

		/// <summary>
		/// Gets the actual progress value in parts per ten thousand, calculated from the sum of the ECUs included in the programming session according to the underlying software download steps.
		/// </summary>
		public int ProgressPartsPerTenThousand { get; private set; }

		/// <summary>
		/// Gets download progress details for each downloaded node.
		/// </summary>
		public IList<ISoftwareDownloadNodeProgress> NodeProgress { get; }

		/// <summary>
		/// Gets the stage currently downloading.
		/// </summary>
		public virtual ISoftwareDownloadStage Stage => this.stage;

		/// <summary>
		/// The suppressed warning has no effect here, since the constructor does not call the
		/// virtual Stage member.
		/// </summary>
		[SuppressMessage("Mocking", "CA2214:Do not call overridable methods in constructors", Justification = "Should be fine in this case.")]
		internal SoftwareDownloadProgress(IList<ISoftwareDownloadNodeProgress> nodeProgress, int progressBasisPoints, ISoftwareDownloadStage stage)
		{
			// The input is in hundredths of a percent, and integer division truncates, so 9999
			// becomes 99%.
			this.ProgressPercentage = progressBasisPoints / 100;
			this.ProgressPartsPerTenThousand = progressBasisPoints;
			this.NodeProgress = nodeProgress;
			this.stage = stage;
		}

		/// <summary>
		/// Accumulate NodeProgress from previous status report.
		/// </summary>
		/// <remarks>
		/// Only one SoftwareDownloadProgress instance is created for each stage processed. When
		/// keeping track of software download progress status, you typically want to accumulate
		/// progress by adding nodes delivered in progress event args from the new stage to those
		/// already delivered in the prevous stage.
		/// </remarks>
		/// <param name="args">Other <see cref="SoftwareDownloadProgress"/> instance</param>
		/// <param name="restartNodeProgress">If true, only the nodes in args.NodeProgress will be added to this instance</param>
		/// <returns>sum of all NodeProgress</returns>
		public SoftwareDownloadProgress Accumulate(SoftwareDownloadProgress args, bool restartNodeProgress)
		{
			// Stays null only when both lists are null, and the result then has a null
			// NodeProgress.
			List<ISoftwareDownloadNodeProgress>? nodeProgress = null;
			if (this.NodeProgress != null || args.NodeProgress != null)
			{
				if (this.NodeProgress != null)
				{
					// With restart set, the earlier nodes are dropped and only the nodes from args
					// are kept. This copy also keeps this instance's list unchanged.
					nodeProgress = restartNodeProgress ? [] : [.. this.NodeProgress];

					if (args.NodeProgress != null)
					{
						foreach (var n in args.NodeProgress)
						{
							var updateNode = n;
							// Matches nodes by NodeId. A later node with the same id replaces the
							// earlier entry in place, so the order is kept.
							var existingNode = nodeProgress.FirstOrDefault(n => n.NodeId.Equals(updateNode.NodeId));
							if (existingNode == null)
							{
								nodeProgress.Add(n);
							}
							else
							{
								// Overwrite existing entry
								var idx = nodeProgress.IndexOf(existingNode);

								nodeProgress[idx] = n;
							}
						}
					}
				}
				else if (args.NodeProgress != null)
				{
					// Copies the incoming list so that the result does not share it with args.
					nodeProgress = new List<ISoftwareDownloadNodeProgress>(args.NodeProgress);
				}
			}

			// Progress and stage always come from the newer report. Only the node lists are
			// merged.
			return new SoftwareDownloadProgress(nodeProgress, args.ProgressPartsPerTenThousand, args.Stage);
		}

		/// <summary>
		/// Accumulate NodeProgress from previous status report.
		/// </summary>
		/// <remarks>
		/// Only one SoftwareDownloadProgress instance is created for each stage processed. When
		/// keeping track of software download progress status, you typically want to accumulate
		/// progress by adding nodes delivered in progress event args from the new stage
		/// </remarks>
		/// <param name="args">Other <see cref="SoftwareDownloadProgress"/> instance</param>
		/// <returns>sum of all NodeProgress</returns>
		public SoftwareDownloadProgress Accumulate(SoftwareDownloadProgress args)
		{
			return this.Accumulate(args, false);
		}

		public override bool Equals(object? obj)
		{
			if (obj is not SoftwareDownloadProgress other)
				return false;

			// Both lists null, or both equal element by element in order. The stage and the
			// progress must also match.
			return (this.NodeProgress == null ? other.NodeProgress == null : other.NodeProgress != null && this.NodeProgress.SequenceEqual(other.NodeProgress))
			  && Equals(this.stage, other.stage)
			  && this.ProgressPartsPerTenThousand == other.ProgressPartsPerTenThousand;
		}

		public override int GetHashCode()
		{
			// Hashes the list by reference, while Equals compares its contents. So two equal
			// instances with different list objects can get different hashes.
			return (this.NodeProgress != null ? this.NodeProgress.GetHashCode() : 0) +
				(this.stage != null ? this.stage.GetHashCode() : 0) +
				this.ProgressPartsPerTenThousand.GetHashCode();
		}
	}
}
