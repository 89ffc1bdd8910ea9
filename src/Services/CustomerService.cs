/*
 * Forwards customer lookups, updates, deletes and the count straight to the repository. AddAsync
 * is the one step that changes data: it replaces the customer's ID with a new GUID string before
 * insertion, so any ID the caller set is discarded.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;
public class CustomerService
{
    private readonly ICustomerRepository _repo;

    public CustomerService(ICustomerRepository repo)
    {
        _repo = repo;
    }

    public Task<List<Customer>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }

    public Task<List<Customer>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<Customer> GetByIdAsync(string id)
        => _repo.GetByIdAsync(id);

    public Task<List<Customer>> GetByBranchAsync(string branchId)
        => _repo.GetByBranchAsync(branchId);

    public Task AddAsync(Customer customer)
    {

        // Guid.ToString() with no format gives the 36-character hyphenated form.
        customer.ID = Guid.NewGuid().ToString();

        return _repo.InsertAsync(customer);
    }

    public Task UpdateAsync(Customer customer)
        => _repo.UpdateAsync(customer);

    public Task DeleteAsync(Customer customer)
        => _repo.DeleteAsync(customer);
    public Task<int> GetCountAsync()
        => _repo.GetCountAsync();
}
