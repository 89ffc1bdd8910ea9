/*
 * Looks up users through the inherited database handle: one match on username and password
 * together, and a search by name.
 */
using System;
using System.Collections.Generic;
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations;
public class UserRepository : BaseRepository<User>, IUserRepository
{
    public UserRepository(AppDatabase database) : base(database)
    {
    }

    public async Task<User?> GetByUserNameAndPasswordAsync(string userName, string password)
    {
        List<User> results = await _database.ExecuteQueryAsync<User>(@"
                SELECT * FROM Users
                WHERE Username = ? AND Password = ?
                LIMIT 1
            ",userName, password);
        // No matching row yields null rather than an exception.
        return results.Count > 0 ? results[0] : null;
    }
    public Task<List<User>> SearchAsync(string text)
    {
        // Blank or whitespace input lists every user by name instead of filtering; other text is
        // wrapped in % to match anywhere in the name.
        if (string.IsNullOrWhiteSpace(text))
            return _database.ExecuteQueryAsync<User>("SELECT * FROM Users ORDER BY Name");

        text = "%" + text + "%";

        return _database.ExecuteQueryAsync<User>(@"
                SELECT * FROM Users
                WHERE Name LIKE ?
                ORDER BY Name
            ", text);
    }


}
