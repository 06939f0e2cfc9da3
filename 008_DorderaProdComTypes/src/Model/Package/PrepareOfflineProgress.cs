#nullable enable
namespace Dordera.ProdCom.Types.Model.Package
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Error;
    using Dordera.ProdCom.Types.Model.Node;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the prepare offline progress response.
    /// </summary>
    public class PrepareOfflineProgress : ValueObjectBase<PrepareOfflineProgress, IPrepareOfflineProgress>, IPrepareOfflineProgress
    {
        /// <summary>
        ///     Session identifier
        /// </summary>
        public string Id { get; set; } = null!;

        /// <summary>
        ///     Chassis Identifier.
        /// </summary>
        [JsonConverter(typeof(ChassisIdentifierConverter))]
        public IChassisIdentifier ChassisIdentifier { get; set; } = null!;
        
        /// <summary>
        ///     The current step number
        /// </summary>
        public int CurrentStepNumber { get; set; }

        /// <summary>
        ///     The total number of steps
        /// </summary>
        public int TotalStepsNumber { get; set; }

        /// <summary>
        ///     The step name
        /// </summary>
        public string CurrentStepName { get; set; } = null!;

        /// <summary>
        ///     The current step progress information
        /// </summary>
        public int CurrentProgress { get; set; }

        /// <summary>
        ///     The overall progress
        /// </summary>
        public int OverallProgress { get; set; }

        /// <summary>
        ///     The list of information strings intended for display
        /// </summary>
        public IReadOnlyList<string> DisplayTexts { get; set; } = null!;

        /// <summary>
        ///     The current state of the prepare offline session
        /// </summary>
        public PackageState State { get; set; }

        /// <summary>
        /// Gets/sets information about the ProdCom Error, when failed.
        /// </summary>
        [JsonConverter(typeof(ProdComErrorConverter))]
        public IProdComError? Error { get; set; }
    }
}
