/*
 * Passes transaction queries and writes straight through to an injected repository, adding its own
 * logic in only two places: transaction numbers get a text prefix, and new transactions receive a
 * generated ID before insertion. The service keeps no state beyond the repository reference set by
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services
{
    public class TransactionService
    {
        private readonly ITransactionRepository _repo;
        public TransactionService(ITransactionRepository repo)
        {
            _repo = repo;
        }
        public async Task<int> GetCount()
        {
            return await _repo.GetCount();
        }
        public async Task<List<TransactionList>> SearchAsync(string text)
        {
            return await _repo.SearchAsync(text);
        }
        public async Task<double> GetTotalPaid()
        {
            return await _repo.GetTotalPaid();
        }
        public async Task<double> GetPaid(int day)
        {
            return await _repo.GetPaid(day);
        }
        public async Task<double> GetTotalDueAmount()
        {
            return await _repo.GetTotalDueAmount();
        }
        /// <summary>
        /// Builds the display number by prefixing the repository's integer with "NO-", so a result
        /// of 42 becomes "NO-42".
        /// </summary>
        public async Task<string> GetNewtxnNo()
        {
            int nextNumber = await _repo.GetNewtxnNo();
            return "NO-" + nextNumber;
        }
        public async Task DeleteByIdAsync(string id)
        {
            await _repo.DeleteByIdAsync(id);
        }
        public async Task<Melvador.Models.Transaction> GetByIdAsync(string id)
        {
            return await _repo.GetByIdAsync(id);
        }
        public async Task<double> GetTotalPaidByContractID(string id)
        {
            return await _repo.GetTotalPaidByContractID(id);
        }

        public async Task<List<Transaction>> GetByContractAsync(string contractId)
        {
            return await _repo.GetByContractAsync(contractId);
        }

        public async Task AddAsync(Transaction transaction)
        {
            // Any ID already on the transaction is overwritten with a fresh GUID string, so
            // callers cannot choose the key and the insert always receives a new one.
            transaction.ID = Guid.NewGuid().ToString();
            await _repo.InsertAsync(transaction);
        }

        public async Task UpdateAsync(Transaction transaction)
        {
            await _repo.UpdateAsync(transaction);
        }

        public async Task DeleteAsync(Transaction transaction)
        {
            await _repo.DeleteAsync(transaction);
        }
    }
}
