using AutoMapper;
using Dordera.ProdCom.Types.Model.Value;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using CoreEnumValue = ElvaRo.Core.ValueObjects.ValueAggregate.EnumValue;
using CoreStringValue = ElvaRo.Core.ValueObjects.ValueAggregate.StringValue;
using FaultReadoutType = Dordera.ProdCom.Types.Model.Fault.FaultReadoutType;
using IEnumValue = Dordera.ProdCom.Types.Model.Value.IEnumValue;
using IMatrixValue = Dordera.ProdCom.Types.Model.Value.IMatrixValue;
using IStringValue = Dordera.ProdCom.Types.Model.Value.IStringValue;
using IStructValue = Dordera.ProdCom.Types.Model.Value.IStructValue;

namespace ElvaRo.Facade.Services.Mapper;

/// <summary>
/// AutoMapper profile that maps facade types to ProdCom core domain types.
/// </summary>
/// <remarks>
/// <para>
/// The src-side types live in <c>Dordera.ProdCom.Types</c>. The dest-side
/// types live in <c>ProdCom.Core</c>.
/// </para>
/// </remarks>
internal partial class FacadeToCoreProfile : Profile
{
  /// <summary>
  /// Turns a fault readout selection into a status filter. All maps directly, and other selections
  /// are folded into filter flags.
  /// </summary>
  private static FaultStatusFilter ConvertFaultReaderFilter(FaultReadoutType src,
                                                            ResolutionContext ctx)
  {
    // All is matched as a whole value and reads every fault unfiltered. Because it returns early,
    // the sum below only sees partial combinations.
    if(src is FaultReadoutType.All)
    {
      return FaultStatusFilter.NoFilter;
    }

    int faults = 0;

    // Any other combination is rebuilt bit by bit: Active adds 1, Inactive 2, InactiveHealed 4 and
    // VerifiedOk 8, so Active | InactiveHealed becomes filter value 5. The cast at the end relies
    // on FaultStatusFilter using these same bit values.
    if(src.HasFlag(FaultReadoutType.Active))
    {
      faults++;
    }

    if(src.HasFlag(FaultReadoutType.Inactive))
    {
      faults += 2;
    }

    if(src.HasFlag(FaultReadoutType.InactiveHealed))
    {
      faults += 4;
    }

    if(src.HasFlag(FaultReadoutType.VerifiedOk))
    {
      faults += 8;
    }

    // No known flag was set, such as Unknown or bits no readout type defines, so there is nothing to filter on and the input is rejected.
    if(faults == 0)
    {
      throw new ArgumentOutOfRangeException(nameof(src), $"{src}");
    }

    return (FaultStatusFilter)faults;
  }

  /// <summary>
  /// Maps a facade-side <see cref="IValue"/> to a core-side value.
  /// </summary>
  private static Core.ValueObjects.ValueAggregate.IValue ConvertValue(IValue? src,
                                                                      Core.ValueObjects.ValueAggregate.IValue dest,
                                                                      ResolutionContext ctx)
  {
    // A null source keeps whatever dest already holds rather than clearing it.
    if(src is null)
    {
      return dest;
    }

    // Each kind of facade value is sent to its own core mapping. Arms are tried in order, so a
    // value that implements several of these interfaces takes the first matching arm. Any kind not
    // listed throws.
    return src switch
           {
             IStringValue s => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IStringValue>(s),
             IBoolValue b => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IBoolValue>(b),
             IEnumValue e => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IEnumValue>(e),
             IAxisValue ax => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IAxisValue>(ax),
             IArrayValue ar => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IArrayValue>(ar),
             IBitfieldValue bf => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IBitfieldValue>(bf),
             IMatrixValue mx => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IMatrixValue>(mx),
             ISByteValue sb => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.ISByteValue>(sb),
             IByteValue by => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IByteValue>(by),
             IShortValue sh => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IShortValue>(sh),
             IUShortValue us => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IUShortValue>(us),
             IIntegerValue it => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IIntegerValue>(it),
             IUIntegerValue ui => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IUIntegerValue>(ui),
             ILongValue l => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.ILongValue>(l),
             IULongValue ul => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IULongValue>(ul),
             IFloatValue fl => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IFloatValue>(fl),
             IDoubleValue d => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IDoubleValue>(d),
             IStructValue sv => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IStructValue>(sv),
             IBlobValue bv => ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IBlobValue>(bv),
             _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
           };
  }
}
