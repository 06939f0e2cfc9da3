namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it separates internal authentication from other IAuthService uses.
/// </summary>
public interface IInternalAuthService : IAuthService
{
}
