/*
 * Opens one store at startup, creates each table in Tables on it, then seeds an admin, a branch
 * and a guest customer if it has no users. Callers run SQL through the three Execute methods. With
 * SQLite these calls go to sqlite-net. With MySQL they go over the single MySqlConnection, one at
 * a time under _mySqlLock. MySQL rows are mapped onto T by matching column names to writable
 * properties, and each value passes through ConvertTo. MySQL tables and inserts are both built
 * from each model's public properties, so the two stay in step.
 */
using System.Globalization;
using System.Reflection;
using Melvador.Models;
using Melvador.Repositories.Implementations;
using MySql.Data.MySqlClient;
using SQLite;

namespace Melvador.Data
{
    /// <summary>
    /// The app's one store, opened in the constructor: the MySQL server whose connection string is
    /// saved in Preferences under MySqlConnectionKey, else a SQLite file in the app data folder.
    /// Exactly one of SqliteDb and MySqlDb is set. Both run the repositories' SQL with ? placeholders.
    /// </summary>
    public class AppDatabase
    {
        /// <summary>
        /// A non-blank value under this key selects MySQL; a missing or blank value falls back to
        /// SQLite.
        /// </summary>
        public const string MySqlConnectionKey = "MySqlConnectionString";
        /// <summary>
        /// Fixed IDs give the seeded branch and guest customer known keys; the guest customer's
        /// Branch_ID is this default branch.
        /// </summary>
        public const string DefaultBranchId = "7D98761A-D9E7-4D07-8FBC-6131A1E89635";
        public const string GuestCustomerId = "7D98761A-D9E7-4D07-8FBC-6131A1E88523";

        /// <summary>
        /// Each type here gets a table when the store opens; the seed step needs the Role, User,
        /// Branch and Customer tables to be among them.
        /// </summary>
        static readonly Type[] Tables =
        {
            typeof(Branch), typeof(Customer), typeof(Equipment), typeof(Contract), typeof(ContractLine),
            typeof(ContractLineReturn), typeof(Transaction), typeof(Invoice), typeof(Role), typeof(User)
        };

        /// <summary>
        /// Lets only one MySQL command run at a time, because every command shares MySqlDb and one
        /// MySQL connection cannot serve overlapping commands or open readers.
        /// </summary>
        readonly SemaphoreSlim _mySqlLock = new(1, 1);

        public SQLiteAsyncConnection SqliteDb { get; }
        public MySqlConnection MySqlDb { get; }

        public AppDatabase()
        {
            var mySql = Preferences.Get(MySqlConnectionKey, "");
            if (string.IsNullOrWhiteSpace(mySql))
            {
                // Dates are kept as text in the form the repositories' SQL compares and date()s.
                SqliteDb = new SQLiteAsyncConnection(new SQLiteConnectionString(
                    Path.Combine(FileSystem.AppDataDirectory, "melvador.db3"),
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                    storeDateTimeAsTicks: false, dateTimeStringFormat: "yyyy-MM-dd HH:mm:ss"));
                // Table creation runs synchronously in the constructor, holding the connection's
                // lock so no async call uses the connection meanwhile.
                var connection = SqliteDb.GetConnection();
                using (connection.Lock())
                    foreach (var table in Tables)
                        connection.CreateTable(table);
            }
            else
            {
                // The connection opens at once: an unreachable server or a bad string throws out
                // of the constructor, and no SQLite fallback is tried.
                MySqlDb = new MySqlConnection(mySql);
                MySqlDb.Open();
                foreach (var table in Tables)
                    Command(CreateTableSql(table)).ExecuteNonQuery();
            }
            // Runs only after the tables exist, since it counts and inserts rows.
            SeedWhenEmpty();
        }

        public async Task<List<T>> ExecuteQueryAsync<T>(string sql, params object[] args) where T : new()
        {
            if (SqliteDb != null)
                return await SqliteDb.QueryAsync<T>(sql, args);

            await _mySqlLock.WaitAsync();
            try
            {
                // The reader is disposed at the end of the try block, before the finally releases
                // the lock.
                using var reader = (MySqlDataReader)await Command(sql, args).ExecuteReaderAsync();
                // Computed once per query: properties with no matching column keep their defaults,
                // and columns with no matching property are skipped.
                var properties = typeof(T).GetProperties().Where(p => p.CanWrite && reader.HasColumn(p.Name)).ToList();
                var rows = new List<T>();
                while (await reader.ReadAsync())
                {
                    var row = new T();
                    foreach (var property in properties)
                        property.SetValue(row, ConvertTo(reader[property.Name], property.PropertyType));
                    rows.Add(row);
                }
                return rows;
            }
            finally
            {
                _mySqlLock.Release();
            }
        }

        /// <summary>
        /// With no row or a NULL result, ConvertTo returns T's default, so a SUM over no rows gives
        /// 0.0 for double; MySQL's long COUNT(*) of 5 becomes int 5.
        /// </summary>
        public async Task<T> ExecuteScalarAsync<T>(string sql, params object[] args)
        {
            if (SqliteDb != null)
                return await SqliteDb.ExecuteScalarAsync<T>(sql, args);

            await _mySqlLock.WaitAsync();
            try
            {
                return (T)ConvertTo(await Command(sql, args).ExecuteScalarAsync(), typeof(T));
            }
            finally
            {
                _mySqlLock.Release();
            }
        }

        public async Task<int> ExecuteNonQueryAsync(string sql, params object[] args)
        {
            if (SqliteDb != null)
                return await SqliteDb.ExecuteAsync(sql, args);

            await _mySqlLock.WaitAsync();
            try
            {
                return await Command(sql, args).ExecuteNonQueryAsync();
            }
            finally
            {
                _mySqlLock.Release();
            }
        }

        /// <summary>
        /// Parameters are added in the order of args, the order of the ? placeholders in the SQL; a
        /// null arg is sent as DBNull.
        /// </summary>
        MySqlCommand Command(string sql, params object[] args)
        {
            var command = new MySqlCommand(sql, MySqlDb);
            foreach (var arg in args)
                command.Parameters.Add(new MySqlParameter { Value = arg ?? DBNull.Value });
            return command;
        }

        /// <summary>
        /// NULL maps to the type's default: 0, false, or null for reference and nullable types.
        /// Nullable targets are then unwrapped. Text dates in the stored yyyy-MM-dd HH:mm:ss form
        /// parse in the invariant culture. Anything else goes through Convert.ChangeType, e.g.
        /// decimal 12.5 becomes double 12.5.
        /// </summary>
        static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(DateTime))
                return value is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : Convert.ToDateTime(value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses the [Table] name when set, else the class name; CreateTableSql and Insert share it,
        /// so both reach the same table.
        /// </summary>
        static string TableName(Type type) => type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name;

        static string CreateTableSql(Type type)
        {
            // Every public property becomes a column, and ID becomes the string primary key. For
            // example, ID, Name and IsActive give "ID VARCHAR(64) PRIMARY KEY, Name TEXT, IsActive
            // TINYINT(1)". IF NOT EXISTS leaves an existing table unchanged, so a newly added
            // property gets no column.
            var columns = type.GetProperties().Select(p => p.Name + " " + (p.Name == "ID" ? "VARCHAR(64) PRIMARY KEY" : ColumnType(p.PropertyType)));
            return $"CREATE TABLE IF NOT EXISTS {TableName(type)} ({string.Join(", ", columns)})";
        }

        /// <summary>
        /// Only these six property types map; any other type, such as int?, decimal or an enum,
        /// throws with the type's name and stops the MySQL store from opening.
        /// </summary>
        static string ColumnType(Type type) =>
            type == typeof(string) ? "TEXT"
            : type == typeof(double) ? "DOUBLE"
            : type == typeof(int) ? "INT"
            : type == typeof(bool) ? "TINYINT(1)"
            : type == typeof(DateTime) ? "DATETIME"
            : type == typeof(byte[]) ? "LONGBLOB"
            : throw new NotSupportedException(type.Name);

        /// <summary>
        /// A new store gets the rows the app takes for granted: the admin user (admin/admin) with a
        /// role holding every permission, the default branch and the guest customer.
        /// </summary>
        void SeedWhenEmpty()
        {
            // Blocks on the task because it runs from the constructor. Any user at all skips the
            // whole seed, even when the branch or guest rows are absent.
            if (ExecuteScalarAsync<int>("SELECT COUNT(*) FROM Users").GetAwaiter().GetResult() > 0)
                return;

            var role = new Role
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Admin",
                Auth = "EditContracts,DeleteContracts,EditCustomers,DeleteCustomers,EditEquipments,DeleteEquipments,"
                     + "EditInvoices,DeleteInvoices,EditTransactions,DeleteTransactions"
            };
            // The role goes in first so the user's Role_id names an existing role, and the branch
            // goes in before the customer that points to it.
            Insert(role);
            Insert(new User { ID = Guid.NewGuid().ToString(), Name = "Admin", Role_id = role.ID, Username = "admin", Password = "admin" });
            Insert(new Branch { ID = DefaultBranchId, Name = "Main", IsActive = true });
            Insert(new Customer { ID = GuestCustomerId, Branch_ID = DefaultBranchId, FullName = "Guest", IsActive = true });
        }

        /// <summary>
        /// SQLite inserts through sqlite-net's own mapping under the connection lock. MySQL gets an
        /// INSERT naming every public property, with one ? per value in that same order.
        /// </summary>
        void Insert(object row)
        {
            if (SqliteDb != null)
            {
                var connection = SqliteDb.GetConnection();
                using (connection.Lock())
                    connection.Insert(row);
                return;
            }
            var properties = row.GetType().GetProperties();
            Command($"INSERT INTO {TableName(row.GetType())} ({string.Join(",", properties.Select(p => p.Name))}) "
                  + $"VALUES ({string.Join(",", properties.Select(_ => "?"))})",
                properties.Select(p => p.GetValue(row)).ToArray()).ExecuteNonQuery();
        }
    }
}
