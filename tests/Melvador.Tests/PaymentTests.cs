/*
 * Covers payments from the contracts list. The Pay menu choice opens TransactionsDetailVM preset
 * to the remaining amount and the next payment number. Saving stores a cash payment, lowers the
 * remaining amount and returns to the contracts page, and the payments list then shows the
 * payment. A second test previews a stored payment and reads the printed HTML.
 */
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Contracts;
using Melvador.Views.Transactions;

namespace Melvador.Tests;

public class PaymentTests
{
    [Fact]
    public async Task PayStartsAtTheRemainingAmountAndIsListed()
    {
        var main = await TestApp.LoginAsync();
        var alice = await Rental.CustomerAsync("Alice Martin");
        var contract = await Rental.ContractAsync(alice.ID, (await Rental.EquipmentAsync("Drill", day: 100), 3));
        var list = Rental.Show<ContractsPage, ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);

        TestApp.Answer(AppResources.Get("Pay"));
        await list.OpenContractMenuCommand.ExecuteAsync(list.Contracts[0]);
        var vm = Rental.Vm<TransactionsDetailVM>(main);
        // With nothing paid yet, Amount starts at the remaining 300, and NO-1 is the first payment
        // number.
        await TestApp.Until(() => vm.Amount == 300 && vm.TxnNo == "NO-1");
        // A part payment of 120 leaves 300 - 120 = 180 still owed.
        vm.Amount = 120;
        await vm.SaveTransactionCommand.ExecuteAsync(null);
        Assert.IsType<ContractsPage>(main.Content());

        var stored = Assert.Single(await TestApp.Get<TransactionService>().GetByContractAsync(contract.ID));
        // The saved type and method are "Payment" and "Cash", which the test never set.
        Assert.Equal(("NO-1", "Payment", "Cash", 120.0), (stored.TxnNo, stored.Type, stored.Method, stored.Amount));
        Assert.Equal(180, await TestApp.Get<ContractService>().GetRemainingAmount(contract.ID));

        var payments = Rental.Show<TransactionsPage, TransactionsVM>(main);
        await TestApp.Until(() => payments.TransactionsCount == 1);
        // Two overlapping reloads must still leave a single row.
        await Task.WhenAll(payments.LoadTransactions(), payments.LoadTransactions());
        Assert.Equal(1, payments.TransactionsCount);
        Assert.Equal(("NO-1", "CN1", "Alice Martin", 120.0), (payments.Transactions[0].TxnNo, payments.Transactions[0].ContractNo, payments.Transactions[0].FullName, payments.Transactions[0].Amount));
    }

    [Fact]
    public async Task PaymentPreviewPrintsAndCloses()
    {
        var main = await TestApp.LoginAsync();
        var alice = await Rental.CustomerAsync("Alice <b>Martin</b>");
        var contract = await Rental.ContractAsync(alice.ID, (await Rental.EquipmentAsync("Drill", day: 100), 3));
        await TestApp.Get<TransactionService>().AddAsync(new Transaction
        {
            Contract_ID = contract.ID, TxnNo = "NO-7", Type = "Payment", Method = "Card", Amount = 1234.5, TxnDate = DateTime.Now
        });
        var payments = Rental.Show<TransactionsPage, TransactionsVM>(main);
        await TestApp.Until(() => payments.TransactionsCount == 1);

        await payments.PreviewTransactionCommand.ExecuteAsync(payments.Transactions[0]);
        var html = await Rental.PrintAndCloseAsync<TransactionsPage>(main);
        Assert.Contains("NO-7", html);
        // The customer name's markup must appear escaped in the preview HTML.
        Assert.Contains("Alice &lt;b&gt;Martin&lt;/b&gt;", html);
        Assert.Contains(1234.5.ToString("N2"), html);
    }
}
