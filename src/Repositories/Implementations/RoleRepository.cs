/*
 * Searches roles by name, matching the text anywhere in it. A blank search lists all roles ordered
 * by name.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class RoleRepository : BaseRepository<Role>, IRoleRepository
    {
        public RoleRepository(AppDatabase database) : base(database)
        {
        }

        public Task<List<Role>> SearchAsync(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return _database.ExecuteQueryAsync<Role>("SELECT * FROM Roles ORDER BY Name");

            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<Role>(@"
                SELECT * FROM Roles
                WHERE Name LIKE ?
                ORDER BY Name
            ", new object[] { text });
        }
    }
}
