/*
 * Groups the ISO 14229 data that a node information response carries for its nodes. It holds
 * lookup lists for physical dimensions, units, enums and formulas, assembly and hardware details,
 * and parameter and routine metadata with their bindings. Instances must also be comparable
 * through IEquatable.
 */
using ProdComOnline.Types.Domain.Hardware;
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Routine;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.Features.NodeInformation
{
    public interface IIso14229Information : IEquatable<IIso14229Information>
    {
        IReadOnlyList<IPhysicalDimension> PhysicalDimensions { get; }
        IReadOnlyList<IUnit> Units { get; }
        IReadOnlyList<EnumType> Enums { get; }
        IReadOnlyList<FormulaSpecType> Formulas { get; }
        IReadOnlyList<IAssemblyInformation> AssemblyInformations { get; }
        IReadOnlyList<IHardwareInformation> HardwareInformations { get; }
        /// <summary>
        /// Primary bootloader entries reuse the hardware information shape but are kept apart from
        /// HardwareInformations.
        /// </summary>
        IReadOnlyList<IHardwareInformation> PrimaryBootloaderInformations { get; }
        IReadOnlyList<IIso14229ParameterBinding> ParameterBindings { get; }
        IReadOnlyList<IParameterMetadata> ParameterMetadatas { get; }
        /// <summary>
        /// Parameter relations come as one result object rather than as a list.
        /// </summary>
        IRelationsResult Relations { get; }
        IReadOnlyList<IMainSoftwareSecurityData> SecurityData { get; }
        IReadOnlyList<IRoutineMetadata> RoutineMetadatas { get; }
        IReadOnlyList<IRoutineBinding> RoutineBindings { get; }
    }
}
