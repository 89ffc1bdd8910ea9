/*
 * Forwards invoice queries, updates and deletes to the repository, and adds numbering and
 * timestamps on the way in. New invoices get a fresh GUID string ID and a local CreatedAt, and
 * both overwrite caller values.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services;

public class InvoiceService
{
    private readonly IInvoiceRepository _repo;

    public InvoiceService(IInvoiceRepository repo)
    {
        _repo = repo;
    }

    public async Task<string> GetNewInvoiceNo()
    {

        var nextNumber = await _repo.GetNewInvoiceNo();
        // If the repository returns 7, the invoice number is "FA-7"; any padding must come from
        // the repository.
        return "FA-" + nextNumber;


    }
    public Task<List<InvoiceList>> SearchAsync(string text)
    {
        return _repo.SearchAsync(text);
    }

    public Task<Invoice> GetByIdAsync(string id)
       => _repo.GetByIdAsync(id);

    public Task<List<Invoice>> GetByContractAsync(string contractId)
        => _repo.GetByContractAsync(contractId);


    public Task AddAsync(Invoice invoice)
    {
        invoice.ID = Guid.NewGuid().ToString();
        invoice.CreatedAt = DateTime.Now;
        return _repo.InsertAsync(invoice);
    }

    public Task UpdateAsync(Invoice invoice)
        => _repo.UpdateAsync(invoice);

    public Task DeleteAsync(Invoice invoice)
        => _repo.DeleteAsync(invoice);

    public Task DeleteByIdAsync(string id)
        => _repo.DeleteByIdAsync(id);



}
