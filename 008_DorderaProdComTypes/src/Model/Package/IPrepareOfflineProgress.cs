/*
 * Progress report while an offline package is prepared for one chassis: current and total step
 * numbers, the current step name, current and overall progress integers, display texts, the
 * package state and an error object.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IPrepareOfflineProgress : IEquatable<IPrepareOfflineProgress>
    {
        public string Id { get; }

        public IChassisIdentifier ChassisIdentifier { get; }

        public int CurrentStepNumber { get; }

        public int TotalStepsNumber { get; }

        public string CurrentStepName { get; }

        public int CurrentProgress { get; }

        public int OverallProgress { get; }

        public IReadOnlyList<string> DisplayTexts { get; }

        public PackageState State { get; }

        public IProdComError Error { get; }
    }
}
