/*
 * Empty internal class, excluded from code coverage, with StyleCop's single-type-per-file rule
 * suppressed.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Handlers.Iso15031.ApplicationLayer.LocalHandler;

[ExcludeFromCodeCoverage]
[SuppressMessage(
    "StyleCop.CSharp.MaintainabilityRules",
    "SA1402:FileMayOnlyContainASingleType",
    Justification = "To force DoNotModify tags to be in place.")]
internal class NamespaceDoc
{
}
