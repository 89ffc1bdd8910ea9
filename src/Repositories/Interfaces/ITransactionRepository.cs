/*
 * Transaction storage with payment figures: a count, total paid, paid for a day count (the
 * dashboard passes 30 and 7), total due, paid per contract, the next number and a search.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface ITransactionRepository : IRepository<Transaction>
    {
        Task<int> GetCount();
        Task<double> GetTotalPaid();
        Task<double> GetPaid(int day);
        Task<double> GetTotalDueAmount();
        Task<List<Transaction>> GetByContractAsync(string contractId);
        Task<List<TransactionList>> SearchAsync(string text);
        Task<int> GetNewtxnNo();
        Task<double> GetTotalPaidByContractID(string id);
    }
}
