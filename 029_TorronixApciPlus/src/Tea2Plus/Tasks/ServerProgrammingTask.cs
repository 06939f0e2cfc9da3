/*
 * Splits a download specification into a bootloader phase and a softwares phase, and runs them in
 * that order as one sequential task set. When both phases exist, a Cliff between them is given
 * EvaluateBootloaderPhase, which turns a failed bootloader result into this task's error.
 * currentPhase follows the phase that is running, and the progress and progress items of that
 * phase are reported. Overall progress is scaled in basis points, and each phase's share is
 * weighted by the estimated run time of each phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ServerProgrammingTask : SequentialTaskSet
{
	private readonly ProgrammingPhaseOneTask? bootloaderPhase;
	private readonly ProgrammingPhaseOneTask? softwaresPhase;
	private readonly ProgrammingPhaseOneTask firstPhase;
	private ProgrammingPhaseOneTask currentPhase;
	private long firstPhaseBasisPonts = 10000L;

	internal ServerProgrammingTask(Tea2PlusSoftwareDownloadRequest req, IDownloadSpecification specification)
		: base(req.Priority)
	{
		KeyValuePair<INode, ISoftwarePackage>[] bootloaderPackages = specification.Packages.Where((KeyValuePair<INode, ISoftwarePackage> p) => p.Value.Bootloader != null).ToArray();
		// Only one node may carry a bootloader; a second one throws before any phase is built.
		if (bootloaderPackages.Length > 1)
		{
			throw new InvalidOperationException("Specification must not contain more than one package with a bootloader.");
		}
		// NewTaskHandler keeps currentPhase on the running phase, so GetProgress and
		// PopProgressItems read from that phase.
		NewTaskEvent += NewTaskHandler;
		if (bootloaderPackages.Length != 0)
		{
			ProgrammingSpecification bootloaderSpecification = CreateNewSpecification();
			KeyValuePair<INode, ISoftwarePackage> bootloaderPackage = bootloaderPackages.Single();
			bootloaderSpecification.Packages.Add(bootloaderPackage.Key, bootloaderPackage.Value.Bootloader);
			bootloaderPhase = CreateTask(req, req.BootloaderSequenceControl, bootloaderSpecification, SoftwareDownloadPhase.Bootloader);
			Add(bootloaderPhase);
		}
		KeyValuePair<INode, ISoftwarePackage>[] softwarePackages = specification.Packages.Where((KeyValuePair<INode, ISoftwarePackage> p) => (p.Value.Softwares != null && p.Value.Softwares.Any()) || p.Value.SecondaryBootloader != null).ToArray();
		// A softwares phase is built when software or secondary-bootloader packages exist, or when
		// there is no bootloader phase. This gives the set at least one task, possibly with an
		// empty specification, so Tasks.First() below does not fail.
		if (softwarePackages.Length != 0 || bootloaderPackages.Length == 0)
		{
			ProgrammingSpecification softwaresSpecification = CreateNewSpecification();
			for (int i = 0; i < softwarePackages.Length; i++)
			{
				KeyValuePair<INode, ISoftwarePackage> softwarePackage = softwarePackages[i];
				softwaresSpecification.Packages.Add(softwarePackage.Key, softwarePackage.Value);
			}
			softwaresPhase = CreateTask(req, req.SequenceControl, softwaresSpecification, SoftwareDownloadPhase.Softwares);
			if (bootloaderPhase != null)
			{
				// Weighting is computed only when both phases exist; otherwise
				// firstPhaseBasisPonts stays 10000 and the single phase spans the whole range.
				EstimatePhaseTimes();
				Add(new Cliff<ProgrammingPhaseOneTask>(bootloaderPhase, EvaluateBootloaderPhase));
			}
			Add(softwaresPhase);
		}
		firstPhase = (ProgrammingPhaseOneTask)Tasks.First();
		currentPhase = firstPhase;
	}

	private void EstimatePhaseTimes()
	{
		uint bootloaderTimeMs = bootloaderPhase!.EstimateTimeMs();
		uint softwaresTimeMs = softwaresPhase!.EstimateTimeMs();
		if (bootloaderTimeMs + softwaresTimeMs > 0)
		{
			// Example: a 2000 ms bootloader and 6000 ms of softwares give 10000 * 2000 / 8000 =
			// 2500. When both estimates are zero, the value stays 10000.
			firstPhaseBasisPonts = 10000L * bootloaderTimeMs / (bootloaderTimeMs + softwaresTimeMs);
		}
	}

	private void EvaluateBootloaderPhase(ProgrammingPhaseOneTask bootloaderTask)
	{
		// SingleOrDefault expects at most one node result, which fits the single bootloader
		// package.
		SoftwareDownloadNodeResult softwareDownloadNodeResult = bootloaderTask.programmingStep?.GetResult()?.SingleOrDefault();
		if (softwareDownloadNodeResult != null)
		{
			if (softwareDownloadNodeResult.Error != null)
			{
				Set(softwareDownloadNodeResult.Error);
				return;
			}
		}
		else if (bootloaderTask.preProgrammingStep?.Exception != null)
		{
			Set(bootloaderTask.preProgrammingStep.Exception);
		}
		else
		{
			Set(new Exception("No bootloader programming result found."));
		}
		if (bootloaderTask.postProgrammingStep == null)
		{
			return;
		}
		// After the result checks, the first post-programming error is reported as well.
		List<Exception> postProgrammingErrors = bootloaderTask.postProgrammingStep.PostProgrammingErrors.ToList();
		if (postProgrammingErrors.Count != 0)
		{
			Set(postProgrammingErrors.First());
		}
	}

	private void NewTaskHandler(ITask task)
	{
		if (task is ProgrammingPhaseOneTask programmingPhaseOneTask)
		{
			currentPhase = programmingPhaseOneTask;
		}
	}

	private static ProgrammingSpecification CreateNewSpecification()
	{
		return new ProgrammingSpecification
		{
			Packages = new Dictionary<INode, IProgrammingPackage>()
		};
	}

	private static ProgrammingPhaseOneTask CreateTask(Tea2PlusSoftwareDownloadRequest req, ISequenceControl sequenceControl, ProgrammingSpecification programmingSpecification, SoftwareDownloadPhase phase)
	{
		return new ProgrammingPhaseOneTask(req, sequenceControl, programmingSpecification, phase);
	}

	public override Progress GetProgress()
	{
		Progress progress = currentPhase.GetProgress();
		// Details must hold a SoftwareDownloadStage, or the cast throws.
		SoftwareDownloadStage softwareDownloadStage = (SoftwareDownloadStage)progress.Details;
		// Example with firstPhaseBasisPonts = 2500 and a phase at 4000: in the first phase this
		// gives 2500 * 4000 / 10000 = 1000, and in the second phase it gives 2500 + 7500 * 4000 /
		// 10000 = 5500.
		long basisPoints = ((currentPhase == firstPhase) ? (firstPhaseBasisPonts * softwareDownloadStage.PhaseBasisPoints / 10000) : (firstPhaseBasisPonts + (10000 - firstPhaseBasisPonts) * softwareDownloadStage.PhaseBasisPoints / 10000));
		return new Progress(progress, (int)basisPoints);
	}

	internal SoftwareDownloadResults GetResult()
	{
		// A phase that was never built gives null in its slot.
		return new SoftwareDownloadResults(bootloaderPhase?.GetResult(), softwaresPhase?.GetResult());
	}

	public override object? PopProgressItems()
	{
		return currentPhase.PopProgressItems();
	}
}
