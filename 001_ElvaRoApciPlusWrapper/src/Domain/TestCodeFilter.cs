namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Selects on-vehicle tests by code, for the main software with the given part number.
/// </summary>
public class TestCodeFilter : ITestCodeFilter
{
    public IReadOnlyList<string> OvtCodes { get; set; }

    public string MswPartnumber { get; set; }
}
