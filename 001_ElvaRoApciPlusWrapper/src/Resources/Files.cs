/*
 * Reads an embedded text resource as UTF-8 on first access and keeps the text for all later reads.
 */
using System.Reflection;
using System.Text;

namespace ElvaRo.ApciPlusWrapper.Resources;


internal static class Files
{
    private static readonly Assembly Assembly = typeof(Files).Assembly;
    private static readonly IReadOnlyList<string> ResourceNames = Assembly.GetManifestResourceNames();

    /// <summary>
    /// Lazy runs the read at most once; if it throws, later accesses rethrow the same exception.
    /// </summary>
    private static readonly Lazy<string> LazyApciPlusLog4Net = new(() => GetResource("ApciPlus.Log4Net.xml"));
    public static string ApciPlusLog4Net => LazyApciPlusLog4Net.Value;

    private static string GetResource(string resourceName)
    {
        // Suffix match ignoring case lets a short file name find the full manifest name; the first
        // match wins.
        var completeResourceName = ResourceNames.FirstOrDefault(rn => rn.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));
        
        if (completeResourceName == null)
        {
            throw new FileNotFoundException("Could not load embedded resource.", resourceName);
        }
        
        using var stream = Assembly.GetManifestResourceStream(completeResourceName);
        using var sr = new StreamReader(stream, Encoding.UTF8);
        return sr.ReadToEnd();
    }
}
