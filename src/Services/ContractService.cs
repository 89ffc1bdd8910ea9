/*
 * Forwards contract queries and writes to the repository and adds formatting and timestamps on the
 * way. Contract numbers are the repository's next number with a "CN" prefix. AddAsync stamps
 * CreatedAt but assigns no ID, so the ID stays as the caller set it. Several members only pass
 * through dashboard figures such as active rentals and rental totals.
 */
using Melvador.Models;
using Melvador.Repositories;
using Melvador.Repositories.Interfaces;
using System.Collections.Generic;

namespace Melvador.Services;

public class ContractService
{
    private readonly IContractRepository _repo;

    public ContractService(IContractRepository repo)
    {
        _repo = repo;
    }

    public Task<List<ContractList>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }

    public Task<Contract> GetByIdAsync(string id)
    => _repo.GetByIdAsync(id);

    public Task<List<ContractList>> GetRecentContracts()
       => _repo.GetRecentContracts();

    /// <summary>
    /// Only prefixes whatever the repository returns: if it returns 42, the result is "CN42", and
    /// no zero padding is added here.
    /// </summary>
    public async Task<string> NewContractNo()
    {

        var nextNumber =await _repo.NewContractNo();
        return "CN" + nextNumber;


    }

    public Task<double> GetRemainingAmount(string Contract_ID)
        => _repo.GetRemainingAmount(Contract_ID);

    public Task<int> GetAllActive()
        => _repo.GetAllActive();

    public Task<List<Contract>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<List<Contract>> GetByCustomerAsync(string customerId)
        => _repo.GetByCustomerAsync(customerId);

    public Task<List<Contract>> GetByStatusAsync(string status)
        => _repo.GetByStatusAsync(status);

    public Task AddAsync(Contract contract)
    {
        // Overwrites any CreatedAt the caller set with the local current time.
        contract.CreatedAt = DateTime.Now;
        return _repo.InsertAsync(contract);
    }

    public Task UpdateAsync(Contract contract)
        => _repo.UpdateAsync(contract);

    public Task DeleteAsync(Contract contract)
        => _repo.DeleteAsync(contract);
    public Task DeleteByIdAsync(string id)
        => _repo.DeleteByIdAsync(id);

    public Task<int> GetRentalsActiveAsync()
        => _repo.GetRentalsActiveAsync();

    public Task<double> GetRentalsTotalAsync()
        => _repo.GetRentalsTotalAsync();

    public Task<double> GetRentalsTotalDayAsync()
        => _repo.GetRentalsTotalDayAsync();
}
