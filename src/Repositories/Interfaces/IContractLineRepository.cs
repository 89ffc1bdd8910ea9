/*
 * Contract line storage with lookups by contract and by equipment, a ContractLineList view per
 * contract, a delete of all lines of a contract, an alert count and the rented inventory total.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IContractLineRepository : IRepository<ContractLine>
    {
        Task<List<ContractLineList>> GetByContractIdAsync(string id);
        Task<int> DeleteAllAsync(string contractId);
        Task<List<ContractLine>> SearchAsync(string text);
        Task<List<ContractLine>> GetByContractAsync(string contractId);
        Task<List<ContractLine>> GetByEquipmentAsync(string equipmentId);
        Task<int> GetLineAlertAsync();
        Task<double> GetRentedInventory();
    }
}
