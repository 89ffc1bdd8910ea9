/*
 * Branch storage with queries for active branches and a text search.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IBranchRepository : IRepository<Branch>
    {
        Task<List<Branch>> GetActiveAsync();
        Task<List<Branch>> SearchAsync(string text);
    }
}
