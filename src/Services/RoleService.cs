/*
 * Forwards role queries and updates to the repository. AddAsync assigns a new GUID string ID,
 * overwriting any caller value, and DeleteAsync refuses to remove the last role.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;
public class RoleService
{
    private readonly IRoleRepository _repo;

    public RoleService(IRoleRepository repo)
    {
        _repo = repo;
    }

    public Task<List<Role>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<List<Role>> SearchAsync(string text)
    { 
        return _repo.SearchAsync(text);
    }

    public Task<Role> GetByIdAsync(string id)
        => _repo.GetByIdAsync(id);

    public Task AddAsync(Role Role)
    {

        Role.ID = Guid.NewGuid().ToString();

        return _repo.InsertAsync(Role);
    }

    public Task UpdateAsync(Role Role)
        => _repo.UpdateAsync(Role);

    /// <summary>
    /// Returns 0 without deleting when the role is null or the repository count is 1 or less, so
    /// the last remaining role cannot be removed through this method; otherwise returns the
    /// repository's result.
    /// </summary>
    public async Task<int> DeleteAsync(Role Role)
    {
        if (Role == null) return 0;

        var count = await _repo.GetCountAsync();

        if (count > 1)
            return await _repo.DeleteAsync(Role);
        
        return 0;
    }
}
