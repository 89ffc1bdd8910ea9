/*
 * Wraps the contract-line-return repository, and most members forward their argument and result
 * unchanged. AddAsync is the only member that alters data: it fills a missing ID with a new GUID
 * string and a missing return date with the local current time, then inserts.
 */
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;
public class ContractLineReturnService
{
    private readonly IContractLineReturnRepository _repo;

    public ContractLineReturnService(IContractLineReturnRepository repo)
    {
        _repo = repo;
    }

    public Task<List<ContractLineReturn>> SearchAsync(string text)
        => _repo.SearchAsync(text);

    public Task<ContractLineReturn> GetByIdAsync(string id)
          => _repo.GetByIdAsync(id);

    public Task<int> DeleteByIdAsync(string id)
        => _repo.DeleteByIdAsync(id);

    public Task<List<ContractLineReturn>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<List<ContractLineReturn>> GetByContractLineAsync(string contractLineId)
        => _repo.GetByContractLineAsync(contractLineId);

    public Task<List<ContractLineReturnList>> GetByContractIdAsync(string contractId)
        => _repo.GetByContractIdAsync(contractId);
    /// <summary>
    /// Takes a contract ID like GetByContractIdAsync above, but returns ContractLineInvoce rows
    /// instead of ContractLineReturnList rows.
    /// </summary>
    public Task<List<ContractLineInvoce>> GetByContractLineInvoceByIdAsync(string contractId)
        => _repo.GetByContractLineInvoceByIdAsync(contractId);

    public async Task AddAsync(ContractLineReturn returnLine)
    {
        // Unlike BranchService and ContractLineService, this keeps a caller-supplied ID and
        // replaces only a null or empty one.
        if (string.IsNullOrEmpty(returnLine.ID))
            returnLine.ID = Guid.NewGuid().ToString();

        // default here is DateTime.MinValue, meaning the caller left the date unset; DateTime.Now
        // is local time, not UTC.
        if (returnLine.ReturnDate == default)
            returnLine.ReturnDate = DateTime.Now;

        await _repo.InsertAsync(returnLine);
    }

    public Task UpdateAsync(ContractLineReturn returnLine)
        => _repo.UpdateAsync(returnLine);

    public Task DeleteAsync(ContractLineReturn returnLine)
        => _repo.DeleteAsync(returnLine);
}
