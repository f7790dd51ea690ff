/*
 * Synchronous token contract: create, validate and delete tokens per TokenType, and map a session
 * token back to its player id.
 */
using MS.Data.Entity;

namespace MS.Data
{
    public interface ITokenManager
    {
        string CreateToken(TokenType type, int playerId, int backendId);

        bool IsTokenValid(TokenType type, int playerId, string token);

        void DeleteToken(TokenType type, string token);

        int GetPlayerId(string sessionToken);

        bool IsSessionTokenValid(string token);
    }
}
