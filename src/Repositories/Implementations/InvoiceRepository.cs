/*
 * Reads the invoices of a contract, searches invoices by invoice number, contract number or
 * customer name, and produces the next invoice number.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class InvoiceRepository : BaseRepository<Invoice>, IInvoiceRepository
    {
        public InvoiceRepository(AppDatabase database) : base(database)
        {
        }

        public async Task<int> GetNewInvoiceNo()
        {
            // Next number is the highest number after the "FA-" prefix plus one: no invoices gives 1.
            return await _database.ExecuteScalarAsync<int>("SELECT COALESCE(MAX(CAST(SUBSTR(InvoiceNo, 4) AS SIGNED)), 0) FROM Invoices") + 1;

        }

        public Task<List<Invoice>> GetByContractAsync(string contractId)
        {
            return _database.ExecuteQueryAsync<Invoice>(@"
                SELECT * FROM Invoices
                WHERE Contract_ID = ?
            ", new object[] { contractId });
        }

        public Task<List<InvoiceList>> SearchAsync(string text)
        {
            // Blank text becomes '%%' and so matches every invoice. The INNER JOINs leave out any
            // invoice whose contract or customer row is missing.
            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<InvoiceList>(@"
                SELECT i.*, c.ContractNo, cu.FullName
                FROM Invoices i
                INNER JOIN Contracts c ON c.ID = i.Contract_ID
                INNER JOIN Customers cu ON cu.ID = c.Customer_ID
                WHERE i.InvoiceNo LIKE ?
                   OR cu.FullName LIKE ?
                   OR c.ContractNo LIKE ?
            ", new object[] { text, text, text });
        }
    }  
    
}
