/*
 * Supplies the generic read, write and count operations that each entity repository inherits,
 * working against whichever backend AppDatabase exposes. Reads go through
 * _database.ExecuteQueryAsync. Insert, update, delete and count use the SQLite connection when
 * SqliteDb is not null, and otherwise build MySQL commands by reflecting over T's public
 * properties. Table names come from SQLite's Table attribute, falling back to the type name.
 */
using Melvador.Data;
using Melvador.Repositories.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Melvador.Repositories.Implementations
{
    public class BaseRepository<T> : IRepository<T> where T : new()
    {
        protected readonly AppDatabase _database;

        /// <summary>
        /// Resolved on every access. For a class without a Table attribute the class name is used
        /// as is, so the table must have exactly that name.
        /// </summary>
        string TableName
        {
            get
            {
                var attr = typeof(T).GetCustomAttribute<SQLite.TableAttribute>();
                return attr == null ? typeof(T).Name : attr.Name;
            }
        }

        public BaseRepository(AppDatabase database)
        {
            _database = database;
        }

        public Task<List<T>> GetAllAsync()
        {
            string sql = "SELECT * FROM " + TableName;
            return _database.ExecuteQueryAsync<T>(sql);
        }

        /// <summary>
        /// Gives null when no row has that ID. Only the first match is returned if several rows
        /// share it.
        /// </summary>
        public async Task<T?> GetByIdAsync(string id)
        {
            string sql = "SELECT * FROM " + TableName + " WHERE ID = ?";

            return (await _database.ExecuteQueryAsync<T>(sql, new object[] { id })).FirstOrDefault();
        }

        public async Task<int> InsertAsync(T entity)
        {
            if (_database.SqliteDb != null)
            {
                return await _database.SqliteDb.InsertAsync(entity);
            }

            var props = typeof(T).GetProperties();

            // Every public property, including ID, becomes both a column and a named parameter, so
            // the table needs a column for each property name.
            string columns = string.Join(",", props.Select(p => p.Name));
            string values = string.Join(",", props.Select(p => "@" + p.Name));

            string sql =
                $"INSERT INTO {TableName} ({columns}) VALUES ({values})";

            using var cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, _database.MySqlDb);

            // A null property value is sent as DBNull, so the parameter is bound as SQL NULL.
            foreach (var p in props)
                cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(entity) ?? DBNull.Value);

            return await cmd.ExecuteNonQueryAsync();
        }

        public async Task<int> UpdateAsync(T entity)
        {
            if (_database.SqliteDb != null)
            {
                return await _database.SqliteDb.UpdateAsync(entity);
            }

            var props = typeof(T).GetProperties();

            // ID is left out of SET but is still bound below as @ID for the WHERE clause, so rows
            // are matched by ID and the key itself is never rewritten.
            string setPart = string.Join(",",
                props.Where(p => p.Name != "ID")
                     .Select(p => $"{p.Name}=@{p.Name}"));

            string sql =
                $"UPDATE {TableName} SET {setPart} WHERE ID=@ID";

            using var cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, _database.MySqlDb);

            foreach (var p in props)
                cmd.Parameters.AddWithValue("@" + p.Name,
                    p.GetValue(entity) ?? DBNull.Value);

            return await cmd.ExecuteNonQueryAsync();
        }

        public async Task<int> DeleteAsync(T entity)
        {
            var prop = typeof(T).GetProperty("ID");
            // An entity type without an ID property is not deleted, and the method reports 0 rows.
            if (prop == null) return 0;

            var id = prop.GetValue(entity)?.ToString();

            return await DeleteByIdAsync(id!);
        }

        /// <summary>
        /// Both branches return the number of rows the backend reports as deleted.
        /// </summary>
        public async Task<int> DeleteByIdAsync(string id)
        {
            if (_database.SqliteDb != null)
            {
                return await _database.SqliteDb.DeleteAsync<T>(id);
            }

            string sql = "DELETE FROM " + TableName + " WHERE ID=@id";

            using var cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, _database.MySqlDb);
            cmd.Parameters.AddWithValue("@id", id);

            return await cmd.ExecuteNonQueryAsync();
        }

        public async Task<int> GetCountAsync()
        {
            if (_database.SqliteDb != null)
            {
                return await _database.SqliteDb.Table<T>().CountAsync();
            }

            var sql = $"SELECT COUNT(*) FROM {TableName}";
            using var cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, _database.MySqlDb);

            // ExecuteScalarAsync returns COUNT(*) as an object, so Convert.ToInt32 turns it into
            // an int.
            return Convert.ToInt32(await cmd.ExecuteScalarAsync());

        }

    }
}
