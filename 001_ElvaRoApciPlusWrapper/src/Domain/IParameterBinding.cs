/*
 * Binds a parameter code to its parameter, Pid and Ppid structs and its Mid/Msw/Dst1 tuple.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterBinding
    {
        ParameterStruct ParameterStruct { get; }
        PidStruct PidStruct { get; }
        PpidStruct PpidStruct { get; }
        MidMswDst1Tuple MidMswDst1Tuple { get; }
        string ParameterCode { get; }
    }
}
