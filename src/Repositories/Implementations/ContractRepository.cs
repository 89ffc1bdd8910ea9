/*
 * Queries the Contracts table for lists, counts and money totals, and hands out the next contract
 * number. The search and recent-contract lists join Customers to add the customer's full name. The
 * remaining-amount query subtracts payment transactions from the contract total. Status is
 * compared with the literal 'Active'.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class ContractRepository : BaseRepository<Contract>, IContractRepository
    {
        public ContractRepository(AppDatabase database) : base(database)
        {
        }


        /// <summary>
        /// Next number is the highest number after the "CN" prefix plus one: no contracts gives 1,
        /// CN41 gives 42, even once an earlier contract is deleted.
        /// </summary>
        public async Task<int> NewContractNo()
        {
            return await _database.ExecuteScalarAsync<int>("SELECT COALESCE(MAX(CAST(SUBSTR(ContractNo, 3) AS SIGNED)), 0) FROM Contracts") + 1;

        }
        public async Task<int> GetAllActive()
        {
            // LIKE without wildcards works here as an equality test on Status, so it counts the
            // same contracts as GetRentalsActiveAsync when the case matches.
            return await _database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM Contracts where Status Like 'Active' ");

        }

        /// <summary>
        /// Payments are filtered in the JOIN condition rather than in WHERE, so a contract with no
        /// payments still yields a row. For example, a total of 500 with payments of 200 and 100
        /// gives 200, and with no payments it gives 500.
        /// </summary>
        public async Task<double> GetRemainingAmount(string contractId)
        {
            return await _database.ExecuteScalarAsync<double>(@"
                SELECT 
                    IFNULL(c.TotalAmount,0) - IFNULL(SUM(t.Amount),0)
                FROM Contracts c
                LEFT JOIN Transactions t
                    ON t.Contract_ID = c.ID
                   AND t.Type = 'Payment'
                WHERE c.ID = ?
            ", new object[] { contractId });
        }

        public Task<List<Contract>> GetByCustomerAsync(string customerId)
        {
            return _database.ExecuteQueryAsync<Contract>(
                @"SELECT * FROM Contracts WHERE Customer_ID = ?",
                new object[] { customerId });
        }

        public Task<List<Contract>> GetByStatusAsync(string status)
        {
            return _database.ExecuteQueryAsync<Contract>(
                @"SELECT * FROM Contracts WHERE Status = ?",
                new object[] { status });
        }

        public Task<List<ContractList>> SearchAsync(string text)
        {
            // Blank text is not treated separately here. It becomes '%%', which matches every
            // contract that has a non-null value in any of the three searched columns.
            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<ContractList>(@"
                SELECT c.*, cu.FullName 
                FROM Contracts c
                LEFT JOIN Customers cu ON cu.ID = c.Customer_ID
                WHERE c.ContractNo LIKE ? 
                   OR c.Notes      LIKE ? 
                   OR cu.FullName  LIKE ?
                ORDER BY c.CreatedAt DESC
            ", new object[] { text, text, text });
        }

        public async Task<List<ContractList>> GetRecentContracts()
        {
            // Takes the three newest contracts by CreatedAt, with the customer name null when no
            // customer row matches.
            return await _database.ExecuteQueryAsync<ContractList>(@"
                SELECT c.*, cu.FullName 
                FROM Contracts c
                LEFT JOIN Customers cu ON cu.ID = c.Customer_ID
                  ORDER BY c.CreatedAt DESC Limit 3
            ");
        }

        public Task<int> GetRentalsActiveAsync()
        {
            return _database.ExecuteScalarAsync<int>(
                "SELECT COUNT(*) FROM Contracts WHERE Status = ?",
                new object[] { "Active" });
        }

        public Task<double> GetRentalsTotalAsync()
        {
            return _database.ExecuteScalarAsync<double>(
                "SELECT IFNULL(SUM(TotalAmount),0) FROM Contracts");
        }

        public Task<double> GetRentalsTotalDayAsync()
        {
            // date('now','localtime') gives today's local calendar date, so only contracts created
            // today are summed. IFNULL turns an empty result into 0.
            return _database.ExecuteScalarAsync<double>(@"
                SELECT IFNULL(SUM(TotalAmount),0)
                FROM Contracts
                WHERE date(CreatedAt) = date('now','localtime')
            ");
        }
    }
}
