/*
 * Sovd access token with its expiry time, where AccessToken stays null until it is assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.SovdAggregate;

public class SovdToken : ValueObjectBase<SovdToken, ISovdToken>, ISovdToken
{
    public string AccessToken { get; set; } = default!;

    public DateTime ExpiresAt { get; set; }
}
