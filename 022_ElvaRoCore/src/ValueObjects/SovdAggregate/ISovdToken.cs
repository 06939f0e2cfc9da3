/*
 * Describes an access token string with its expiry time, comparable with other tokens.
 */
namespace ElvaRo.Core.ValueObjects.SovdAggregate;

public interface ISovdToken : IEquatable<ISovdToken>
{
    string AccessToken { get; }
    DateTime ExpiresAt { get; }
}
