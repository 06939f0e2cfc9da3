namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Pairs an app-side object (Wrapper) with its hardware-layer counterpart (Wrapped).
/// </summary>
internal interface IWrapper<out TWrapper, out TWrapped> : IDisposable
{
    TWrapper Wrapper { get; }

    TWrapped Wrapped { get; }
}
