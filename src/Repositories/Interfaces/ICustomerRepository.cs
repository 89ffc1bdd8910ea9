/*
 * Customer storage with a text search and a lookup of customers by branch ID.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface ICustomerRepository : IRepository<Customer>
    {
        Task<List<Customer>> SearchAsync(string text);
        Task<List<Customer>> GetByBranchAsync(string branchId);
    }
}
