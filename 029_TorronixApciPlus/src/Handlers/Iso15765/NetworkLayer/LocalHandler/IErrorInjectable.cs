/*
 * Settings for injecting network-layer errors: whether injection is enabled, its kind, the index
 * after which to inject, and how many times.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    public enum ErrorInjectionType
    {
        Skip,
        Break,
        SkipCount,
        BreakCount
    }

    public interface IErrorInjectable
    {
        bool EnableErrorInjection { get; set; }

        ErrorInjectionType ErrorInjectionType { get; set; }

        int InjectAfterIndex { get; set; }

        int NumberOfInjections { get; set; }
    }
}
