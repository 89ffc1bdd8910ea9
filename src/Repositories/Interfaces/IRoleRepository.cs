/*
 * Role storage, with a text search over roles.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IRoleRepository : IRepository<Role>
    {
        Task<List<Role>> SearchAsync(string text);
    }
}
