/*
 * Console logging switch, on by default; only this assembly can construct it.
 */
namespace ElvaRo.ApciPlusWrapper.Options;

public class ConsoleLogOptions
{
    internal ConsoleLogOptions()
    {
    }

    public bool IsEnabled { get; set; } = true;
}
