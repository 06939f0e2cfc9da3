/*
 * Resolves a parameter filter expression into one filter over explicit parameter codes, by asking
 * an IParameterCodesSource for the codes that match the filter for a given vehicle. The
 * constructor only stores its inputs, and the work happens when the base task calls Query.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// Transforms the dog filters into parameter filters (simple and/or complex/expression)
  /// </summary>
  internal class TranslateToParameterCodeFilterTask : DataSourceObjectTask<FilterExpression<IParameterFilter>>
  {
    #region Fields

    private IParameterCodesSource source;
    private readonly FilterExpression<IParameterFilter> parameterFilter = null;
    private IVehicle vehicle;

    #endregion Fields

    #region Construction

    public TranslateToParameterCodeFilterTask(IParameterCodesSource source, FilterExpression<IParameterFilter> parameterFilter, IVehicle vehicle, int priority)
      : base(priority)
    {
      this.source = source;
      this.parameterFilter = parameterFilter;
      this.vehicle = vehicle;
    }

    #endregion Construction

    #region Overrides

    protected override string MeasurementName
    {
      get
      {
        return "TranslateToParameterCodeFilterTask";
      }
    }

    protected override void Query()
    {
      // Any exception from the source is neither caught nor wrapped here, so it leaves Query
      // unchanged.
      var parameterCodes = source.GetParameterCodes(parameterFilter, vehicle);
      // The codes become a single ParameterCodeFilter leaf, so the result carries no And, Or or
      // Not operators.
      result = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(parameterCodes));
    }

    #endregion Overrides
  }
}
