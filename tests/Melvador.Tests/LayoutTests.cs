/*
 * Tests the main layout's parts: the sidebar's navigation commands and badge counts, and the
 * header button that shows and hides the sidebar through MainLayoutVM. Ui holds helpers that the
 * dashboard and settings tests also use: reading the sidebar's view model, storing rows before
 * login, and storing contracts and payments.
 */
using Melvador.Models;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Equipments;
using Melvador.Views.Header;
using Melvador.Views.Invoices;
using Melvador.Views.Main;
using Melvador.Views.Settings;
using Melvador.Views.SideBar;
using Melvador.Views.Statics;
using Melvador.Views.Transactions;

namespace Melvador.Tests;

public class LayoutTests
{
    [Fact]
    public async Task SidebarCommandsShowTheirPages()
    {
        var main = await TestApp.LoginAsync();
        var sidebar = Ui.SideBar(main);

        // Each entry pairs a sidebar command with the page type it should put in the content area
        // and the name SelectedPage should take. Home comes last, so the loop ends back on the
        // dashboard.
        var pages = new (System.Windows.Input.ICommand Command, Type Page, string Name)[]
        {
            (sidebar.GoToCustomersCommand, typeof(CustomersPage), "Customers"),
            (sidebar.GoToEquipmentsCommand, typeof(EquipmentsPage), "Equipments"),
            (sidebar.GoToInvoicesCommand, typeof(InvoicesPage), "Invoices"),
            (sidebar.GoToContractsCommand, typeof(ContractsPage), "Contracts"),
            (sidebar.GoToTransactionsCommand, typeof(TransactionsPage), "Transactions"),
            (sidebar.GoToSettingsCommand, typeof(SettingsPage), "Settings"),
            (sidebar.GoToHomeCommand, typeof(StaticsPage), "Statics"),
        };
        foreach (var (command, page, name) in pages)
        {
            // The commands are run through ICommand.Execute, and the content is checked right
            // after each one without waiting.
            command.Execute(null);
            Assert.IsType(page, main.Content());
            Assert.Equal(name, sidebar.SelectedPage);
        }
    }

    [Fact]
    public async Task BadgesCountTheStoredRows()
    {
        var main = await Ui.LoginAfterAsync(async () =>
        {
            var contract = await Ui.StoreContractAsync("Active", 100);
            await Ui.StoreContractAsync("Closed", 100);
            await TestApp.Get<InvoiceService>().AddAsync(new Invoice { Contract_ID = contract.ID, InvoiceNo = "FA-1" });
        });
        var sidebar = Ui.SideBar(main);

        // Badges load in the background. Only the active contract counts towards ContractsBadge,
        // so the closed one is left out of the 1.
        await TestApp.Until(() => sidebar.ContractsBadge == 1);
        Assert.Equal(3, sidebar.CustomersBadge); // the guest and the two contracts' customers
        Assert.True(sidebar.ShowCustomersBadge);
        Assert.Equal(1, sidebar.InvoicesBadge);
        Assert.True(sidebar.ShowInvoicesBadge);
        Assert.True(sidebar.ShowContractsBadge);
        // No equipment is stored, so the count is 0 and its badge is hidden.
        Assert.Equal(0, sidebar.EquipmentsBadge);
        Assert.False(sidebar.ShowEquipmentsBadge);
    }

    [Fact]
    public async Task HeaderToggleClosesAndOpensTheSidebar()
    {
        var main = await TestApp.LoginAsync();
        var layout = (MainLayoutVM)Application.Current.Resources["MainLayoutVM"];
        // The header's first button is taken as the sidebar toggle.
        var toggle = main.GetVisualTreeDescendants().OfType<HeaderPage>().Single()
            .GetVisualTreeDescendants().OfType<Button>().First().Command;

        Assert.False(layout.IsSidebarVisible);
        toggle.Execute(null);
        // Opening widens the first layout column to 280. The wait also requires the toggle command
        // to have finished before the sidebar is closed again.
        await TestApp.Until(() => layout.IsSidebarVisible && layout.LayoutColumns[0].Width.Value == 280 && !layout.ToggleSidebarCommand.IsRunning);
        toggle.Execute(null);
        await TestApp.Until(() => !layout.IsSidebarVisible && layout.LayoutColumns[0].Width.Value == 0);
    }
}

/// <summary>Helpers shared by the layout, dashboard and settings tests.</summary>
static class Ui
{
    /// <summary>
    /// Reads the view model of the single sidebar within the main page's visual tree.
    /// </summary>
    public static SideBarVM SideBar(MainPage main)
        => (SideBarVM)main.GetVisualTreeDescendants().OfType<SideBarPage>().Single().BindingContext;

    /// <summary>Starts the app, stores rows, then logs in as admin, so the pages built at login see the rows.</summary>
    public static async Task<MainPage> LoginAfterAsync(Func<Task> store)
    {
        TestApp.Start();
        await store();
        return await TestApp.SignInAsync();
    }

    /// <summary>
    /// Each call adds a new active customer. The contract number is "CN" plus the customer name, so
    /// two contracts made with the default name share a number.
    /// </summary>
    public static async Task<Contract> StoreContractAsync(string status, double total, string customerName = "Sara")
    {
        var customer = new Customer { FullName = customerName, IsActive = true };
        await TestApp.Get<CustomerService>().AddAsync(customer);
        var contract = new Contract
        {
            ID = Guid.NewGuid().ToString(), Customer_ID = customer.ID, ContractNo = "CN" + customerName,
            Status = status, TotalAmount = total
        };
        await TestApp.Get<ContractService>().AddAsync(contract);
        return contract;
    }

    /// <summary>
    /// Returns the AddAsync task directly, so callers must await it before reading the payment
    /// back.
    /// </summary>
    public static Task PayAsync(Contract contract, double amount, DateTime date)
        => TestApp.Get<TransactionService>().AddAsync(new Transaction
        {
            Contract_ID = contract.ID, Type = "Payment", Amount = amount, TxnDate = date, Method = "Cash"
        });
}
