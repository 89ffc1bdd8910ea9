/*
 * Reports whether a MySqlDataReader result has a column with the given name, comparing names
 * case-insensitively across every field and returning false when none match.
 */
using System;
using MySql.Data.MySqlClient;

namespace Melvador.Repositories.Implementations
{
    public static class DataReaderExtensions
    {
        public static bool HasColumn(
            this MySqlDataReader reader,
            string columnName)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.GetName(i)
                    .Equals(columnName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
