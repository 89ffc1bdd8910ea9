/*
 * Storage for returns against contract lines, looked up by line or by contract; the contract
 * lookups yield ContractLineReturnList or ContractLineInvoce rows.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IContractLineReturnRepository : IRepository<ContractLineReturn>
    {
        Task<List<ContractLineReturn>> SearchAsync(string text);
        Task<List<ContractLineReturn>> GetByContractLineAsync(string contractLineId);
        Task<List<ContractLineReturnList>> GetByContractIdAsync(string contractId);
        Task<List<ContractLineInvoce>> GetByContractLineInvoceByIdAsync(string contractId);
    }
}
