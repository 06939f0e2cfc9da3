/*
 * Access token with its expiry time, as an immutable positional record.
 */
namespace ElvaRo.Infrastructure.Domain.SovdOperations;

public record SovdTokenResponse(string AccessToken, DateTime ExpiresAt);
