/*
 * Extracts a user id from a token string.
 */
namespace ElvaRo.Infrastructure.Interfaces;

public interface IUserService
{
    string GetUserId(string token);
}
