/*
 * Common data access for one entity type keyed by a string ID; GetByIdAsync may return null.
 */
namespace Melvador.Repositories
{
    public interface IRepository<T> where T : new()
    {
        Task<List<T>> GetAllAsync();
        Task<T?> GetByIdAsync(string id);
        Task<int> InsertAsync(T entity);
        Task<int> UpdateAsync(T entity);
        Task<int> DeleteAsync(T entity);
        Task<int> DeleteByIdAsync(string id);
        Task<int> GetCountAsync();
    }
}
