/*
 * Covers invoicing from the contracts list. The CreateInvoice menu choice opens InvoicesDetailVM
 * filled from the contract's line total and its payments. Saving stores the invoice, closes the
 * contract and returns to the contracts page, and the invoices list then shows the invoice. A
 * second test previews a stored invoice and reads the printed HTML through
 * Rental.PrintAndCloseAsync.
 */
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Contracts;
using Melvador.Views.Invoices;

namespace Melvador.Tests;

public class InvoiceTests
{
    [Fact]
    public async Task CreateInvoiceTakesTheContractTotalsAndClosesIt()
    {
        var main = await TestApp.LoginAsync();
        var alice = await Rental.CustomerAsync("Alice Martin");
        var contract = await Rental.ContractAsync(alice.ID, (await Rental.EquipmentAsync("Drill", day: 100), 5));
        await TestApp.Get<TransactionService>().AddAsync(new Transaction { Contract_ID = contract.ID, TxnNo = "NO-1", Type = "Payment", Amount = 200, TxnDate = DateTime.Now });
        var list = Rental.Show<ContractsPage, ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);

        TestApp.Answer(AppResources.Get("CreateInvoice"));
        await list.OpenContractMenuCommand.ExecuteAsync(list.Contracts[0]);
        var vm = Rental.Vm<InvoicesDetailVM>(main);
        // The first invoice number is FA-1, and the totals are 500 for the lines and 200 paid. The
        // due amount is therefore 500 - 200 = 300.
        await TestApp.Until(() => vm.InvoiceNo == "FA-1" && vm.TotalLines == 500 && vm.TotalPaid == 200);
        Assert.Equal(300, vm.TotalDue);
        vm.Note = "Left at the depot";
        await vm.SaveInvoiceCommand.ExecuteAsync(null);
        Assert.IsType<ContractsPage>(main.Content());

        var invoice = Assert.Single(await TestApp.Get<InvoiceService>().GetByContractAsync(contract.ID));
        Assert.Equal(("FA-1", 500.0, 200.0, 300.0, "Left at the depot"), (invoice.InvoiceNo, invoice.TotalLines, invoice.TotalPaid, invoice.TotalDue, invoice.Notes));
        Assert.Equal("Closed", (await TestApp.Get<ContractService>().GetByIdAsync(contract.ID)).Status);

        var invoices = Rental.Show<InvoicesPage, InvoicesVM>(main);
        await TestApp.Until(() => invoices.InvoicesCount == 1);
        // Two overlapping reloads must still leave one row, not a duplicate.
        await Task.WhenAll(invoices.LoadInvoices(), invoices.LoadInvoices());
        Assert.Equal(1, invoices.InvoicesCount);
        Assert.Equal(("FA-1", "CN1", "Alice Martin", 300.0), (invoices.InvoicesList[0].InvoiceNo, invoices.InvoicesList[0].ContractNo, invoices.InvoicesList[0].FullName, invoices.InvoicesList[0].TotalDue));
    }

    [Fact]
    public async Task InvoicePreviewPrintsAndCloses()
    {
        var main = await TestApp.LoginAsync();
        // The customer name contains markup, which the preview HTML must show escaped.
        var alice = await Rental.CustomerAsync("Alice <b>Martin</b>");
        var contract = await Rental.ContractAsync(alice.ID, (await Rental.EquipmentAsync("Drill", day: 1234.5), 1));
        await TestApp.Get<InvoiceService>().AddAsync(new Invoice
        {
            Contract_ID = contract.ID, InvoiceNo = "FA-9", Type = "Rental", TotalLines = 1234.5, TotalPaid = 1000, TotalDue = 234.5
        });
        var invoices = Rental.Show<InvoicesPage, InvoicesVM>(main);
        await TestApp.Until(() => invoices.InvoicesCount == 1);

        await invoices.PreviewInvoiceCommand.ExecuteAsync(invoices.InvoicesList[0]);
        var html = await Rental.PrintAndCloseAsync<InvoicesPage>(main);
        Assert.Contains("FA-9", html);
        Assert.Contains("Alice &lt;b&gt;Martin&lt;/b&gt;", html);
        // Amounts appear in N2 format under the current culture, so the expected text is formatted
        // the same way.
        Assert.Contains(1234.5.ToString("N2"), html);
        Assert.Contains(234.5.ToString("N2"), html);
        Assert.Contains("Drill", html);
    }
}
