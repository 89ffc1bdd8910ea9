/*
 * Forwards equipment queries and writes to the repository unchanged, except AddAsync, which
 * replaces the equipment's ID with a new GUID string before inserting. SearchAsync returns
 * EquipmentList rows while the other list queries return full Equipment objects.
 * GetAvailableInventory and GetTopEquipments pass repository figures straight through.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;

public class EquipmentService
{
    private readonly IEquipmentRepository _repo;

    public EquipmentService(IEquipmentRepository repo)
    {
        _repo = repo;
    }

    public Task<List<EquipmentList>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }


    public Task<Equipment> GetByIdAsync(string id)
   => _repo.GetByIdAsync(id);

    public Task<double> GetAvailableInventory()
      => _repo.GetAvailableInventory();

    public Task<List<Equipment>> GetAllAsync()
        => _repo.GetAllAsync();

    public Task<List<Equipment>> GetByBranchAsync(string branchId)
        => _repo.GetByBranchAsync(branchId);

    public Task<List<TopEquipments>> GetTopEquipments()
        => _repo.GetTopEquipments();


    public Task<List<Equipment>> GetByStatusAsync(string status)
        => _repo.GetByStatusAsync(status);

    public Task AddAsync(Equipment equipment)
    {
        equipment.ID = Guid.NewGuid().ToString();
        return _repo.InsertAsync(equipment);
    }

    public Task UpdateAsync(Equipment equipment)
        => _repo.UpdateAsync(equipment);

    public Task DeleteAsync(Equipment equipment)
        => _repo.DeleteAsync(equipment);

    /// <summary>
    /// Deletes by key without taking the entity, unlike DeleteAsync, which is handed the object
    /// itself.
    /// </summary>
    public Task DeleteByIdAsync(string id)
        => _repo.DeleteByIdAsync(id);
}
