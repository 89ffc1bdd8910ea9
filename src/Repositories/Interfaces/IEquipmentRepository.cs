/*
 * Equipment storage with lookups by branch and by status, a text search that returns EquipmentList
 * rows, the top equipments and the available inventory total.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IEquipmentRepository : IRepository<Equipment>
    {
        Task<List<TopEquipments>> GetTopEquipments();
        Task<List<Equipment>> GetByBranchAsync(string branchId);
        Task<double> GetAvailableInventory();
        Task<List<EquipmentList>> SearchAsync(string text);
        Task<List<Equipment>> GetByStatusAsync(string status);
    }
}
