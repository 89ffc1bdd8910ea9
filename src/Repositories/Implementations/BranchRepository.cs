/*
 * Adds branch queries over the Branchs table: the active branches, and a text search on name or
 * phone. A blank search lists every branch by name.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class BranchRepository : BaseRepository<Branch>, IBranchRepository
    {
        public BranchRepository(AppDatabase database) : base(database)
        {
        }
        public Task<List<Branch>> GetActiveAsync()
        {
            const string sql =
                "SELECT * FROM Branchs WHERE IsActive = ?";

            return _database.ExecuteQueryAsync<Branch>(sql, new object[] { true });
        }

        public Task<List<Branch>> SearchAsync(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return _database.ExecuteQueryAsync<Branch>("SELECT * FROM Branchs ORDER BY Name");
            }

            // Wrapping the text in % makes LIKE match it anywhere in the value. The same pattern
            // is bound to both placeholders.
            text = "%" + text + "%";

            string sql =
                @"
            SELECT * FROM Branchs
            WHERE Name LIKE ? OR Phone LIKE ?
            ORDER BY Name";

            return _database.ExecuteQueryAsync<Branch>(sql,
                new object[] { text, text });
        }
    }
}
