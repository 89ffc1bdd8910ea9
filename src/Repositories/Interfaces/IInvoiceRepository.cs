/*
 * Invoice storage with the next invoice number, a per-contract lookup and an InvoiceList text
 * search.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IInvoiceRepository : IRepository<Invoice>
    {
        Task<int> GetNewInvoiceNo();
        Task<List<Invoice>> GetByContractAsync(string contractId);
        Task<List<InvoiceList>> SearchAsync(string text);
    }
}
