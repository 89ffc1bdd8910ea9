/*
 * Contract storage plus numbering and dashboard figures: the next contract number, active counts,
 * the remaining amount per contract, rental totals, and ContractList rows for search and for the
 * recent list.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IContractRepository : IRepository<Contract>
    {
        Task<int> NewContractNo();
        Task<int> GetAllActive();
        Task<double> GetRemainingAmount(string contractId);
        Task<List<Contract>> GetByCustomerAsync(string customerId);
        Task<List<Contract>> GetByStatusAsync(string status);
        Task<List<ContractList>> SearchAsync(string text);
        Task<List<ContractList>> GetRecentContracts();
        Task<int> GetRentalsActiveAsync();
        Task<double> GetRentalsTotalAsync();
        Task<double> GetRentalsTotalDayAsync();
    }
}
