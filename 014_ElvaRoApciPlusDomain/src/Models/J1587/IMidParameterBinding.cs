/*
 * Binds a parameter code to a MID number, with its address, area number and display condition.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IMidParameterBinding
{
    byte MidNumber { get; }

    string ParameterCode { get; }

    int Address { get; }

    byte AreaNumber { get; }

    string DisplayCondition { get; }
}
