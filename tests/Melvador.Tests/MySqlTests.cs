/*
 * Runs CustomerService against the MySQL store, which is chosen by passing a connection string
 * under AppDatabase.MySqlConnectionKey as a preference to TestApp.Start. The test goes through
 * add, count, fetch, search, update and delete of one customer.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Services;

namespace Melvador.Tests;

/// <summary>
/// The MySQL store, on the MariaDB server that .ci/run starts (MELVADOR_TEST_MYSQL holds its
/// connection string).
/// </summary>
public class MySqlTests
{
    /// <summary>
    /// A non-empty environment variable wins; otherwise a local default is used.
    /// </summary>
    static readonly string ConnectionString =
        Environment.GetEnvironmentVariable("MELVADOR_TEST_MYSQL") is { Length: > 0 } value
            ? value
            : "Server=localhost;Database=melvador_test;Uid=melvador;Pwd=melvador;";

    [Fact]
    public async Task ServiceKeepsRowsOnTheMySqlStore()
    {
        TestApp.Start(new() { [AppDatabase.MySqlConnectionKey] = ConnectionString });
        // A non-null MySqlDb shows that the store took up the connection string.
        Assert.NotNull(TestApp.Get<AppDatabase>().MySqlDb);
        var customers = TestApp.Get<CustomerService>();
        // A random name means the search finds only this row. Counts are taken relative to
        // "before" because the database keeps rows between runs.
        var name = "Customer " + Guid.NewGuid().ToString("N");
        var before = await customers.GetCountAsync();

        var customer = new Customer { FullName = name, Phone = "0555", IsActive = true };
        await customers.AddAsync(customer);
        Assert.Equal(before + 1, await customers.GetCountAsync());
        Assert.True((await customers.GetByIdAsync(customer.ID)).IsActive);
        Assert.Equal(customer.ID, Assert.Single(await customers.SearchAsync(name)).ID);

        customer.Phone = "0666";
        await customers.UpdateAsync(customer);
        Assert.Equal("0666", (await customers.GetByIdAsync(customer.ID)).Phone);

        await customers.DeleteAsync(customer);
        Assert.Null(await customers.GetByIdAsync(customer.ID));
        Assert.Equal(before, await customers.GetCountAsync());
    }
}
