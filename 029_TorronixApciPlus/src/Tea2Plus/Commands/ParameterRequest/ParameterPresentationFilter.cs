using System.Text;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

/// <summary>
/// Used when selecting parameters to specify presentations.
/// </summary>
public class ParameterPresentationFilter : ITea2PlusParameterFilter
{
	/// <summary>
	/// The presentations to return.
	/// </summary>
    public List<ParameterPresentation> Presentations { get; } = new List<ParameterPresentation>();

	/// <summary>
	/// Selects parameters based on their presentation.
	/// </summary>
	/// <param name="presentations">The presentations.</param>
    public ParameterPresentationFilter(IEnumerable<ParameterPresentation> presentations)
    {
        Presentations.AddRange(presentations);
    }

    /// <summary>
    /// Explicit ICloneable member that forwards to the typed Clone.
    /// </summary>
    object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copy the filter.
    /// </summary>
    /// <returns> Clone of filter. </returns>
    public ParameterPresentationFilter Clone()
    {
        // Each presentation is cloned, so changing the copy's entries leaves this filter
        // untouched.
        return new ParameterPresentationFilter(Presentations.Select(x => x.Clone()).ToArray());
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        int i = 0;
        StringBuilder sb = new StringBuilder();
        bool addBrackets = Presentations.Count > 1;

        foreach (ParameterPresentation presentation in Presentations)
        {
            if (i++ > 0) { sb.Append(" OR "); }
            string pp = presentation.ToString();
            if (addBrackets && pp.Contains(',')) { sb.Append($"[{pp}]"); }
            else { sb.Append(pp); }
        }

        // Presentations are joined with " OR "; when there is more than one, any presentation
        // whose text holds a comma is bracketed so its commas are not read as separators. Example:
        // two entries "A,B" and "C" give "ParameterPresentationFilter([A,B] OR C)".
        return $"{GetType().Name}({sb})";
    }
}
