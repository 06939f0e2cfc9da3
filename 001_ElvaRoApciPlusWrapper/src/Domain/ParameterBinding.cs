/*
 * Holds the parameter, PidStruct and PpidStruct values, a Mid/Msw/Dst1 tuple and an optional
 * parameter code for one binding.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterBinding : IParameterBinding
{
    public ParameterStruct ParameterStruct { get; set; }

    public PidStruct PidStruct { get; set; }

    public PpidStruct PpidStruct { get; set; }

    public MidMswDst1Tuple MidMswDst1Tuple { get; set; }

    public string? ParameterCode { get; set; }
}
