/*
 * Searches customers by name, email or phone, and lists the customers of one branch. A blank
 * search returns all customers ordered by full name.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class CustomerRepository : BaseRepository<Customer>, ICustomerRepository
    {
        public CustomerRepository(AppDatabase database) : base(database)
        {
        }


        public Task<List<Customer>> SearchAsync(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return _database.ExecuteQueryAsync<Customer>("SELECT * FROM Customers ORDER BY FullName");

            text = "%" + text + "%";

            // Columns are lowercased before LIKE while the pattern is bound as given. IFNULL makes
            // a missing email or phone an empty string instead of null, so such rows can still
            // match on the other columns.
            return _database.ExecuteQueryAsync<Customer>(@"
                SELECT * FROM Customers
                WHERE LOWER(FullName) LIKE ? 
                   OR LOWER(IFNULL(Email,'')) LIKE ? 
                   OR LOWER(IFNULL(Phone,'')) LIKE ?
                ORDER BY FullName
            ", new object[] { text, text, text });
        }

        public Task<List<Customer>> GetByBranchAsync(string branchId)
        {
            return _database.ExecuteQueryAsync<Customer>(
                "SELECT * FROM Customers WHERE Branch_ID = ?",
                new object[] { branchId });
        }
    }
}
