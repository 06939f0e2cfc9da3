namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Single is the default, zero, value of a new ProgressType.
/// </summary>
internal enum ProgressType
{
    Single,
    Composition
}
