/*
 * Joins a parameter code to its parameter, PID and PPID structs and its Mid, Msw and Dst1 tuple.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IParameterBinding
{
    string ParameterCode { get; }

    IParameterStruct ParameterStruct { get; }

    IPidStruct PidStruct { get; }

    IPpidStruct PpidStruct { get; }

    IMidMswDst1Tuple MidMswDst1Tuple { get; }
}
