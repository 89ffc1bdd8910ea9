/*
 * Wraps the branch repository and forwards queries and updates unchanged. It adds two rules of its
 * own: each new branch gets a fresh GUID string as its ID, and deletion is refused while one
 * branch or fewer remains.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;
public class BranchService
{
    private readonly IBranchRepository _repo;

    public BranchService(IBranchRepository repo)
    {
        _repo = repo;
    }

    public Task<List<Branch>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }

    public Task<Branch> GetByIdAsync(string id)
        => _repo.GetByIdAsync(id);

    public Task<List<Branch>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<List<Branch>> GetActiveAsync()
        => _repo.GetActiveAsync();

    public Task AddAsync(Branch Branch)
    {

        // Any ID already set on the branch is overwritten, so callers cannot choose the key.
        Branch.ID = Guid.NewGuid().ToString();

        return _repo.InsertAsync(Branch);
    }

    public Task UpdateAsync(Branch Branch)
        => _repo.UpdateAsync(Branch);

    /// <summary>
    /// Returns the repository's delete result, or 0 when the branch is null or the repository count
    /// is 1 or less; with two branches stored, one deletion goes through and a second attempt
    /// returns 0.
    /// </summary>
    public async Task<int> DeleteAsync(Branch Branch)
    {
        if (Branch == null) return 0;

        var count=await _repo.GetCountAsync();

        if(count>1)
           return await _repo.DeleteAsync(Branch);

        return 0;
    }
}
