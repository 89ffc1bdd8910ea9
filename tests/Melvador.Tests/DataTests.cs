/*
 * Exercises the services directly against the fresh store that TestApp.Start creates, without
 * logging in. The tests cover the seeded admin login and the guard that keeps the last branch,
 * role and user. They also cover the numbering of new contracts, invoices and transactions, and
 * the sums behind outstanding amounts and recent payments.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Services;

namespace Melvador.Tests;

public class DataTests
{
    [Fact]
    public async Task NewStoreLetsAdminLogInAndNobodyElse()
    {
        TestApp.Start();
        var users = TestApp.Get<UserService>();
        // A new store lets the admin user in with the password "admin" and rejects any other
        // password.
        Assert.Equal("admin", (await users.GetByUserNameAndPasswordAsync("admin", "admin")).Username);
        Assert.Null(await users.GetByUserNameAndPasswordAsync("admin", "wrong"));
    }

    [Fact]
    public async Task TheLastBranchRoleAndUserAreNeverDeleted()
    {
        TestApp.Start();
        var branches = TestApp.Get<BranchService>();
        var roles = TestApp.Get<RoleService>();
        var users = TestApp.Get<UserService>();

        // A new store holds exactly one branch, role and user, since Single throws otherwise.
        // Deleting that only row reports 0 rows affected.
        Assert.Equal(0, await branches.DeleteAsync((await branches.GetAllAsync()).Single()));
        Assert.Equal(0, await roles.DeleteAsync((await roles.GetAllAsync()).Single()));
        Assert.Equal(0, await users.DeleteAsync((await users.GetAllAsync()).Single()));

        var second = new Branch { Name = "North", IsActive = true };
        await branches.AddAsync(second);
        // Once a second branch exists, deleting it affects one row and leaves the original.
        Assert.Equal(1, await branches.DeleteAsync(second));
        Assert.Single(await branches.GetAllAsync());
    }

    [Fact]
    public async Task NewNumbersFollowTheHighestEvenAfterADelete()
    {
        TestApp.Start();
        var contracts = TestApp.Get<ContractService>();
        var invoices = TestApp.Get<InvoiceService>();
        var transactions = TestApp.Get<TransactionService>();
        // Each number is requested before the previous row is added, so every call sees the rows
        // stored so far.
        var contract = new Contract { ID = "C1", ContractNo = await contracts.NewContractNo() };
        await contracts.AddAsync(contract);
        await contracts.AddAsync(new Contract { ID = "C2", ContractNo = await contracts.NewContractNo() });
        var invoice = new Invoice { InvoiceNo = await invoices.GetNewInvoiceNo() };
        await invoices.AddAsync(invoice);
        await invoices.AddAsync(new Invoice { InvoiceNo = await invoices.GetNewInvoiceNo() });
        var transaction = new Transaction { TxnNo = await transactions.GetNewtxnNo() };
        await transactions.AddAsync(transaction);
        await transactions.AddAsync(new Transaction { TxnNo = await transactions.GetNewtxnNo() });
        // Deleting the first of each pair leaves 2 as the highest number. The next number is 3,
        // one past the highest, not 2 as a row count would give.
        await contracts.DeleteAsync(contract);
        await invoices.DeleteAsync(invoice);
        await transactions.DeleteAsync(transaction);

        Assert.Equal(("CN3", "FA-3", "NO-3"), (await contracts.NewContractNo(), await invoices.GetNewInvoiceNo(), await transactions.GetNewtxnNo()));
    }

    [Fact]
    public async Task AmountsOutstandingFollowReturnsAndPayments()
    {
        TestApp.Start();
        var contract = new Contract { ID = "C1", ContractNo = "CN1", Customer_ID = AppDatabase.GuestCustomerId, Status = "Active", TotalAmount = 500 };
        await TestApp.Get<ContractService>().AddAsync(contract);
        var equipment = new Equipment { Name = "Drill", Quantity = 10, RefundDefault = 25 };
        await TestApp.Get<EquipmentService>().AddAsync(equipment);
        var line = new ContractLine { Contract_ID = "C1", Equipment_ID = equipment.ID, PricingUnit = "Day", UnitPrice = 50, Quantity = 5, Duration = 2 };
        await TestApp.Get<ContractLineService>().AddAsync(line);
        var returns = TestApp.Get<ContractLineReturnService>();
        await returns.AddAsync(new ContractLineReturn { ContractLine_ID = line.ID, Qty = 2, TypeReturned = "Normal" });
        await returns.AddAsync(new ContractLineReturn { ContractLine_ID = line.ID, Qty = 1, TypeReturned = "Damaged", ChargeAmount = 25 });

        // Returns of 2 normal and 1 damaged leave 5 - 3 = 2 units out, which is the Qty the
        // fetched line reports.
        var lines = await TestApp.Get<ContractLineService>().GetByContractIdAsync("C1");
        Assert.Equal(2, Assert.Single(lines).Qty);

        var transactions = TestApp.Get<TransactionService>();
        // Transactions are a payment of 200 today, a payment of 100 ten days ago and a refund of
        // 50 today.
        await transactions.AddAsync(new Transaction { Contract_ID = "C1", Type = "Payment", Amount = 200, TxnDate = DateTime.Now });
        await transactions.AddAsync(new Transaction { Contract_ID = "C1", Type = "Payment", Amount = 100, TxnDate = DateTime.Now.AddDays(-10) });
        await transactions.AddAsync(new Transaction { Contract_ID = "C1", Type = "Refund", Amount = 50, TxnDate = DateTime.Now });

        Assert.Equal(200, await TestApp.Get<ContractService>().GetRemainingAmount("C1"));
        // GetPaid(n) sums the payments within the last n days: 200 within 7 days and 200 + 100
        // within 30. The refund, although dated today, is not counted.
        Assert.Equal(200, await transactions.GetPaid(7));
        Assert.Equal(300, await transactions.GetPaid(30));
    }
}
