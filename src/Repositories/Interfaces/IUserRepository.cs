/*
 * User storage with a lookup by username and password, which may return null, and a text search.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IUserRepository : IRepository<User>
    {
        Task<User?> GetByUserNameAndPasswordAsync(string userName, string password);
        Task<List<User>> SearchAsync(string text);
    }
}
