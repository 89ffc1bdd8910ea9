/*
 * Forwards contract-line queries, updates and deletes to the repository unchanged, with one rule
 * on insert: each new line gets a fresh GUID string as its ID, overwriting any value the caller
 * set. It also passes through two repository figures, GetLineAlertAsync and GetRentedInventory.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;
public class ContractLineService
{
    private readonly IContractLineRepository _repo;

    public ContractLineService(IContractLineRepository repo)
    {
        _repo = repo;
    }

    public Task<List<ContractLine>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }

    public Task<ContractLine> GetByIdAsync(string id)
    => _repo.GetByIdAsync(id);


    /// <summary>
    /// Returns ContractLineList rows for a contract ID, whereas GetByContractAsync returns full
    /// ContractLine objects for the same kind of key.
    /// </summary>
    public Task<List<ContractLineList>> GetByContractIdAsync(string id)
    => _repo.GetByContractIdAsync(id);

    public Task<List<ContractLine>> GetByContractAsync(string contractId)
        => _repo.GetByContractAsync(contractId);

    public Task<List<ContractLine>> GetByEquipmentAsync(string equipmentId)
        => _repo.GetByEquipmentAsync(equipmentId);

    public Task AddAsync(ContractLine line)
    {
        line.ID = Guid.NewGuid().ToString();
        return _repo.InsertAsync(line);
    }

    public Task<int> DeleteAllAsync(string contractId)
        => _repo.DeleteAllAsync(contractId);

    public Task UpdateAsync(ContractLine line)
        => _repo.UpdateAsync(line);

    public Task DeleteAsync(ContractLine line)
        => _repo.DeleteAsync(line);
    public Task<int> GetLineAlertAsync()=> _repo.GetLineAlertAsync();

    public Task<double> GetRentedInventory()
        => _repo.GetRentedInventory();
}
