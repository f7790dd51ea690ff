/*
 * Async contract that caches Player entities by id, issues tokens tied to a player id and backend
 * id, and maps a token back to its player id.
 */
using MS.Data.Entity;
using System.Threading.Tasks;

namespace MS.Data.Caching
{
    public interface ICacher
    {
        Task Put(Player player);
        Task<Player> Get(int playerId);
        Task<string> CreateToken(int playerId, int backendId);
        Task<int> GetPlayerId(string token);
        Task RemoveFromCache(int playerId);
        Task<string> GetAuthToken();
        Task<bool> ValidateAuthToken(string token);
    }
}
